using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base class for 2D dialogue handling in the game.
/// </summary>
public class DialogueBase2D : MonoBehaviour
{
    // Unity Events for interaction, dialogue, and end of dialogue
    public UnityEvent Interact;
    public UnityEvent Dialogue;
    public UnityEvent OnEnd;

    // References to player and textbox components
    protected Player2D player;
    protected TextboxSlide2D textbox;
    protected bool isInteracting = false;
    protected InkManager inkManager;

    // Dialogue knots and index for Ink
    [SerializeField] protected List<string> knotStrings;
    [SerializeField] protected string knotEnd;
    /// <summary>
    /// Index into knotStrings; it moves up by one per finished dialogue and stops at the last
    /// entry.
    /// </summary>
    protected int knotIndex = 0;
    /// <summary>
    /// Set once the last knot has been played; every later dialogue plays knotEnd.
    /// </summary>
    protected bool knotsFinished = false;

    /// <summary>
    /// Initializes references and validates InkManager presence.
    /// </summary>
    private void Awake()
    {
        // Throws here unless an object tagged Player exists; TextboxSlide2D must sit on that same
        // object.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player2D>();
        textbox = player.GetComponent<TextboxSlide2D>();

        inkManager = FindFirstObjectByType<InkManager>();
        if (inkManager == null)
        {
            Debug.LogError("Ink Manager was not found!");
        }
    }

    /// <summary>
    /// Activates the textbox and starts the dialogue.
    /// </summary>
    public void ActivateTextbox()
    {
        // An already open textbox blocks a second start from another trigger or press.
        if (!textbox.IsTextBoxActive())
        {
            isInteracting = true;
            Interact.Invoke();
            // Chosen before the box opens, so the next line read belongs to this knot; an empty
            // knotStrings throws here.
            inkManager.story.ChoosePathString(knotsFinished ? knotEnd : knotStrings[knotIndex]);
            textbox.Activate();
            textbox.SetDialogue(this);
            player.FreezePlayer();
        }
    }

    /// <summary>
    /// Handles click events for dialogue progression.
    /// </summary>
    public void OnClick()
    {
        if (inkManager == null)
        {
            return;
        }

        // End dialogue if story cannot continue and typewriter is not running
        if (!inkManager.CanStoryContinue() && !textbox.IsTypewriterRunning())
        {
            Deactivate();
            Debug.Log("End of dialogue");
            return;
        }

        // If typewriter is running, end the current line early
        if (textbox.IsTypewriterRunning())
        {
            textbox.EndLineEarly();
        }
        // Otherwise, invoke dialogue and display the next line
        else
        {
            Dialogue.Invoke();
            textbox.NextLine(inkManager.GetNextLine());
        }
    }

    /// <summary>
    /// Deactivates the textbox and ends the dialogue.
    /// </summary>
    public void Deactivate()
    {
        if (textbox.IsTextBoxActive())
        {
            isInteracting = false;
            OnEnd.Invoke();

            // Move to next knot if available, otherwise end dialogue
            if (knotIndex < knotStrings.Count - 1)
            {
                knotIndex++;
                inkManager.story.ChoosePathString(knotStrings[knotIndex]);
            }
            else
            {
                knotsFinished = true;
                inkManager.story.ChoosePathString(knotEnd);
            }

            textbox.Deactivate();
            player.UnfreezePlayer();
        }
    }
    
    public InkManager GetInkManager()
    {
        return inkManager;
    }
    
}
