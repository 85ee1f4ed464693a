/*
 * Keeps a singleton record of the active level name, a level-specific integer, the player position
 * and a time-progression string, and swaps these four values with a GameData object through
 * LoadData and SaveData. Start resets the record to the current scene with default values and
 * applies any saved volume levels to the audio mixer. Other code reads and writes the record
 * through the paired getters and setters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameState : MonoBehaviour, IDataPersistence
{
    [SerializeField] private string CurrentLevel;
    [SerializeField] private int LevelSpecificState;
    [SerializeField] private Vector3 PlayerPosition;
    [SerializeField] private string TimeProgression;

    [SerializeField] private UnityEngine.Audio.AudioMixer audioManager;

    public static GameState Instance { get; private set; }

    private void Awake()
    {
        // A second instance only logs an error and still replaces Instance, so the last one to
        // wake wins.
        if (Instance != null)
        {
            Debug.LogError("More than one GameState in the scene.");
        }
        Instance = this;
    }

    private void Start()
    {
        // Values set before Start, including any from LoadData, are replaced here, so a load must
        // come after Start for its values to stay.
        CurrentLevel = SceneManager.GetActiveScene().name;
        LevelSpecificState = 0;
        PlayerPosition = new Vector3(0, 0, 0);
        TimeProgression = "N/A";

        // Each volume is applied only if its PlayerPrefs key exists; otherwise the mixer keeps its
        // own setting.
        if (PlayerPrefs.HasKey("MasterVolume"))
        {
            audioManager.SetFloat("Master", PlayerPrefs.GetFloat("MasterVolume"));
        }
        if (PlayerPrefs.HasKey("SoundVolume"))
        {
            audioManager.SetFloat("Sounds", PlayerPrefs.GetFloat("SoundVolume"));
        }
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            audioManager.SetFloat("Music", PlayerPrefs.GetFloat("MusicVolume"));
        }
    }

    public void SetLevel(string level)
    {
        CurrentLevel = level;
    }

    public string GetLevel()
    {
        return CurrentLevel;
    }

    public void SetLevelSpecificState(int state)
    {
        LevelSpecificState = state;
    }

    public int GetLevelSpecificState()
    {
        return LevelSpecificState;
    }

    public void SetPlayerPosition(Vector3 position)
    {
        PlayerPosition = position;
    }

    public Vector3 GetPlayerPosition()
    {
        return PlayerPosition;
    }

    public void SetTimeProgression(string time)
    {
        TimeProgression = time;
    }

    public string GetTimeProgression()
    {
        return TimeProgression;
    }

    public void LoadData(GameData data)
    {
        this.CurrentLevel = data.LevelName;
        this.LevelSpecificState = data.LevelSpecificState;
        this.PlayerPosition = data.PlayerPosition;
        this.TimeProgression = data.TimeProgression;
    }

    public void SaveData(ref GameData data)
    {
        data.LevelName = this.CurrentLevel;
        data.LevelSpecificState = this.LevelSpecificState;
        data.PlayerPosition = this.PlayerPosition;
        data.TimeProgression = this.TimeProgression;

    }


}
