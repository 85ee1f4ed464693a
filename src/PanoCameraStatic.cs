/*
 * A camera strategy that does nothing on each step, leaving the camera where it was.
 */
using UnityEngine;

public class PanoCameraStatic : PanoCameraControl
{
    public override void UpdateCam()
    {

    }
}
