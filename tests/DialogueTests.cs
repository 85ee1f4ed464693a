/*
 * Exercises the dialogue layer end to end: each test loads a scene, moves the game with text
 * commands through Run (input such as Interact, triggers entered or left, waits in seconds, method
 * calls) and then reads UI text, component state and the log. The first tests drive InkManager
 * directly and jump the story to a knot first, so they do not depend on where the scene's story
 * begins. The later tests go through the 2D sliding box, an interactable's own box, the 3D guard
 * and the 3D terminal, checking that the player is frozen while a box is open and released once it
 * closes. Knots that change between visits are checked by repeating the interaction in the same
 * test.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>
    /// InkManager over the story file, and the 2D and 3D dialogues in their scenes.
    /// </summary>
    public class DialogueTests : Play
    {
        /// <summary>
        /// Looked up again on every access, so it always gives the InkManager of the scene loaded
        /// last.
        /// </summary>
        private InkManager Ink => Object.FindFirstObjectByType<InkManager>();

        /// <summary>
        /// The sliding box on the Player object counts as open while its text box is active.
        /// </summary>
        private bool BoxOpen => Get<TextboxSlide2D>("Player").IsTextBoxActive();

        [Fact]
        public void InkManagerReadsLinesInOrderTrimmedWithTheirTags()
        {
            Load("Overworld");
            // Jumping to a knot makes the following reads start at known text.
            Ink.story.ChoosePathString("overworld_intro");

            Assert.Equal("The rain has stopped, but the street still hums with neon.", Ink.GetNextLine());
            // The tags belong to the line just read and are checked before the next read replaces
            // them.
            Assert.Equal(new[] { "speaker: Narrator" }, Ink.story.currentTags);
            Ink.DisplayNextLine(Get<TMP_Text>("DialogueText"));
            Assert.Equal("Somewhere ahead, someone is waiting for you.", Text("DialogueText"));
            // Once the last line has been shown, the story cannot continue and a further read
            // gives null rather than throwing.
            Assert.False(Ink.CanStoryContinue());
            Assert.Null(Ink.GetNextLine());
        }

        [Fact]
        public void TypewriterTypesALineAndASecondCallCompletesIt()
        {
            Load("Overworld");
            TMP_Text field = Get<TMP_Text>("DialogueText");
            Ink.story.ChoosePathString("sign");

            // After 0.2 s only the first four characters are typed, so the line is still in
            // progress.
            Ink.StartCoroutine(Ink.DisplayNextLineTypewriter(field));
            Run("wait 0.2");
            Assert.Equal("GALL", field.text);
            Assert.True(Ink.IsTypewriterRunning());
            // A second call while typing finishes the current line at once instead of moving to
            // the next one.
            Ink.StartCoroutine(Ink.DisplayNextLineTypewriter(field));
            Assert.Equal("GALLERY - CLOSED FOR RENOVATION", field.text);
            Assert.False(Ink.IsTypewriterRunning());
            // The text stays the same after another wait, so the first typewriter coroutine no
            // longer types.
            Run("wait 0.2");
            Assert.Equal("GALLERY - CLOSED FOR RENOVATION", field.text);
        }

        [Theory]
        [InlineData(0, "Everyone on this street, for a start.")]
        [InlineData(1, "Then look closer at the old gallery.")]
        public void ChoicesAreListedAndEachTakesItsBranch(int choice, string branch)
        {
            Load("Overworld");
            Ink.story.ChoosePathString("npc_greeting");
            // The two reads pass the greeting lines that come before the choice point.
            Ink.GetNextLine();
            Ink.GetNextLine();

            Assert.Equal(new[] { "Who says that?", "I just look closer." }, Ink.GetCurrentChoices().ConvertAll(c => c.text));
            // With two choices, index 2 is out of range: an error is logged and the same two
            // choices are still offered.
            Ink.ChooseChoiceIndex(2);
            Assert.Contains("Error: Invalid choice index", Log);
            Assert.Equal(2, Ink.GetCurrentChoices().Count);
            Ink.ChooseChoiceIndex(choice);
            Assert.Equal(branch, Ink.GetNextLine());
            Assert.Equal("Come back if you find anything.", Ink.GetNextLine());
            Assert.False(Ink.CanStoryContinue());
        }

        [Fact]
        public void NpcConversationRunsThroughItsKnotsInTheSlidingBox()
        {
            Load("Overworld");
            Player2D player = Get<Player2D>("Player");
            Run("enter Mira");
            Assert.True(Get<SpriteRenderer>("MiraNotification").enabled);

            // After 0.3 s the line is only partly typed, so the test checks just its start; the
            // next Interact completes it with the two trailing newlines.
            Run("Interact", "wait 0.3");
            Assert.True(BoxOpen);
            Assert.True(player.IsFrozen());
            Assert.StartsWith("Mira: Hey", Text("DialogueText"));
            Assert.Equal("mira_neutral", Get<Image>("Portrait").sprite.name);
            Run("Interact");
            Assert.Equal("Mira: Hey, detective. Over here.\n\n", Text("DialogueText"));

            // Lines build up in the same field, so the check looks only at the end of the text.
            Run("Interact", "Interact");
            Assert.EndsWith("Mira: They say you see what others miss.\n\n", Text("DialogueText"));
            Assert.Equal(("Who says that?", "I just look closer."), (Text("Choice0Text"), Text("Choice1Text")));
            // Calling MakeChoice directly stands for picking the first choice button; the branch
            // line is added after the earlier text, and the portrait changes with it.
            Run("call Player TextboxSlide2D MakeChoice 0", "wait 2");
            Assert.EndsWith("miss.\n\nMira: Everyone on this street, for a start.\n\n", Text("DialogueText"));
            Assert.Equal("mira_happy", Get<Image>("Portrait").sprite.name);
            // Closing the conversation hides the box and releases the player.
            Run("Interact", "wait 2", "Interact", "wait 0.3");
            Assert.False(BoxOpen);
            Assert.False(player.IsFrozen());

            // A later talk starts on a different line, and the one after that gives a narrator
            // line, so each visit moves Mira's conversation on.
            Run("Interact", "wait 2");
            Assert.Equal("Mira: Still here? The gallery is past the door.\n\n", Text("DialogueText"));
            Run("Interact", "wait 0.3", "Interact", "wait 2");
            Assert.Equal("Narrator: Mira is watching the street.\n\n", Text("DialogueText"));
        }

        [Theory]
        [InlineData("Overworld", "Narrator: The rain has stopped, but the street still hums with neon.\n\n")]
        [InlineData("Interior", "Narrator: The back room smells of turpentine and dust.\n\n")]
        public void NarrativeOpensWithItsFirstLineAndLeavingTurnsItOff(string scene, string firstLine)
        {
            Load(scene);
            Run("enter Narrative", "wait 3");
            Assert.True(BoxOpen);
            Assert.Equal(firstLine, Text("DialogueText"));

            // Leaving the trigger turns the Narrative object off, so its text does not open a
            // second time.
            Run("exit Narrative");
            Assert.False(Commands.Find("Narrative").activeSelf);
        }

        [Fact]
        public void InteractableTypesItsKnotInItsOwnBoxUntilThePlayerLeaves()
        {
            Load("Overworld");
            Run("enter Sign");
            Assert.True(Get<SpriteRenderer>("SignNotification").enabled);

            // The sign uses its own box and text field rather than the shared DialogueText, and it
            // still freezes the player.
            Run("Interact", "wait 2");
            Assert.True(Commands.Find("SignBox").activeSelf);
            Assert.True(Get<Player2D>("Player").IsFrozen());
            Assert.Equal("GALLERY - CLOSED FOR RENOVATION", Text("SignBoxText"));
            Run("Interact", "wait 3");
            Assert.Equal("Someone has scratched a small eye into the paint.", Text("SignBoxText"));

            // Leaving the trigger is enough to hide the sign box and release the player, without
            // ending the text.
            Run("exit Sign");
            Assert.False(Commands.Find("SignBox").activeSelf);
            Assert.False(Get<Player2D>("Player").IsFrozen());
        }

        [Fact]
        public void GuardTalksInTheSlidingBoxThenEndsAndReturns()
        {
            Load("Interior");
            // The interior scene needs no enter command: Interact reaches the guard from where the
            // player starts, and the second Interact completes the typed line.
            Run("Interact", "wait 0.5", "Interact");
            Assert.True(BoxOpen);
            // frozen is read through reflection because Movement3D exposes no accessor for it.
            Assert.True((bool)Field(Get<Movement3D>("Player"), "frozen"));
            Assert.Equal("Guard: You're not supposed to be back here.\n\n", Text("DialogueText"));

            Run("call Player TextboxSlide2D MakeChoice 1", "wait 2");
            Assert.EndsWith("Guard: The exit is behind you.\n\n", Text("DialogueText"));
            Run("Interact", "wait 2", "Interact", "wait 0.3");

            Assert.False(BoxOpen);
            Assert.False((bool)Field(Get<Movement3D>("Player"), "frozen"));
            // Ending the guard's talk also turns the Exit object on and logs that the interaction
            // was reset.
            Assert.True(Commands.Find("Exit").activeSelf);
            Assert.Contains("resetting The active interaction", Log);

            // The second and third talks each give a new guard line.
            Run("wait 0.6", "Interact", "wait 2");
            Assert.Equal("Guard: Found what you were looking for?\n\n", Text("DialogueText"));
            Run("Interact", "wait 0.6", "Interact", "wait 2");
            Assert.Equal("Guard: The guard ignores you.\n\n", Text("DialogueText"));
        }

        [Fact]
        public void TerminalTypesItsKnotLineByLineThenItsEndKnot()
        {
            Load("Interior");
            Run("Look3D 300 0", "Look3D 0 0", "Interact", "wait 0.1");
            Assert.True(Commands.Find("TerminalBox").activeSelf);
            // Opening the terminal also starts the player's audio source playing.
            Assert.True(Get<AudioSource>("Player").isPlaying);
            Run("wait 1");
            Assert.Equal("LOGIN: curator", Text("TerminalBoxText"));
            Run("Interact", "wait 2");
            Assert.Equal("LAST ACCESS: 02:14 AM", Text("TerminalBoxText"));
            // A single Interact after the last line closes the terminal box.
            Run("Interact");
            Assert.False(Commands.Find("TerminalBox").activeSelf);

            // Two more visits both show the same locked line, so the end knot repeats.
            for (int visit = 0; visit < 2; visit++)
            {
                Run("wait 0.6", "Interact", "wait 2");
                Assert.Equal("The terminal has locked itself.", Text("TerminalBoxText"));
                Run("Interact");
            }
            // Setting knotEnd through the inspector helper makes the next visit type the
            // narrative_end knot instead.
            Inspector.Set(Get<Interactable3D>("Terminal"), "knotEnd", "narrative_end");
            Run("wait 0.6", "Interact", "wait 1.5");
            Assert.Equal("The street is quiet now.", Text("TerminalBoxText"));
        }
    }
}
