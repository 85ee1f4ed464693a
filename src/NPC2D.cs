using UnityEngine;
using UnityEngine.InputSystem;


/// <summary>
/// Handles NPC dialogue and interaction in 2D environments.
/// </summary>
public class NPC2D : DialogueBase2D
{
    [SerializeField] private SpriteRenderer interactNotification; // Notification indicator

    private bool isPlayerInRange = false; // Track if player is in range
    private bool dialogueEnded = false; // Dialogue end state

    private void Start()
    {
        if (interactNotification != null)
        {
            interactNotification.enabled = false;
        }
    }

    // Handles interaction input from the player
    private void HandleInteract(InputAction.CallbackContext context)
    {
        // While a dialogue runs, a press here only logs and does not advance lines.
        if (isPlayerInRange && !isInteracting) // Start dialogue
        {
            Debug.Log("Interacted with " + gameObject.name);
            ActivateTextbox();
        }
        else if (isPlayerInRange && isInteracting) // Continue dialogue
        {
            Debug.Log("Dialogue with " + gameObject.name);
        }
    }

    // Called when another collider enters the trigger
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInRange = true;
            if (!interactNotification.enabled)
            {
                interactNotification.enabled = true; // Show notification
            }
            // Subscribed on enter and removed on exit, so the handler is active only while in
            // range.
            player.OnInteractEvent += HandleInteract; // Subscribe to interact event
        }
    }

    // Called while another collider stays within the trigger
    private void OnTriggerStay2D(Collider2D other)
    {
        // Shows the notification again once no dialogue runs and it has been turned off.
        if (other.CompareTag("Player") && !isInteracting && !interactNotification.enabled)
        {
            interactNotification.enabled = true; // Ensure notification is shown
        }
    }

    // Called when another collider exits the trigger
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInRange = false;
            if (interactNotification.enabled)
            {
                interactNotification.enabled = false; // Hide notification
            }
            // Leaving range removes the handler but does not end a running dialogue.
            player.OnInteractEvent -= HandleInteract; // Unsubscribe from interact event
        }
    }
}
