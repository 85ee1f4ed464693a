/*
 * Turns the camera using yaw and pitch angles that build up from input, clamped to the given left,
 * right, up and down limits.
 */
using UnityEngine;

public class PanoCameraNormal : PanoCameraControl
{
    private float limitLeft, limitRight, limitUp, limitDown, cameraSpeed;
    private GameObject cameraObj;

    private float hPos, vPos;

    public PanoCameraNormal(float left, float right, float up, float down, float speed, GameObject cam)
    {
        limitLeft = left;
        limitRight = right;
        limitUp = up;
        limitDown = down;
        cameraSpeed = speed;
        cameraObj = cam;
    }

    public override void UpdateCam()
    {
        cameraObj.transform.localRotation = Quaternion.Euler(vPos, hPos, 0);
    }

    public void UpdatePos(Vector2 input)
    {
        // Vertical input is negated, so pushing up lowers vPos and tilts the camera up. With
        // cameraSpeed 2, holding right adds 2 degrees of yaw per call until limitRight is reached.
        float hInput = input.x, vInput = -1 * input.y;
        if (hInput != 0 || vInput != 0)
        {
            hInput *= cameraSpeed;
            vInput *= cameraSpeed;

            hPos += hInput;
            vPos += vInput;

            hPos = Mathf.Clamp(hPos, limitLeft, limitRight);
            vPos = Mathf.Clamp(vPos, limitUp, limitDown);
        }
    }
}
