/*
 * Moves a camera from a start pose to a target pose over DURATION seconds. It then tells
 * PanoController to lock or unlock the camera, which swaps this strategy out.
 */
using UnityEngine;

public class PanoCameraLerp : PanoCameraControl
{
    private static float DURATION = 0.5f;
    private float t;
    private bool lockAfterwards;
    private Vector3 target;
    private Quaternion targetRot;
    private Vector3 start;
    private Quaternion startRot;
    private GameObject cameraObj;
    private PanoController controller;

    public PanoCameraLerp(GameObject cam, PanoController control)
    {
        cameraObj = cam;
        controller = control;
    }

    /// <summary>
    /// Resets t, so each call starts a fresh transition from startPos and startRotation.
    /// </summary>
    public void SetTarget(Vector3 pos, Quaternion rot, Vector3 startPos, Quaternion startRotation, bool lockAtEnd)
    {
        t = 0;
        target = pos;
        targetRot = rot;
        start = startPos;
        startRot = startRotation;
        lockAfterwards = lockAtEnd;
    }

    public override void UpdateCam()
    {
        // Lerp clamps t / DURATION to 1, so the pose settles on the target. With a 0.02 s step, t
        // passes 0.5 after about 26 calls.
        t += Time.deltaTime;
        cameraObj.transform.position = Vector3.Lerp(start, target, t / DURATION);
        cameraObj.transform.rotation = Quaternion.Lerp(startRot, targetRot, t / DURATION);
        if (t > DURATION)
        {
            Debug.Log("ending movement");
            EndMovement();
        }
    }

    private void EndMovement()
    {
        if (lockAfterwards)
        {
            controller.LockCamera();
        }
        else
        {
            controller.UnlockCamera();
        }
    }
}
