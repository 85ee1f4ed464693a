/*
 * xUnit tests that drive the title scene through the Play base class and check what each menu
 * action leaves behind. Run takes text commands such as set, call, key, wait and quit. Get and
 * Text read components back by object name. Assertions then check PlayerPrefs, the AudioMixer
 * parameters, the selected UI object, the active scene, the log and files under DataPath.
 */
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The title menu, the volumes at scene start, the dropdown sample and the quit key.
    /// </summary>
    public class TitleTests : Play
    {
        /// <summary>
        /// Fetched from Scenes.Asset on every access and cast, so each read goes through the same
        /// lookup rather than a cached reference.
        /// </summary>
        private static AudioMixer Mixer => (AudioMixer)Scenes.Asset("AudioMixer", typeof(AudioMixer));

        private static string Selected => EventSystem.current.currentSelectedGameObject.name;

        private static float MixerValue(string name)
        {
            // Returns NaN when GetFloat reports false, which lets a test tell an unset parameter
            // apart from a real value such as zero.
            return Mixer.GetFloat(name, out float value) ? value : float.NaN;
        }

        [Fact]
        public void SlidersStartAtTheSavedVolumesAndStoreNewOnes()
        {
            // The slider starting at 5 and the NewGame selection are the title scene's initial
            // state that the later steps change.
            Assert.Equal(5f, Get<Slider>("MasterVolume").value);
            Assert.Equal("NewGame", Selected);

            // After music alone is set to -10, the title AudioSource is expected to be stopped,
            // and it must be playing again once the other two volumes are set.
            Run("set MusicVolume Slider value -10", "call TitleMenu TitleSettingsMenu SetMusicVolume MusicVolume");
            Assert.False(Get<AudioSource>("TitleMenu").isPlaying);
            Run("set MasterVolume Slider value 3", "call TitleMenu TitleSettingsMenu SetMasterVolume MasterVolume");
            Run("set SoundVolume Slider value 2", "call TitleMenu TitleSettingsMenu SetSoundVolume SoundVolume");

            // Tuples are ordered master, sound, music; the same order is used for the mixer
            // parameters Master, Sounds and Music below.
            Assert.Equal((3f, 2f, -10f), (PlayerPrefs.GetFloat("MasterVolume"), PlayerPrefs.GetFloat("SoundVolume"), PlayerPrefs.GetFloat("MusicVolume")));
            Assert.Equal((3f, 2f, -10f), (MixerValue("Master"), MixerValue("Sounds"), MixerValue("Music")));
            Assert.True(Get<AudioSource>("TitleMenu").isPlaying);
        }

        [Fact]
        public void MenuButtonsPlayClipsToggleSettingsAndMoveTheSelection()
        {
            // The second call names a clip that does not exist, so the clip stays SFX_Menu_Back
            // and only a warning is logged.
            Run("call TitleMenu TitleSettingsMenu PlayClip SFX_Menu_Back", "call TitleMenu TitleSettingsMenu PlayClip Missing");
            Assert.Equal("SFX_Menu_Back", Get<AudioSource>("TitleMenu").clip.name);
            Assert.Contains("Warning: Clip not found: Missing", Log);

            // Comparing against the prior value keeps the check valid whether the run started
            // windowed or full screen.
            bool fullScreen = Screen.fullScreen;
            Run("call TitleMenu TitleSettingsMenu ToggleFullscreen");
            Assert.Equal(!fullScreen, Screen.fullScreen);

            var profile = (VolumeProfile)Scenes.Asset("PostProcessing", typeof(VolumeProfile));
            // The effect is fetched once, and the same object is read after each toggle: the first
            // toggle gives on, 0.3 and green, and the second gives off, 0 and red.
            profile.TryGet(out ChromaticAberration effect);
            Run("call TitleMenu TitleSettingsMenu ToggleChromaticAberration PostProcessing");
            Assert.Equal((true, 0.3f, Color.green), (effect.active, effect.intensity.value, Get<Image>("ChromaticAberration").color));
            Run("call TitleMenu TitleSettingsMenu ToggleChromaticAberration PostProcessing");
            Assert.Equal((false, 0f, Color.red), (effect.active, effect.intensity.value, Get<Image>("ChromaticAberration").color));

            Run("call TitleMenu TitleSettingsMenu SettingsOpen");
            Assert.Equal("SettingsReturn", Selected);
            Run("call TitleMenu TitleSettingsMenu SettingsClose");
            Assert.Equal("NewGame", Selected);
            Run("call TitleMenu TitleSettingsMenu CreditsOpen");
            Assert.Equal("Credits", Selected);
        }

        [Fact]
        public void NewGameSavesThePrefsLoadsTheSceneAndRecordsTheLevel()
        {
            PlayerPrefs.SetFloat("MusicVolume", 4f);
            // The instance is captured before the scene change so the test can check that this
            // object recorded the level.
            GameState titleState = GameState.Instance;

            Run("call TitleMenu TitleSettingsMenu NewGame Overworld");

            Assert.Equal("Overworld", titleState.GetLevel());
            Assert.True(File.Exists(Path.Combine(DataPath, "PlayerPrefs.txt")));
            Assert.Equal("Overworld", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LoadGameLoadsTheScene()
        {
            Run("call TitleMenu TitleSettingsMenu LoadGame Pano");

            Assert.Equal("Pano", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SceneStartAppliesOnlyTheSavedVolumesAndTakesTheScenesName()
        {
            // Only SoundVolume is saved here, so Sounds reads -20 while Master is expected to stay
            // NaN.
            PlayerPrefs.SetFloat("SoundVolume", -20f);

            Load("Overworld");

            Assert.Equal(-20f, MixerValue("Sounds"));
            Assert.True(float.IsNaN(MixerValue("Master")));
            Assert.Equal("Overworld", GameState.Instance.GetLevel());
        }

        [Fact]
        public void DropdownSampleShowsBothValuesOrTheError()
        {
            Run("call Dropdowns DropdownSample OnButtonClick");
            Assert.Equal("Error: Please make a selection", Text("DropdownResult"));

            Run("set Dropdown TMP_Dropdown value 1", "set DropdownWithPlaceholder TMP_Dropdown value 0", "call Dropdowns DropdownSample OnButtonClick");
            // Option indexes 1 and 0 are shown joined as "1 - 0" under a fixed heading line.
            Assert.Equal("Selected values:\n1 - 0", Text("DropdownResult"));
        }

        [Theory]
        [InlineData("key Escape")]
        [InlineData("call TitleMenu TitleSettingsMenu QuitGame")]
        [InlineData("call TitleMenu TitleSettingsMenu NewGame Overworld, wait 1, key F9, quit")]
        public void QuitKeyQuitButtonAndAQuitRightAfterASceneChangeQuitAndSave(string commands)
        {
            // Each case is one string split on ", " into separate commands; the third case changes
            // scene, waits, presses F9 and quits.
            Run(commands.Split(", "));

            // Every route must stop the engine, leave save.json and log no exception.
            Assert.False(EngineHost.Running);
            Assert.True(File.Exists(Path.Combine(DataPath, "save.json")));
            Assert.DoesNotContain("Exception", Log);
        }
    }
}
