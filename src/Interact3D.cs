using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.InputSystem;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Starts an interaction with whatever IPanoramaInteract the cursor ray hits within 100 units.
/// </summary>
public class Interact3D : MonoBehaviour
{
    // Hypothetically, it seems this would be a class Interactor:MonoBehavior while you need an Interface to "work" each Interactable
    private IPanoramaInteract activeInteraction;

    public void OnInteract(InputValue value)
    {
        // activeInteraction is never cleared here, so only the first interaction this object
        // starts is allowed.
        if (value.isPressed && activeInteraction == null)
        {
            // Perform a raycast to detect interactable objects because the mouse is used to move the camera in 3D
            // So mouse button clicks would have to do something else as the crosshair is in the middle
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out RaycastHit hit, 100f))
            {
                if (hit.collider.GetComponent<IPanoramaInteract>() is var interaction && interaction != null)
                {
                    activeInteraction = interaction;
                    interaction.ActivateInteraction();
                }
            }
        }
    }
}
