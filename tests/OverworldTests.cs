/*
 * Exercises the Overworld scene: 2D walking, the door transition, the menu tabs and profiles, the
 * pause panel with its save, load and quit actions, and the fades between scenes. Each test loads
 * Overworld in the constructor, drives input with Run lines and reads objects by name through
 * Commands.Find and Get. Pausing sets Time.timeScale to 0 and disables Player2D, so several tests
 * check that a resume or a scene change brings both back. Save checks look for save.json under the
 * test's own DataPath.
 */
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Walking, the door transition, the menu, the pause menu and the scene fades.
    /// </summary>
    public class OverworldTests : Play
    {
        private static Transform Player => Commands.Find("Player").transform;

        /// <summary>
        /// Throws a NullReferenceException when nothing is selected, so this is only read where a
        /// selection is expected.
        /// </summary>
        private static string Selected => EventSystem.current.currentSelectedGameObject.name;

        /// <summary>
        /// activeSelf reads only the object's own flag, not whether its parents are active.
        /// </summary>
        private static bool Active(string name) => Commands.Find(name).activeSelf;

        public OverworldTests()
        {
            Load("Overworld");
        }

        [Fact]
        public void PlayerWalksFacingItsWayWithFootstepsUnlessFrozenOrPaused()
        {
            // Half a second of left input should move x to -1.04 and set localScale.x to -1, which
            // mirrors the sprite to face left. It should also set isWalking and play a footstep
            // clip.
            Run("Move -1 0", "wait 0.5");

            Assert.Equal(-1.04f, Player.position.x, 3);
            Assert.Equal(-1f, Player.localScale.x);
            Assert.True(Get<Animator>("Player").GetBool("isWalking"));
            Assert.StartsWith("SFX_Footstep", Get<AudioSource>("Player").clip.name);

            // Input is zeroed before freezing. Move 1 0 while frozen must leave x at -1.04.
            Run("Move 0 0", "call Player Player2D FreezePlayer", "Move 1 0", "wait 0.2");
            Assert.Equal(-1.04f, Player.position.x, 3);
            // After unfreezing, Escape pauses the game, and the same input still must not move the
            // player.
            Run("call Player Player2D UnfreezePlayer", "Escape", "Move 1 0", "wait 0.2");
            Assert.Equal(-1.04f, Player.position.x, 3);
        }

        [Fact]
        public void DoorSweepsTheTransitionAndMovesThePlayer()
        {
            // Two seconds after using the door, the transition is showing, the player is frozen
            // and has been placed at x 20.
            Run("enter Door", "Interact", "wait 2");
            Assert.True(Active("Transition"));
            Assert.True(Get<Player2D>("Player").IsFrozen());
            Assert.Equal(20f, Player.position.x);

            // By 4.1 s the transition has finished at x -20 and hidden itself, and the player is
            // free again.
            Run("wait 2.1");
            Assert.False(Active("Transition"));
            Assert.False(Get<Player2D>("Player").IsFrozen());
            Assert.Equal(-20f, Commands.Find("Transition").transform.position.x);
        }

        [Fact]
        public void MenuOpensOnItsFirstTabMovesBetweenTabsAndScrolls()
        {
            // The 0.3 s waits give the menu time to open or close before it is checked.
            Run("Menu", "wait 0.3");
            Assert.True(Active("MenuBox"));
            Assert.True(Get<Player2D>("Player").IsFrozen());
            Assert.True(Active("TabButton0") && Active("TabPanel0") && !Active("TabPanel1"));
            Assert.Equal("TabPanel0Button", Selected);

            // One LookPano step up moves from tab 0 to tab 2. It hides tab button 0 and selects
            // that panel's button.
            Run("LookPano 0 1");
            Assert.True(Active("TabButton2") && Active("TabPanel2") && !Active("TabButton0"));
            Assert.Equal("TabPanel2Button", Selected);
            // A 0.3 s wait separates this tab change from the one before it.
            Run("wait 0.3", "LookPano 0 -1");
            Assert.True(Active("TabButton0"));
            Run("ScrollTranscript 0 1");
            // One scroll step is expected to put the transcript at 0.1, checked to 4 decimals.
            Assert.Equal(0.1f, Get<ScrollRect>("Transcript").verticalNormalizedPosition, 4);

            Run("Menu", "wait 0.3");
            Assert.False(Active("MenuBox"));
            Assert.False(Get<Player2D>("Player").IsFrozen());
            // During Mira's dialogue the Menu input opens nothing.
            Run("enter Mira", "Interact", "Menu", "wait 0.3");
            Assert.False(Active("MenuBox"));
        }

        [Fact]
        public void ProfilesSwapTheirButtonsForOnePanelAndBack()
        {
            // LookPano 0 -1 from tab 0 shows tab 1, whose MenuProfiles handles the profile
            // buttons.
            Run("Menu", "wait 0.3", "LookPano 0 -1");
            Run("call TabPanel1 MenuProfiles OnProfileButton ProfileButton1");
            Assert.True(Active("ProfilePanel1") && !Active("ProfilePanel0"));
            Assert.False(Active("ProfileButton0") || Active("ProfileButton1"));
            Assert.Equal("ProfilePanel1Back", Selected);

            // Going back restores both buttons and selects the first one, not the one that was
            // pressed.
            Run("call TabPanel1 MenuProfiles OnProfileBack");
            Assert.True(Active("ProfileButton0") && Active("ProfileButton1") && !Active("ProfilePanel1"));
            Assert.Equal("ProfileButton0", Selected);
        }

        [Fact]
        public void EscapePausesAndResumesAndPausedOnlyTheUiActionsWork()
        {
            // Interact is pressed while paused, and it must not start Mira's dialogue.
            Run("enter Mira", "Escape", "Interact");
            Assert.False(Get<TextboxSlide2D>("Player").IsTextBoxActive());
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Active("PausePanel"));
            Assert.Equal("Resume", Selected);
            Assert.False(Get<Player2D>("Player").enabled);
            // Opening and closing settings moves the selection to SettingsReturn and then back to
            // Resume.
            Run("call GamePauseManager GamePauseManager SettingsOpen");
            Assert.Equal("SettingsReturn", Selected);
            Run("call GamePauseManager GamePauseManager SettingsClose");
            Assert.Equal("Resume", Selected);

            Run("Escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Active("PausePanel"));
            Assert.True(Get<Player2D>("Player").enabled);
            // After resuming, the same Interact now opens the text box.
            Run("Interact");
            Assert.True(Get<TextboxSlide2D>("Player").IsTextBoxActive());
        }

        [Fact]
        public void PauseMenuTogglesSavesAndLoadsScenes()
        {
            // The save is written while Mira is hidden. LoadGame, after 0.02 s, still shows her
            // active again.
            Run("call GamePauseManager GamePauseManager ToggleObject Mira");
            Assert.False(Active("Mira"));
            Run("call GamePauseManager GamePauseManager SaveGame");
            Assert.True(File.Exists(Path.Combine(DataPath, "save.json")));
            Run("call GamePauseManager GamePauseManager LoadGame", "wait 0.02");
            Assert.True(Active("Mira"));

            // A scene loaded from the pause menu starts at timeScale 1, not at the paused 0.
            Run("Escape", "call GamePauseManager GamePauseManager LoadScene Pano", "wait 0.1");
            Assert.Equal(("Pano", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
            Run("Escape");
            Assert.False(Get<PanoController>("MainCamera").enabled);
            Run("key F9");
            Assert.Equal("SlidePuzzle", SceneManager.GetActiveScene().name);
            // Log holds all console output captured since the test began, so any exception printed
            // during these loads fails the test.
            Assert.DoesNotContain("Exception", Log);
        }

        [Fact]
        public void QuitFromThePauseMenuFadesThenQuits()
        {
            // Quitting from pause restores timeScale to 1 so the fade can play. At 0.5 s the
            // engine is still running.
            Run("Escape", "call GamePauseManager GamePauseManager QuitApplicationAndFade", "wait 0.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(EngineHost.Running);

            Run("wait 0.6");
            // By 1.1 s the fade is fully opaque and the engine has stopped.
            Assert.Equal(1f, Get<Image>("Fade").color.a);
            Assert.False(EngineHost.Running);
        }

        [Fact]
        public void ScenesFadeInAndFadeOutBeforeLoading()
        {
            // The scene starts nearly black and is clear after one second.
            Assert.True(Get<Image>("Fade").color.a > 0.8f);
            Run("wait 1");
            Assert.Equal(0f, Get<Image>("Fade").color.a);

            // The save file exists as soon as the call returns. The scene is still Overworld at
            // 0.5 s and becomes Pano by 1.1 s.
            Run("call SceneEvents SceneEvents FadeInImageAndLoadScene Pano");
            Assert.True(File.Exists(Path.Combine(DataPath, "save.json")));
            Run("wait 0.5");
            Assert.Equal("Overworld", SceneManager.GetActiveScene().name);
            Run("wait 0.6");
            Assert.Equal("Pano", SceneManager.GetActiveScene().name);
        }
    }
}
