/*
 * Drives the Interior scene through Commands lines and checks the 3D player's look and walk, the
 * camera, the guard conversation, the terminal, the reticle and the exit. Each test starts in a
 * freshly loaded Interior, and Run feeds its lines in order, with wait lines letting scene time
 * pass between inputs. Each Look3D turn is followed by Look3D 0 0, which sets the look input back
 * to zero.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Looking and walking, and starting interactions in the 3D room, with the 3D reticle and exit.
    /// </summary>
    public class InteriorTests : Play
    {
        private static Transform Player => Commands.Find("Player").transform;

        private bool BoxOpen => Get<TextboxSlide2D>("Player").IsTextBoxActive();

        public InteriorTests()
        {
            // xUnit builds a new instance for each test, so every test starts from this load.
            Load("Interior");
        }

        /// <summary>
        /// The whole conversation with the guard, from the first Interact to its end.
        /// </summary>
        private void TalkToTheGuard()
        {
            // Opens the talk, picks choice 0, then steps through to the end. Other tests measure
            // the return delay from the last Interact here.
            Run("Interact", "wait 2", "call Player TextboxSlide2D MakeChoice 0", "wait 2", "Interact", "wait 2", "Interact");
        }

        [Fact]
        public void LookTurnsBodyAndCameraAndTheAxesWalkAlongTheFacing()
        {
            Run("Look3D 300 500", "Look3D 0 0");
            // Unity reports eulerAngles in the range 0 to 360, so the camera's 270 is a pitch of
            // -90.
            Assert.Equal(90f, Player.rotation.eulerAngles.y);
            Assert.Equal(270f, Commands.Find("MainCamera").transform.localRotation.eulerAngles.x);

            // With yaw 90 the facing is +x, so one second of forward input should change only x,
            // ending near 5.1 while z stays 0.
            Run("axis Vertical 1", "wait 1", "axis Vertical 0");
            Vector3 walked = Player.position;
            // The comparer allows a total error under 0.001, since a timed walk does not land on
            // an exact float.
            Assert.Equal((5.1f, 0f), (walked.x, walked.z), (a, b) => System.Math.Abs(a.Item1 - b.Item1) + System.Math.Abs(a.Item2 - b.Item2) < 1e-3f);

            // While frozen, neither a turn nor a sideways axis may change the rotation or the
            // position recorded above.
            Run("call Player Player3D FreezePlayer", "Look3D 300 0", "Look3D 0 0", "axis Horizontal 1", "wait 0.5");
            Assert.Equal(90f, Player.rotation.eulerAngles.y);
            Assert.Equal(walked, Player.position);
        }

        [Fact]
        public void WithAGamepadLookTurnsAtTheControllerRate()
        {
            // In gamepad mode each look axis is held for 0.2 s before the next. The test expects
            // yaw 55 and pitch 316, which is -44, to 3 decimals.
            Run("gamepad", "Look3D 1 0", "wait 0.2", "Look3D 0 1", "wait 0.2", "Look3D 0 0");

            Assert.Equal(55f, Player.rotation.eulerAngles.y, 3);
            Assert.Equal(316f, Commands.Find("MainCamera").transform.localRotation.eulerAngles.x, 3);
        }

        [Fact]
        public void TestViewerTurnsWithTheMouseAxesAndClampsItsPitch()
        {
            // Mouse Y is left at 100, yet the pitch is expected to stop at 270. Yaw comes only
            // from the single Mouse X step.
            Run("axis Mouse X 1", "axis Mouse Y 100", "axis Mouse X 0");

            Assert.Equal(new Vector3(270f, 4f, 0f), Commands.Find("TestViewer").transform.localRotation.eulerAngles);
        }

        [Fact]
        public void ReturnBlocksNewInteractionsForHalfASecond()
        {
            TalkToTheGuard();
            // Only 0.3 s after the conversation ends, an Interact opens nothing. A second attempt,
            // 0.6 s after the end, does.
            Run("wait 0.3", "Interact");
            Assert.False(BoxOpen);

            Run("wait 0.3", "Interact");
            Assert.True(BoxOpen);
        }

        [Fact]
        public void APressSkippedWhileTheNarrativeShowsLeavesNothingOpen()
        {
            // Interact is pressed while the Narrative trigger's content is up. One second later no
            // dialogue box is open.
            Run("enter Narrative", "wait 3", "Interact", "wait 1");
            Assert.False(BoxOpen);

            Run("Interact", "wait 2");
            Assert.True(BoxOpen);
            Assert.Equal("Guard: You're not supposed to be back here.\n\n", Text("DialogueText"));
        }

        [Fact]
        public void AnOpenInteractableKeepsTheNextInteractLongAfterAReturn()
        {
            TalkToTheGuard();
            // The wait clears the return delay. The turn then faces the terminal, and Interact
            // opens its box.
            Run("wait 0.6", "Look3D 300 0", "Look3D 0 0", "Interact", "wait 0.6");
            Assert.True(Commands.Find("TerminalBox").activeSelf);

            // With the terminal box still open, turning back to the guard and interacting starts
            // no dialogue, and the guard's isInteracting flag stays false.
            Run("Look3D -300 0", "Look3D 0 0", "Interact");
            Assert.False(BoxOpen);
            Assert.False((bool)Field(Get<NPC3D>("Guard"), "isInteracting"));
        }

        [Fact]
        public void Interact3DStartsOnlyTheFirstInteractionUnderTheMouse()
        {
            Run("Look3D 300 0", "Look3D 0 0", "call Player Interact3D OnInteract 1");
            Assert.True(Commands.Find("TerminalBox").activeSelf);

            Run("Look3D -300 0", "Look3D 0 0", "call Player Interact3D OnInteract 1");
            Assert.False(BoxOpen);
        }

        [Fact]
        public void ReticleHighlightsWhileTheCentreIsOnAnInteractable()
        {
            // At the start the screen centre rests on an interactable. A 600 yaw turn moves it
            // off.
            Assert.Equal("reticle_highlight", Get<Image>("Reticle").sprite.name);
            Run("Look3D 600 0", "Look3D 0 0");
            Assert.Equal("reticle_default", Get<Image>("Reticle").sprite.name);
        }

        [Fact]
        public void EnteringTheOpenExitLoadsItsScene()
        {
            // Entering the Exit before it is set active leaves the scene at Interior. Once it is
            // active, entering it loads Title.
            Run("enter Exit");
            Assert.Equal("Interior", SceneManager.GetActiveScene().name);

            Run("call Exit GameObject SetActive 1", "enter Exit");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }
    }
}
