using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base for 3D dialogues: it plays knotStrings in order, one per conversation, and then knotEnd for
/// every later one.
/// </summary>
public class DialogueBase3D : MonoBehaviour
{
    // Unity Events
    public UnityEvent OnInteract;// Invoked when interaction starts
    public UnityEvent Dialogue;// Invoked during dialogue lines

    // Member functions
    protected Player3D player3D;
    protected TextboxSlide2D textbox;
    protected bool isInteracting = false;

    // Ink variables
    protected InkManager inkManager;
    [SerializeField]
    protected List<string> knotStrings;
    [SerializeField]
    protected string knotEnd;
    protected int knotIndex = 0;
    protected bool knotsFinished = false;

    void Awake()
    {
        // Encapsulate player3D variable in case it is needed in child classes
        player3D = GameObject.FindGameObjectWithTag("Player").GetComponent<Player3D>();

        textbox = player3D.gameObject.GetComponent<TextboxSlide2D>();
        inkManager = FindFirstObjectByType<InkManager>();
        if (inkManager == null)
        {
            Debug.LogError("Ink Manager was not found!");
        }
    }

    public void ActivateTextbox()
    {
        Debug.Log("Activate Textbox");

        // If NPC textbox is embedded within a Madness Run narrative textbox,
        // then the slide-out and slide-in can function visually at the same time.
        // This just skips it entirely if the player is still busy with the Madness Run narrative.
        // Just in case the DialogueBase2D or DialogueBase3D NPC classes are used at the same time,
        // this check considers both of them before allowing to start a dialogue
        if (!textbox.IsTextBoxActive())
        {
            isInteracting = true;
            OnInteract.Invoke();
            // Moves the story to the current knot before the box is shown; the first line is only
            // shown on the first click.
            inkManager.story.ChoosePathString(knotsFinished ? knotEnd : knotStrings[knotIndex], true);

            textbox.Activate();
            textbox.SetDialogue(this);
            FreezePlayer();
        }
    }

    public void OnClick()
    {
        if (inkManager == null)
        {
            return;
        }

        // If the story can't continue, you're at the end of the dialogue
        // Do not check the typewriter in this case because a dialogue line with no choices continues with the next line
        // Only check for a choice in that case
        if (!inkManager.CanStoryContinue() && !textbox.IsTypewriterRunning())
        {
            Deactivate();
            Debug.Log("End of dialogue");
            return;
        }

        // If the typewriter effect is still running, then end it early to display the full text instead
        if (textbox.IsTypewriterRunning())
        {
            textbox.EndLineEarly();
        }
        // Progress dialogue otherwise
        else
        {
            Dialogue.Invoke();
            textbox.NextLine(inkManager.GetNextLine());
        }
    }

    // NOTE: Now virtual in this class because you may want a toggle to prevent interacting with unrelated NPCs
    // For example for timing stories, opting to have progressive story dialogue after a trigger event
    // BUT having a unique dialogue per NPC after the trigger is finished
    public virtual void Deactivate()
    {
        // Avoid deactivating again when already deactivated
        // e.g. when NPC2D Ended and their trigger was exited calling Deactivate
        if (textbox.IsTextBoxActive())
        {   
            isInteracting = false;
            
            // The next knot is picked when the conversation closes, so the next talk begins from
            // there; after the last knot every talk goes to knotEnd.
            if (knotIndex < knotStrings.Count - 1)
            {
                knotIndex += 1;
                inkManager.story.ChoosePathString(knotStrings[knotIndex], true);
            }
            else
            {
                knotsFinished = true;
                inkManager.story.ChoosePathString(knotEnd, true);
            }

            textbox.Deactivate();
            player3D.UnfreezePlayer();
        }
    }

    public InkManager GetInkManager()
    {
        return inkManager;
    }

    private void FreezePlayer()
    {
        if (player3D != null)
        {
            player3D.FreezePlayer();
        }
    }

    private void UnfreezePlayer()
    {
        if (player3D != null)
        {
            player3D.UnfreezePlayer();
        }
    }
}
