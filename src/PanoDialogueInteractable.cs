/*
 * Runs an Ink dialogue when this object is interacted with. The first activation picks a knot,
 * zooms the camera toward the object, shows the textbox and starts a line. Later activations
 * either finish the line being typed or start the next one. When the story runs out, EndDialogue
 * hides the box, moves to the next knot, and hands the camera and interaction back to
 * PanoController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PanoDialogueInteractable : MonoBehaviour, IPanoramaInteract
{
    /// <summary>
    /// Dialogue fires after every ProgressDialogue call made by ActivateInteraction; OnComplete
    /// fires when EndDialogue runs.
    /// </summary>
    public UnityEvent OnComplete, Dialogue;
    [SerializeField]
    private GameObject textBox;
    private Textbox2D textbox2D;
    private bool isInteracting;

    [SerializeField] private List<string> knotStrings;
    [SerializeField] private string knotEnd;
    private InkManager inkManager;
    private int knotIndex;
    private bool dialogueEnded;
    /// <summary>
    /// Passed to DirectLookat as zoom, so 0.5 moves the camera halfway to this object.
    /// </summary>
    [SerializeField] float ZoomRatio = 0.5f;
    PanoController panoControl = null;

    private void Start()
    {
        textbox2D = textBox.GetComponent<Textbox2D>();
        textBox.SetActive(false);
        inkManager = FindFirstObjectByType<InkManager>();
        if (inkManager == null)
        {
            Debug.LogError("Ink Manager was not found!");
        }

        panoControl = FindFirstObjectByType<PanoController>();
    }

    public void ActivateInteraction()
    {
        if (!isInteracting)
        {
            if (dialogueEnded)
            {
                // After the last knot has been reached, knotEnd is played each time.
                inkManager.story.ChoosePathString(knotEnd);
            }
            else
            {
                inkManager.story.ChoosePathString(knotStrings[knotIndex]);
            }

            isInteracting = true;
            panoControl.DirectLookat(transform.position, ZoomRatio);

            textBox.SetActive(true);
            ProgressDialogue();
            Dialogue.Invoke();
        }

        else if (isInteracting)
        {
            // A press while text is still typing completes the line instead of advancing.
            if (inkManager.IsTypewriterRunning())
            {
                inkManager.CompleteTypewriter(textbox2D.GetTextField());
            }
            else
            {
                ProgressDialogue();
                Dialogue.Invoke();

            }
        }
    }

    public void ProgressDialogue()
    {
        if (inkManager == null)
        {
            return;
        }
        // Ends only when the story has no more content and the typewriter is idle.
        if (!inkManager.CanStoryContinue() && !inkManager.IsTypewriterRunning())
        {
            EndDialogue();
        }
        else
        {
            if (!inkManager.IsTypewriterRunning())
            {
                StartCoroutine(inkManager.DisplayNextLineTypewriter(textbox2D.GetTextField()));
                if (panoControl != null && panoControl.audioSource != null && panoControl.clickSound != null)
                {
                    panoControl.audioSource.PlayOneShot(panoControl.clickSound);
                }
            }
        }
    }

    private void EndDialogue()
    {
        if (textBox.activeSelf)
        {
            textBox.SetActive(false);
        }
        isInteracting = false;
        // With three knots, conversations play knots 0, 1 and 2 in turn, and every later one plays
        // knotEnd.
        if (knotIndex < knotStrings.Count - 1)
        {
            knotIndex++;
        }
        else
        {
            dialogueEnded = true;
        }
        // Clearing the controller's active interaction lets the next press raycast again instead
        // of coming back here.
        panoControl.ResetActiveInteraction();
        panoControl.ReturnCamera();
        OnComplete.Invoke();
    }
}
