/*
 * Checks the Pano scene: the camera's look limits, the virtual cursor, the painting dialogue with
 * its camera zoom, the ticket pickup, the reticle, the InteractionCounter that opens the exit, and
 * the Cybereye hum and clues. Tests aim by projecting an object's world position to screen
 * coordinates and sending a mouse line, then press Interact or click. Field and Inspector read or
 * set private state such as the camera state enum, the counted objects and the painting's knotEnd.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Looking and pointing, the painting's dialogue, the pickup, the reticle, the interaction
    /// counter, the exit and the cybereye clues.
    /// </summary>
    public class PanoTests : Play
    {
        private static Transform Camera => Commands.Find("MainCamera").transform;

        private static PanoController Controller => Get<PanoController>("MainCamera");

        /// <summary>
        /// Compares the enum by its name, as in "camNormal" or "camStatic".
        /// </summary>
        private static string CameraState => Field(Controller, "camStateEnum").ToString();

        public PanoTests()
        {
            Load("Pano");
        }

        /// <summary>
        /// dx shifts the aim sideways in pixels, so the cursor can sit a set distance from the
        /// object. The projected depth is ignored.
        /// </summary>
        private void Point(string objectName, float dx = 0f)
        {
            Vector3 screen = UnityEngine.Camera.main.WorldToScreenPoint(Commands.Find(objectName).transform.position);
            Run($"mouse {screen.x + dx} {screen.y}");
        }

        [Fact]
        public void LookTurnsWithinTheLimitsAndTheCursorStaysOnScreen()
        {
            // Holding the look input for 3 s reaches (30, 60). Holding it the other way for 4 s
            // reaches (330, 300), which is -30 and -60. A longer hold does not pass these limits.
            Run("LookPano 1 -1", "wait 3", "LookPano 0 0");
            Assert.Equal(new Vector3(30f, 60f, 0f), Camera.localRotation.eulerAngles);
            Run("LookPano -1 1", "wait 4", "LookPano 0 0");
            Assert.Equal(new Vector3(330f, 300f, 0f), Camera.localRotation.eulerAngles);

            // Three seconds of Move drives the virtual cursor into the top-right corner, where it
            // stops at 1920 by 1080.
            Run("Move 1 1", "wait 3", "Move 0 0");
            Assert.Equal(new Vector2(1920f, 1080f), Get<PanoVirtualCursor>("Cursor").GetPos());
            Run("mouse 100 200");
            Assert.Equal(new Vector2(100f, 200f), Get<PanoVirtualCursor>("Cursor").GetPos());
            // A mouse position off screen is clamped per axis: -50 becomes 0 and 5000 becomes
            // 1080.
            Run("mouse -50 5000");
            Assert.Equal(new Vector2(0f, 1080f), Get<PanoVirtualCursor>("Cursor").GetPos());
        }

        [Fact]
        public void PaintingZoomsInTypesItsKnotThenReturnsAndMovesOn()
        {
            // The first Interact zooms the camera to z 5 and holds it static. The next Interact
            // shows the first line.
            Run("Interact", "wait 0.6");
            Assert.Equal(new Vector3(0f, 0f, 5f), Camera.position);
            Assert.Equal("camStatic", CameraState);
            Assert.True(Commands.Find("PaintingBox").activeSelf);
            Run("Interact");
            Assert.Equal("A portrait of the gallery's owner.", Text("PaintingBoxText"));
            // Interact followed by 2.1 s lets the second line finish typing.
            Run("Interact", "wait 2.1");
            Assert.Equal("The frame has been moved recently.", Text("PaintingBoxText"));

            // Ending the talk closes the box, returns the camera to the origin and normal state,
            // and records Painting in the counter's addedObjects.
            Run("Interact", "wait 0.6");
            Assert.False(Commands.Find("PaintingBox").activeSelf);
            Assert.Equal(Vector3.zero, Camera.position);
            Assert.Equal("camNormal", CameraState);
            Assert.Contains(Commands.Find("Painting"), (System.Collections.Generic.List<GameObject>)Field(Get<InteractionCounter>("InteractionCounter"), "addedObjects"));

            // Each of two further visits shows the same repeat line.
            for (int visit = 0; visit < 2; visit++)
            {
                Run("Interact", "wait 2.5");
                Assert.Equal("The owner's eyes seem to follow you.", Text("PaintingBoxText"));
                Run("Interact", "wait 0.6");
            }
            // Once knotEnd is set to "narrative_end", the next visit shows a different line after
            // 1.5 s.
            Inspector.Set(Get<PanoDialogueInteractable>("Painting"), "knotEnd", "narrative_end");
            Run("Interact", "wait 1.5");
            Assert.Equal("The street is quiet now.", Text("PaintingBoxText"));
        }

        [Fact]
        public void ClickingTheTicketPicksItUpAndLeavesTheRoomClickable()
        {
            Point("Ticket");
            Run("Interact", "wait 0.1");

            Assert.Contains("PICKUP ITEM: Ticket", Log);
            // After pickup no PanoItemInteractable remains in the scene. The painting is then
            // clicked to show the room still responds.
            Assert.Null(Object.FindFirstObjectByType<PanoItemInteractable>());

            Point("Painting");
            Run("Interact", "wait 0.6", "Interact");
            Assert.True(Commands.Find("PaintingBox").activeSelf);
            Assert.Equal("A portrait of the gallery's owner.", Text("PaintingBoxText"));
        }

        [Fact]
        public void ReticleHighlightsOverAnInteractable()
        {
            // At the start the cursor rests over an interactable. Mouse 100 100 moves it off.
            Assert.Equal("reticle_highlight", Get<Image>("Reticle").sprite.name);
            Run("mouse 100 100");
            Assert.Equal("reticle_default", Get<Image>("Reticle").sprite.name);
        }

        [Fact]
        public void CounterOpensTheExitOnceBothDistinctObjectsAreDoneAndTheExitLoadsItsScene()
        {
            // Completing Painting twice counts as one object. The exit stays hidden, and ExitScene
            // leaves the scene at Pano.
            Run("call InteractionCounter InteractionCounter InteractionComplete Painting",
                "call InteractionCounter InteractionCounter InteractionComplete Painting", "call Exit PanoExitManager ExitScene", "wait 0.1");
            Assert.False(Commands.Find("Exit").activeSelf);
            Assert.Equal("Pano", SceneManager.GetActiveScene().name);
            // A second, different object makes two, which opens the exit.
            Run("call InteractionCounter InteractionCounter InteractionComplete Cybereye");
            Assert.True(Commands.Find("Exit").activeSelf);

            Run("call Exit PanoExitManager ExitScene");
            Assert.Equal("SlidePuzzle", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CybereyeHumsNearCluesAndEachClueClickedOrPressedOnAGamepadIsRevealedTalkedThroughAndRemoved()
        {
            AudioSource hum = Get<AudioSource>("Cybereye");
            // At 150 px from ClueOne the hum plays at volume 0.25 and pitch 1.125. At 50 px it is
            // 0.75 and 1.375, so 100 px closer adds 0.5 to the volume and 0.25 to the pitch.
            Point("ClueOne", 150f);
            Assert.True(hum.isPlaying);
            Assert.Equal((0.25f, 1.125f), (hum.volume, hum.pitch));
            Point("ClueOne", 50f);
            Assert.Equal((0.75f, 1.375f), (hum.volume, hum.pitch));
            Run("mouse 960 540");
            Assert.False(hum.isPlaying);
            // A click on a point between the clues must not start the hum or reveal ClueOne.
            Vector3 between = UnityEngine.Camera.main.WorldToScreenPoint(new Vector3(-1f, 0.75f, 10f));
            Run($"mouse {between.x} {between.y}", "click");
            Assert.False(hum.isPlaying || Get<SpriteRenderer>("ClueOne").enabled);
            // ClueTwo is moved to the mirror image, through the origin, of the aimed point. Behind
            // the camera it projects to the same screen spot, yet the hum must stay off. It is
            // then put back.
            Commands.Find("ClueTwo").transform.position = new Vector3(-4f, -3f, -10f);
            Vector3 mirrored = UnityEngine.Camera.main.WorldToScreenPoint(new Vector3(4f, 3f, 10f));
            Run($"mouse {mirrored.x} {mirrored.y}");
            Assert.False(hum.isPlaying);
            Commands.Find("ClueTwo").transform.position = new Vector3(4f, 3f, 10f);

            Point("ClueOne");
            Run("Interact");
            // Revealing ClueOne opens its box and disables ClueTwo's collider while that box
            // shows.
            Assert.True(Get<SpriteRenderer>("ClueOne").enabled);
            Assert.True(Commands.Find("ClueOneBox").activeSelf);
            Assert.False(Get<Collider2D>("ClueTwo").enabled);
            Run("wait 2.2");
            Assert.Equal("A smear of blue paint on the floor.", Text("ClueOneBoxText"));
            // Closing the box logs ClueOne's removal and re-enables ClueTwo.
            Run("Interact");
            Assert.False(Commands.Find("ClueOneBox").activeSelf);
            Assert.Contains("Item removed: ClueOne", Log);
            Assert.True(Get<Collider2D>("ClueTwo").enabled);

            Point("ClueTwo");
            // A gamepad south press stands in for the click. Finishing the last clue logs that all
            // items are found and adds Cybereye to the counter.
            Run("gamepad south", "wait 2.3", "Interact");
            Assert.Contains("All items found!", Log);
            Assert.Contains(Commands.Find("Cybereye"), (System.Collections.Generic.List<GameObject>)Field(Get<InteractionCounter>("InteractionCounter"), "addedObjects"));
        }
    }
}
