using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Panorama interactable that types lines into its own textbox in place of the sliding one,
/// stepping through knots the same way as DialogueBase3D.
/// </summary>
public class Interactable3D : MonoBehaviour, IPanoramaInteract
{
    [SerializeField]
    private GameObject textBox;
    private Textbox2D textbox2D;
    private bool isInteracting = false;
    [SerializeField]
    private List<string> knotStrings;
    [SerializeField]
    private string knotEnd;
    private InkManager inkManager;
    private int knotIndex = 0;
    private bool dialogueEnded = false;
    private PanoController3D panoControl;
    private TextboxSlide2D textboxSlide2D;

    // Unity Events
    public UnityEvent Dialogue;// Invoked during dialogue lines

    // Start is called before the first frame update
    void Start()
    {
        // The box starts hidden until an interaction opens it.
        textbox2D = textBox.GetComponent<Textbox2D>();
        textBox.SetActive(false);
        inkManager = FindFirstObjectByType<InkManager>();
        if (inkManager == null)
        {
            Debug.LogError("Ink Manager was not found!");
        }

        panoControl = FindFirstObjectByType<PanoController3D>();

        Player3D player3D = FindFirstObjectByType<Player3D>();
        if (player3D != null)
        {
            textboxSlide2D = player3D.GetComponent<TextboxSlide2D>();
        }
    }

    private void HandleInteract(InputAction.CallbackContext context)
    {
        if (isInteracting)
        {
            ProgressDialogue();
        }
    }

    // Interface implementation
    public void ActivateInteraction()
    {
        // While talking, a second interaction only fires the Dialogue event and does not restart
        // the knot.
        if (!isInteracting)
        {
            // Avoid repeating the final dialogue node if Ended
            if (!dialogueEnded)
            {
                inkManager.story.ChoosePathString(knotStrings[knotIndex], true);
            }
            else
            {
                // Once ended, every later interaction plays knotEnd.
                inkManager.story.ChoosePathString(knotEnd, true);
            }

            // Subscribe to input event to progress dialogue until its end
            panoControl.OnInteractEvent += HandleInteract;
            isInteracting = true;
            textBox.SetActive(true);

            Dialogue.Invoke();
        }
        // In case interact action performed twice, register a dialogue action still
        else
        {
            Dialogue.Invoke();
        }
    }

    // Unique to this class: Called by other classes to progress dialogue before end
    // Also checks for key press from the listener (this class) if you need that specifically
    public void ProgressDialogue()
    {
        if (inkManager == null)
        {
            return;
        }

        // If the story can't continue, you're at the end of the dialogue
        // Do not check the typewriter in this case because a dialogue line with no choices continues with the next line
        // Only check for a choice in that case
        if (!inkManager.CanStoryContinue() && !inkManager.IsTypewriterRunning())
        {
            EndDialogue();
            Debug.Log("End of dialogue");
            return;
        }

        // Play sound if available (skips if typewriter running)
        if (textboxSlide2D != null && textboxSlide2D.dialogueSFXsource != null && textboxSlide2D.lineSFX != null && !textboxSlide2D.IsTypewriterRunning())
        {
            textboxSlide2D.dialogueSFXsource.PlayOneShot(textboxSlide2D.lineSFX);
        }

        StartCoroutine(inkManager.DisplayNextLineTypewriter(textbox2D.GetTextField(), 0.05f)); // Game space seems to cover dialogue when using WaitForSecond
    }

    private void EndDialogue()
    {
        // Deactivate textbox before invoking OnEnd event (which may end the game, checking textbox active for Esc Menu)
        if (textBox.activeSelf)
        {
            textBox.SetActive(false);
        }

        isInteracting = false;
        // Removing the handler stops further presses from progressing once the conversation has
        // closed.
        panoControl.OnInteractEvent -= HandleInteract;

        // Ref: NPC2D class, similar behaviour
        if (knotIndex < knotStrings.Count - 1)
        {
            knotIndex += 1;
        }
        else
        {
            dialogueEnded = true;
        }

        // Return camera to original position
        panoControl.Return();
    }
}
