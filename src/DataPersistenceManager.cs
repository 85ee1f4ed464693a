using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Manages the persistence of game data, including saving and loading game state.
/// </summary>
// Starts after the other scripts, so a loaded game reaches objects that have already started.
[DefaultExecutionOrder(100)]
public class DataPersistenceManager : MonoBehaviour
{
    // create a singleton instance of the DataPersistenceManager so that it can be accessed from anywhere
    public static DataPersistenceManager Instance { get; private set; }
    [Header("File Storage Config")]
    [SerializeField] private string fileName;
    // game data object that is save/loaded using the DataPersistenceManager class
    private GameData gameData;
    // The data LoadGame read, kept across the scene load for the next scene's objects.
    private static GameData loadedGameData;
    //a reference to every script that implements IDataPersistence interface, so that it can be saved/loaded
    private List<IDataPersistence> dataPersistenceObjects;
    // an instance of the FileDataHandler class that is used to save/load the game data to/from a file
    private FileDataHandler fileDataHandler;
    /// <summary>
    /// Awake is called when the script instance is being loaded and sets the singleton to this.
    /// </summary>
    private void Awake()
    {
        // if an instance of DataPersistenceManager already exists, log an error
        if (Instance != null)
        {
            // A second instance only logs, then still replaces Instance.
            Debug.LogError("More than one DataPersistenceManager in the scene.");
        }
        //set the singleton to this instance
        Instance = this;
    }

    /// <summary>
    /// Start is called before the first frame update and initializes the game data and file data handler
    /// </summary>
    private void Start()
    {
        // The save file lives under Application.persistentDataPath with the given fileName.
        fileDataHandler = new FileDataHandler(Application.persistentDataPath, fileName);
        // Collected once here, so only objects present at Start take part in saving and loading.
        dataPersistenceObjects = FindAllDataPersistenceObjects();
        // A game loaded in the scene before goes to this scene's objects.
        if (loadedGameData != null)
        {
            gameData = loadedGameData;
            loadedGameData = null;
            foreach (IDataPersistence dataPersistenceObj in dataPersistenceObjects)
            {
                dataPersistenceObj.LoadData(gameData);
            }
        }
        // Non-null here only if a game was just loaded, or NewGame or LoadGame already ran.
        if (gameData == null)
        {
            //if no saved data exists, create a new game data object
            gameData = new GameData();
        }
    }
    /// <summary>
    /// Reset the game data to initial values.
    /// </summary>
    public void NewGame()
    {
        Debug.Log("Starting a new game.");
        gameData = new GameData();
    }

    /// <summary>
    /// Load the game data from the file and pass it to all data persistence objects.
    /// </summary>
    public void LoadGame()
    {
        //load saved data from file
        gameData = fileDataHandler.Load();

        // if no data is found, create a new game
        if (gameData == null)
        {
            Debug.Log("No save data found. Starting a new game.");
            NewGame();
        }
        //Push the loaded data to all other scripts that need it
        foreach (IDataPersistence dataPersistenceObj in dataPersistenceObjects)
        {
            dataPersistenceObj.LoadData(gameData);
            Debug.Log("Loading data for " + dataPersistenceObj);
        }
        // The scene is chosen by the saved LevelName, which is "Overworld" for a new game.
        loadedGameData = gameData;
        SceneManager.LoadScene(gameData.LevelName);

    }
    /// <summary>
    /// Save the game data to the file by collecting it from all data persistence objects.
    /// </summary>
    public void SaveGame()
    {
        //if there is no data, start a new game before saving
        if (gameData == null)
        {
            Debug.Log("No save data found. Starting a new game.");
            NewGame();
        }
        // collect the current data from all other scripts that need it
        foreach (IDataPersistence dataPersistenceObj in dataPersistenceObjects)
        {
            // Passed by ref, so an object may replace the whole GameData.
            dataPersistenceObj.SaveData(ref gameData);
            Debug.Log("Saving data for " + dataPersistenceObj);
        }
        // save the data to the file
        fileDataHandler.Save(gameData);
        Debug.Log("Game saved at " + Application.persistentDataPath);
    }

    /// <summary>
    /// Find all objects that implement IDataPersistence interface.
    /// </summary>
    /// <returns>A List of objects that implement IDataPersistence interface.</returns>
    private List<IDataPersistence> FindAllDataPersistenceObjects()
    {
        // FindObjectsByType skips inactive objects by default, and SortMode.None gives no fixed
        // order.
        IEnumerable<IDataPersistence> dataPersistenceObjects = FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None).OfType<IDataPersistence>();
        return new List<IDataPersistence>(dataPersistenceObjects);
    }
    
    private void OnApplicationQuit()
    {
        // Quitting always writes a save.
        SaveGame();
    }

    /// <summary>
    /// Add a piece of text to the transcript under the next free key.
    /// </summary>
    public void AddTextToTranscript(string text)
    {
        // Keys {0, 1, 5} give 6, and an empty transcript gives 0. Requires gameData to be set.
        int nextKey = gameData.PreviousText.Keys.Count > 0 ? gameData.PreviousText.Keys.Max() + 1 : 0;
        gameData.PreviousText.Add(nextKey, text);
    }

    /// <summary>
    /// Get the last 30 non-empty lines of the transcript.
    /// </summary>
    public string GetLast30Lines()
    {
        // Returns an empty string for missing or empty data.
        if (gameData == null || gameData.PreviousText == null || gameData.PreviousText.Count == 0)
        {
            return string.Empty;
        }
        // Entries are taken in key order. Each is split on newlines with empty pieces dropped, so
        // one entry can yield several lines.
        List<string> lines = gameData.PreviousText
            .OrderBy(entry => entry.Key)
            .SelectMany(entry => entry.Value.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            .ToList();
        // 45 lines skip 15 and keep 30. Fewer than 30 are all kept.
        IEnumerable<string> lastLines = lines.Skip(Math.Max(0, lines.Count - 30));
        return string.Join("\n\n", lastLines);
    }
}
