using UnityEngine;

/// <summary>
/// Handles narrative dialogue triggers in 2D environments.
/// </summary>
public class Narrative2D : DialogueBase2D
{
    // Called when another collider enters the trigger
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Entering opens the dialogue and shows its first line at once.
            ActivateTextbox();
            OnClick();
            Debug.Log("Player entered trigger");
        }
    }

    // Called when another collider exits the trigger
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Disabled on exit, so the trigger cannot fire again unless something reactivates it.
            gameObject.SetActive(false);
            Debug.Log("Player exited trigger");
        }
    }
}
