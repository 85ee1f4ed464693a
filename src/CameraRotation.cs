using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Vertical look (pitch) on this object; yaw comes from HorizontalRotation through its
/// OnLook2DInput event.
/// </summary>
public class CameraRotation : MonoBehaviour
{
    [SerializeField]
    private float mouseSensitivity = 0.25f;
    [SerializeField]
    private float controllerSensitivity = 200f;
    private float xRotation = 0f;
    private float mouseY = 0f;
    private bool frozen = false;
    private HorizontalRotation horizontalRotation;

    private bool usingController = false;

    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        horizontalRotation = FindFirstObjectByType<HorizontalRotation>();
        // Needs a HorizontalRotation in the scene; without one, Start throws here.
        horizontalRotation.OnLook2DInput += HandleLook2D;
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

            float moveY = mouseY * sensitivity;
            xRotation -= moveY;
            // The clamp keeps the view from flipping past straight up or down.
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);
            transform.localRotation = Quaternion.Euler(xRotation, 0, 0);
        }
    }

    public void HandleLook2D(Vector2 look)
    {
        // Dummy check for Gamepad may be false positive but the user should have some gamepad (I hope)
        usingController = (Gamepad.current != null && Gamepad.current.wasUpdatedThisFrame);
        mouseY = look.y;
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
