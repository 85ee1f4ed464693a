/*
 * Turns an interact press into a raycast of up to 100 units straight ahead from the main camera.
 * It starts the IPanoramaInteract on the hit object, unless one is already active, the pointer is
 * over UI, or the 0.5-second delay after Return is running. OnInteractEvent is raised on every
 * press, whether or not anything was hit. Return clears the active interaction, so after the delay
 * a new press can start one.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using System;
using System.Collections;

public class PanoController3D : MonoBehaviour
{
    private IPanoramaInteract activeInteraction; 
    private bool delayed;
    public event Action<InputAction.CallbackContext> OnInteractEvent;

    /// <summary>
    /// Only the pressed state acts, so releasing the button does nothing.
    /// </summary>
    public void OnInteract(InputValue value)
    {
        if (value.isPressed)
        {
            Clicked();

            // Listeners receive a default CallbackContext, so it carries no input values.
            OnInteractEvent?.Invoke(new InputAction.CallbackContext()); 
        }
    }

    public void Return(){
        delayed = true;
        activeInteraction = null;
        StartCoroutine(DelayedReturn());
        Debug.Log("resetting The active interaction");
        Debug.Log(activeInteraction);
    }

    private void Clicked()
    {
        if (activeInteraction == null && !delayed && !EventSystem.current.IsPointerOverGameObject())
        {
            Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 100f))
            {
                IPanoramaInteract interaction = hit.collider.gameObject.GetComponent<IPanoramaInteract>();
                if (interaction != null)
                {
                    Debug.Log("interacted with " + interaction);
                    activeInteraction = interaction;  

                    interaction.ActivateInteraction();
                }
            }
        }
        else {
            Debug.Log(activeInteraction);
        }
    }

    private IEnumerator DelayedReturn()
    {
        yield return new WaitForSeconds(0.5f);
        delayed = false;
    }
}
