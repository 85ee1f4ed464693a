using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// NPC that is opened by a panorama interaction and sends the camera back when its dialogue closes.
/// </summary>
public class NPC3D : DialogueBase3D, IPanoramaInteract
{
    // Unity Events
    public UnityEvent OnEnd;// After all dialogue finishes
    private bool dialogueEnded = false;

    // Testing for Madness Run
    private PanoController3D panoControl3D;

    // Start is called before the first frame update
    void Start()
    {
        panoControl3D = FindFirstObjectByType<PanoController3D>();
    }

    // Interface implementation
    public void ActivateInteraction()
    {
        if (!isInteracting)
        {
            ActivateTextbox();
            // A start skipped while the box is busy leaves nothing open, so the controller is
            // handed back at once.
            if (!isInteracting)
            {
                panoControl3D.Return();
            }
        }
    }

    // Define Deactivate function with panoControl function
    public override void Deactivate()
    {
        // Avoid deactivating again when already deactivated
        // e.g. when NPC2D Ended and their trigger was exited calling Deactivate
        if (textbox.IsTextBoxActive())
        {
            isInteracting = false;

            // OnEnd fires at the close of every conversation, before the knot moves on, not only
            // once all of them are done.
            OnEnd.Invoke();
            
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

            // Needs a PanoController3D in the scene; without one this throws after the box has
            // already started sliding out.
            panoControl3D.Return();
        }
    }
}
