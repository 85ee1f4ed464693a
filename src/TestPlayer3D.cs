using UnityEngine;

/// <summary>
/// Free-look for testing that sets pitch and yaw on a single transform; playerBody is never used.
/// </summary>
public class TestPlayer3D : MonoBehaviour
{
    [SerializeField]
    private float mouseSensitivity = 100f;
    private float xRotation = 0f;
    private float yRotation = 0f;

    public Transform playerBody;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        xRotation -= mouseY;
        // The clamp keeps the view from flipping past straight up or down.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        yRotation += mouseX;

        transform.localRotation = Quaternion.Euler(xRotation, yRotation, 0f);
    }
}
