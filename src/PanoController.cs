/*
 * Drives a panorama view: input callbacks store the latest look, cursor and interact values, and
 * FixedUpdate applies them. Camera motion goes through one of three strategies chosen by
 * camStateEnum: free look, held still, or a timed move. DirectLookat and ReturnCamera start that
 * move, and it ends by calling LockCamera or UnlockCamera. An interact press raycasts from the
 * cursor and remembers the first IPanoramaInteract it hits, sending later presses straight to it
 * until ResetActiveInteraction clears it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class PanoController : MonoBehaviour
{
    [SerializeField] private float limitLeft = default;
    [SerializeField] private float limitRight = default;
    [SerializeField] private float limitUp = default;
    [SerializeField] private float limitDown = default;
    [SerializeField] private float cameraSpeed;
    [SerializeField] private float cursorSpeed = 10f;
    private float vPos, hPos;
    public AudioClip clickSound;
    public AudioSource audioSource;

    /// <summary>
    /// activeControl always points at one of these three, and camStateEnum is kept in step with it.
    /// </summary>
    private PanoCameraNormal normalControl;
    private PanoCameraStatic staticControl;
    private PanoCameraLerp movementControl;
    private PanoCameraControl activeControl;

    [SerializeField] private PanoVirtualCursor vCursor = default;

    private enum camState
    {
        camNormal,
        camStatic,
        camMove
    }

    /// <summary>
    /// The pose that ReturnCamera moves back to, captured at Start and again on each DirectLookat.
    /// </summary>
    Quaternion savedRot;
    Vector3 savedPos;

    camState camStateEnum;

    IPanoramaInteract activeInteraction;

    #region Input Handling
    public event Action<InputAction.CallbackContext> OnLookPanoEvent;
    public event Action<Vector2> OnMoveEvent;
    public event Action<InputAction.CallbackContext> OnInteractEvent;

    private Vector2 lookInput;
    private Vector2 moveInput;
    /// <summary>
    /// Set by OnInteract and cleared in FixedUpdate, so each press is handled once.
    /// </summary>
    private bool toInteract;

    private void Start()
    {
        // The limits and speed are copied here, so changing the serialized values after Start has
        // no effect.
        normalControl = new PanoCameraNormal(limitLeft, limitRight, limitUp, limitDown, cameraSpeed, gameObject);
        movementControl = new PanoCameraLerp(gameObject, this);
        staticControl = new PanoCameraStatic();
        activeControl = normalControl;
        camStateEnum = camState.camNormal;

        savedPos = transform.position;
        savedRot = transform.rotation;

        if (GetComponent<PlayerInput>() != null)
        {
            StartCoroutine(ResetPlayerInput());
        }
        // Searches this object and its children, replacing any AudioSource assigned in the
        // inspector.
        audioSource = gameObject.GetComponentInChildren<AudioSource>();
        audioSource.clip = clickSound;
    }

    private void FixedUpdate()
    {
        // UpdateCam runs before UpdatePos, so a look input shows up on the following physics step.
        activeControl.UpdateCam();
        if (lookInput != Vector2.zero && camStateEnum == camState.camNormal)
        {
            normalControl.UpdatePos(lookInput);
            OnLookPanoEvent?.Invoke(default);
        }
        if (moveInput != Vector2.zero)
        {
            vCursor.UpdatePos(moveInput);
            OnMoveEvent?.Invoke(default);
        }
        if (toInteract)
        {
            toInteract = false;
            if (activeInteraction != null)
            {
                //Skip Ray to check what is being interacted with
                activeInteraction.ActivateInteraction();
            }
            else
            {
                //Skips Ray when camera is moving
                if (!EventSystem.current.IsPointerOverGameObject() && camStateEnum != camState.camMove)
                {
                    // OnInteract moved the mouse to the virtual cursor before setting toInteract,
                    // so this ray aims at the cursor; hits beyond 100 units are ignored.
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out RaycastHit hit, 100))
                    {
                        //Activate interaction and set activeInteraction if there is one
                        IPanoramaInteract interaction = hit.collider.GetComponent<IPanoramaInteract>();
                        if (interaction != null)
                        {
                            activeInteraction = interaction;
                            interaction.ActivateInteraction();
                        }
                    }
                }
            }
        }
    }

    public void OnInteract(InputValue value)
    {
        if (value.isPressed)
        {
            toInteract = true;
            //InputSystem cursorPos correction
            Mouse.current.WarpCursorPosition(vCursor.GetPos());
            OnInteractEvent?.Invoke(default);
        }
    }

    public void OnLookPano(InputValue value)
    {
        lookInput = value.Get<Vector2>().normalized;
    }

    public void OnMove(InputValue value)
    {
        // Sets the cursor speed in pixels per physics step: with cursorSpeed 10, a diagonal stick
        // gives about (7.07, 7.07).
        moveInput = value.Get<Vector2>().normalized * cursorSpeed;
        // Listeners get the scaled vector here, and Vector2.zero from FixedUpdate on each step the
        // cursor moves.
        OnMoveEvent?.Invoke(moveInput);
    }
    #endregion

    //Used to prevent camera from moving after an end of a dialogue node
    public void ResetActiveInteraction()
    {
        activeInteraction = null;
    }

    public void LockCamera()
    {
        activeControl = staticControl;
        camStateEnum = camState.camStatic;
    }

    public void UnlockCamera()
    {
        activeControl = normalControl;
        camStateEnum = camState.camNormal;
    }

    /// <summary>
    /// zoom sets how far toward pos the camera travels: 0 stays put, 0.5 goes halfway and 1 reaches
    /// pos. The true flag makes the camera static once the move ends.
    /// </summary>
    public void DirectLookat(Vector3 pos, float zoom)
    {
        savedRot = gameObject.transform.rotation;
        savedPos = gameObject.transform.position;

        movementControl.SetTarget(Vector3.Lerp(savedPos, pos, zoom), Quaternion.LookRotation(pos - transform.position, Vector3.up), savedPos, savedRot, true);
        activeControl = movementControl;
        camStateEnum = camState.camMove;
    }

    public void ReturnCamera()
    {
        // Starts from the current pose and ends unlocked, which returns look control to
        // normalControl.
        movementControl.SetTarget(savedPos, savedRot, gameObject.transform.position, gameObject.transform.rotation, false);
        activeControl = movementControl;
        camStateEnum = camState.camMove;
    }

    #region Utilities
    /// <summary>
    /// Deactivates and disables PlayerInput for one frame, re-enables it a frame later, then
    /// enables any of its actions that are still disabled.
    /// </summary>
    IEnumerator ResetPlayerInput()
    {
        PlayerInput playerInput = GetComponent<PlayerInput>();

        playerInput.DeactivateInput();

        playerInput.enabled = false;
        yield return null;
        playerInput.enabled = true;
        yield return null;

        playerInput.ActivateInput();

        foreach (var action in playerInput.actions)
        {
            if (!action.enabled)
            {
                action.Enable();
            }
        }
    }
    #endregion
}
