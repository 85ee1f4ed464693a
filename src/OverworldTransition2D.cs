using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using TMPro;

/// <summary>
/// Handles overworld transitions and interactions for 2D environments.
/// </summary>
public class OverworldTransition2D : MonoBehaviour
{
    [SerializeField] private UnityEvent OnInteract;
    [SerializeField] private SpriteRenderer interactNotification;
    [SerializeField] private Transform NewPosition;
    [SerializeField] private GameObject TransitionObject;

    private Player2D player;
    private bool isPlayerInRange = false;
    private bool isInteracting = false;

    private void Awake()
    {
        // Throws here unless an object tagged Player with Player2D exists.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player2D>();

        if (interactNotification != null)
        {
            interactNotification.enabled = false;
        }

        // Hidden until ActivateTransition shows it, and hidden again in EndTransition.
        TransitionObject.SetActive(false);
    }

    // Method for handling player interaction with the teleporter
    private void HandlePlayerInteract(InputAction.CallbackContext ctx)
    {
        // The frozen check blocks interaction during dialogue, the menu or a running transition,
        // since ActivateTransition freezes the player.
        if (isPlayerInRange && !isInteracting && !player.IsFrozen()) // Ensure the player isn't already frozen
        {
            Debug.Log("Interacted with " + gameObject.name);
            // This only raises the event; the transition starts when ActivateTransition is called,
            // for example by a listener.
            OnInteract.Invoke();
            isInteracting = true;

        }
    }

    // Public method that starts the transition
    public void ActivateTransition()
    {
        // Does nothing once the player has left the trigger.
        if (isPlayerInRange)
        {
            // Activate the transition object and freeze the player
            TransitionObject.SetActive(true);
            player.FreezePlayer();
            Debug.Log("Transitioning to " + gameObject.name);
            StartCoroutine(LerpTransitionObject());
            
        }
    }

    private IEnumerator LerpTransitionObject()
    {
        //Lerp transitionObject position from its current position to the opposite of its current position.
        Vector2 startPos = TransitionObject.transform.position;
        // Mirrors and doubles x: from x = 10 it moves to x = -20, keeping y; at x = 0 it stays
        // put.
        Vector2 endPos = new Vector2(-startPos.x *2, startPos.y);
        float duration = 4f;
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            TransitionObject.transform.position = Vector2.Lerp(startPos, endPos, elapsedTime / duration);
            // From 1.5 s of the 4 s on, the player is set to NewPosition every frame until the
            // loop ends.
            if (elapsedTime >= 1.5f && NewPosition != null)
            {
                // Update the player's position once the transition is under way
                player.transform.position = NewPosition.position;
                Debug.Log("Player position updated to " + NewPosition.position);
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The last frame stops short of t = 1, so the end position is snapped.
        TransitionObject.transform.position = endPos;
        EndTransition();
    }

    private void EndTransition()
    {
        if (NewPosition != null)
        {
            player.UnfreezePlayer();
            Debug.Log("Player position updated to " + NewPosition.position);
        }
        else
        {
            Debug.LogError("NewPosition is not assigned in the inspector.");
        }

        // Cleared here so a later press can start another transition.
        isInteracting = false; // Reset interaction state
        TransitionObject.SetActive(false); // Deactivate the transition object
    }

    // Called when another collider enters the trigger
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            isPlayerInRange = true;
            if (interactNotification != null)
            {
                interactNotification.enabled = true; // Show the notification
            }
            player.OnInteractEvent += HandlePlayerInteract;
        }
    }

    // Called when another collider exits the trigger
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            isPlayerInRange = false;
            if (interactNotification != null)
            {
                interactNotification.enabled = false; // Hide the notification
            }

            // Unsubscribe from the OnInteractEvent
            player.OnInteractEvent -= HandlePlayerInteract;
        }
    }
}
