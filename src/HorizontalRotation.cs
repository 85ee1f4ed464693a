using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Yaw on this object; it also forwards each look input to listeners so pitch stays in step with
/// the same input.
/// </summary>
public class HorizontalRotation : MonoBehaviour
{
    [SerializeField]
    private float mouseSensitivity = 0.3f;
    [SerializeField]
    private float controllerSensitivity = 250f;
    private float yRotation = 0f;
    private float mouseX = 0f;
    private bool frozen = false;

    public Action<Vector2> OnLook2DInput;

    private bool usingController = false;
    private PlayerInput playerInput;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a PlayerInput in the scene before OnLook3D runs.
        playerInput = FindFirstObjectByType<PlayerInput>();
    }

    // Update is called once per frame
    void Update()
    {
        if (frozen)
        {
            return;
        }
        else
        {
            // Delta time has to be used as when using controller input we aren't dealing with mouse position
            // Dummy check for Gamepad may be false positive but the user should have some gamepad (I hope)
            float sensitivity = usingController ? controllerSensitivity * Time.deltaTime : mouseSensitivity;

            float moveX = mouseX * sensitivity;
            yRotation += moveX;
            // yRotation is not wrapped, so it keeps growing as the player keeps turning one way.
            transform.localRotation = Quaternion.Euler(0, yRotation, 0);
        }
    }

    public void OnLook3D(InputValue value)
    {
        Vector2 look = value.Get<Vector2>();

        // The scheme is read on every input, so switching between mouse and gamepad takes effect
        // straight away.
        usingController = playerInput.currentControlScheme == "Gamepad";
        if (usingController)
        {
            // Normalize on controllers so aiming diagonally isn't faster, does nothing to mouse
            look = Vector2.ClampMagnitude(look, 1f);
        }
        mouseX = look.x;

        // IMPORTANT: If this is an issue, consider making vertical independent from horizontal (SRP)
        // 2D pano perhaps should use this as is for simplicity but 3D seems weird and unresponsive

        OnLook2DInput?.Invoke(look);
    }

    public void FreezePlayer()
    {
        frozen = true;
    }

    public void UnfreezePlayer()
    {
        frozen = false;
    }
}
