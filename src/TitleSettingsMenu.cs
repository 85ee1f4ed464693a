/*
 * Runs the title screen and restores the three volume sliders from PlayerPrefs. Its public
 * handlers save slider changes and forward them to exposed AudioMixer parameters. Other handlers
 * load scenes, move gamepad focus between menus and toggle chromatic aberration on a
 * post-processing profile. The master and sound volume handlers play a menu click only when the
 * SFX source is idle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Audio;
using Ink.Parsed;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class TitleSettingsMenu : MonoBehaviour
{
    [SerializeField] AudioMixer audioManager = default;
    [Header("UI References")]
    [SerializeField] private Slider masterVolume = default;
    [SerializeField] private Slider soundVolume = default;
    [SerializeField] private Slider musicVolume = default;
    [SerializeField] private AudioSource menuSFX = default;
    /// <summary>
    /// Clips are looked up by their asset name.
    /// </summary>
    [SerializeField] private List<AudioClip> clipList = default;
    public Button newGameButton, settingsReturnButton, creditsButton;
    [SerializeField] Button ppColor = default;
    [SerializeField] VolumeProfile ppVolume = default;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // 5 is used when no value was saved. Assigning value raises the slider's onValueChanged
        // when the value differs, so any handler wired there runs now.
        masterVolume.value = PlayerPrefs.GetFloat("MasterVolume", 5);
        soundVolume.value = PlayerPrefs.GetFloat("SoundVolume", 5);
        musicVolume.value = PlayerPrefs.GetFloat("MusicVolume", 5);
        // Clearing the selection first makes the next call a real change of selection, so the
        // button's select handling runs.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(newGameButton.gameObject);
    }

    public void NewGame(string scene)
    {
        PlayerPrefs.Save();
        // LoadScene finishes on a later frame, so SetLevel runs while the title scene is still
        // loaded.
        SceneManager.LoadScene(scene);

        GameState.Instance.SetLevel(scene);
    }

    public void LoadGame(string scene)
    {
        PlayerPrefs.Save();
        SceneManager.LoadScene(scene);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void ToggleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void SetMasterVolume(Slider slider)
    {
        PlayerPrefs.SetFloat("MasterVolume", slider.value);
        // The slider value is passed straight to the mixer, so the slider's range must be in the
        // parameter's units.
        audioManager.SetFloat("Master", slider.value);
        // Skipping the click while the source is playing stops a dragged slider from stacking
        // clicks.
        if (!menuSFX.isPlaying)
        {
            menuSFX.PlayOneShot(clipList.Find(ac => ac.name == "SFX_Menu_Interact_Click_3"));
        }
    }

    public void SetSoundVolume(Slider slider)
    {
        PlayerPrefs.SetFloat("SoundVolume", slider.value);
        audioManager.SetFloat("Sounds", slider.value);
        if (!menuSFX.isPlaying)
        {
            menuSFX.PlayOneShot(clipList.Find(ac => ac.name == "SFX_Menu_Interact_Click_3"));
        }
    }

    public void SetMusicVolume(Slider slider)
    {
        PlayerPrefs.SetFloat("MusicVolume", slider.value);
        audioManager.SetFloat("Music", slider.value);
    }

    public void PlayClip(string clip)
    {
        AudioClip newClip = clipList.Find(ac => ac.name == clip);
        if (newClip != null)
        {
            menuSFX.clip = newClip;
            menuSFX.Play();
        }
        else
        {
            Debug.LogWarning("Clip not found: " + clip);
        }
    }

    public void SettingsOpen()
    {
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(settingsReturnButton.gameObject);
    }

    public void SettingsClose()
    {
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(newGameButton.gameObject);
    }

    public void CreditsOpen()
    {
        if (creditsButton != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(creditsButton.gameObject);
        }
    }

    /// <summary>
    /// Flips the override's active flag and sets intensity to 0.3 when on and 0 when off; the
    /// button turns green when on and red when off. Profiles without a ChromaticAberration override
    /// are left untouched.
    /// </summary>
    public void ToggleChromaticAberration(VolumeProfile profile)
    {
        if (profile == null)
        {
            return;
        }
        if (profile.TryGet(out ChromaticAberration chromaticAberration))
        {
            chromaticAberration.active = !chromaticAberration.active;
            chromaticAberration.intensity.value = chromaticAberration.active ? 0.3f : 0.0f;
            if (chromaticAberration.intensity.value == 0)
            {
                ppColor.gameObject.GetComponent<Image>().color = Color.red;
            }
            else
            {
                ppColor.gameObject.GetComponent<Image>().color = Color.green;
            }
        }
    }
}
