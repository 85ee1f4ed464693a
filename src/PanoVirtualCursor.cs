/*
 * Positions a UI cursor in screen pixels. Moving the real mouse snaps the cursor to the mouse, and
 * UpdatePos nudges it by stick offsets; both are clamped to the screen. GetPos gives the point
 * that PanoController warps the mouse to and that the reticle raycasts from.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class PanoVirtualCursor : MonoBehaviour
{
    GameObject cursorObj;
    RectTransform myTransform;

    Vector2 moveInput;
    public event Action<InputAction.CallbackContext> OnMoveEvent;

    // Start is called before the first frame update
    void Start()
    {
        cursorObj = gameObject;
        myTransform = cursorObj.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.mousePositionDelta != Vector3.zero)
        {
            Vector3 newPos;
            newPos.x = Mathf.Clamp(Input.mousePosition.x, 0, Screen.width);
            newPos.y = Mathf.Clamp(Input.mousePosition.y, 0, Screen.height);
            newPos.z = 0;
            myTransform.position = newPos;
        }
    }

    public void UpdatePos(Vector2 offset)
    {
        Vector3 newPos = myTransform.position;
        // With a 1920-pixel-wide screen, x 1915 plus an offset of 10 clamps to 1920.
        newPos.x = Mathf.Clamp(newPos.x + offset.x, 0, Screen.width);
        newPos.y = Mathf.Clamp(newPos.y + offset.y, 0, Screen.height);
        myTransform.position = newPos;
    }

    public Vector2 GetPos()
    {
        return myTransform.position;
    }
}
