/*
 * Moves the player horizontally from input messages, applying the stored movement as velocity in
 * FixedUpdate and playing footsteps while it moves. Other objects pause it through FreezePlayer
 * and UnfreezePlayer, read the state with IsFrozen, and subscribe to OnInteractEvent, which fires
 * on each interact press. At startup the player is unfrozen and the PlayerInput component is
 * restarted over two frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class Player2D : MonoBehaviour
{
    private Rigidbody2D rb;
    private Vector2 movement;
    private float moveX;
    [SerializeField] float movementSpeed = 1f;
    private Animator anim;
    private bool isFrozen = false;

    /// <summary>
    /// Raised with a default context, so subscribers only learn that interact was pressed.
    /// </summary>
    public event System.Action<InputAction.CallbackContext> OnInteractEvent;

    private TextboxSlide2D textboxSlide2D;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        textboxSlide2D = GetComponent<TextboxSlide2D>();
        UnfreezePlayer();
        StartCoroutine(ResetPlayerInput());
    }
    #region Input System

    public void OnMove(InputValue value)
    {
        if (isFrozen)
        {
            return;
        }
        // Input arriving while time is stopped is ignored, leaving the previous movement in place.
        if (Time.timeScale == 0) return;

        Vector2 input = value.Get<Vector2>();
        if (input.x != 0)
        {
            moveX = input.x;
            // Only the horizontal sign matters: an input of (0.3, 0.8) still becomes (1, 0), so
            // speed does not depend on stick magnitude.
            movement = new Vector2(moveX, 0).normalized;
            if (movement.x > 0)
            {
                // Flipping the x scale mirrors the sprite to face the direction of travel.
                transform.localScale = new Vector3(1, 1, 1);
            }
            if (movement.x < 0)
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }
            anim.SetBool("isWalking", true);
        }
        else
        {
            movement = Vector2.zero;
            anim.SetBool("isWalking", false);
        }
    }

    public void OnInteract(InputValue value)
    {
        if (value.isPressed)
        {
            OnInteractEvent?.Invoke(default); // Trigger the event
        }
    }
    #endregion


    private void FixedUpdate()
    {
        rb.linearVelocity = movement * movementSpeed;

        // Play a random footstep sound while moving
        if (movement != Vector2.zero && !playerSoundSource.isPlaying && Time.time >= nextFootstepTime)
        {
            // A clip starts only while moving, when nothing is playing and footstepDelay has
            // passed; footstepSounds must be non-empty for this lookup.
            playerSoundSource.clip = footstepSounds[Random.Range(0, footstepSounds.Count)];
            playerSoundSource.Play();
            nextFootstepTime = Time.time + footstepDelay;
        }
    }

    public void FreezePlayer()
    {
        Debug.Log("Freezing player");
        isFrozen = true;
        // Clearing movement stops FixedUpdate from pushing the body, and OnMove is ignored until
        // UnfreezePlayer, so a direction held through the freeze needs new input to resume.
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        anim.speed = 0;
        movement = Vector2.zero;
    }

    public void UnfreezePlayer()
    {
        Debug.Log("Unfreezing player");
        isFrozen = false;
        rb.constraints = RigidbodyConstraints2D.None;
        // This assignment replaces the previous one, leaving only rotation locked.
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        anim.speed = 1;
        anim.SetBool("isWalking", false);

    }

    public void ActivateTextBox()
    {
        Debug.Log("Text box activated");
    }

    public bool IsFrozen()
    {
        return isFrozen;
    }

    // Coroutine to properly reset Player Input, ensuring correct message types
    private IEnumerator ResetPlayerInput()
    {
        PlayerInput playerInput = GetComponent<PlayerInput>();

        // First, deactivate input properly
        playerInput.DeactivateInput();
        playerInput.enabled = false; // Fully disable before re-enabling

        // Each yield lets a frame pass between disabling, re-enabling and activating the input.
        yield return null; // Wait one frame to clear internal states

        // Now, re-enable the component
        playerInput.enabled = true; // Ensure the component is active

        yield return null; // Wait another frame before fully activating

        // Finally, activate input and ensure actions are properly enabled
        playerInput.ActivateInput();

        // Any action left disabled after activation is enabled one by one.
        foreach (var action in playerInput.actions)
        {
            if (!action.enabled)
            {
                action.Enable();
            }
        }
    }
    [SerializeField] private AudioSource playerSoundSource;
    [SerializeField] private List<AudioClip> footstepSounds = new List<AudioClip>();
    [SerializeField] private float footstepDelay = 0.5f;
    /// <summary>
    /// Time.time at which the next footstep may start.
    /// </summary>
    private float nextFootstepTime = 0;
}
