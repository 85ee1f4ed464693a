/*
 * Base type for the camera strategies; PanoController calls UpdateCam on the active one each
 * physics step.
 */
using UnityEngine;

public abstract class PanoCameraControl
{
    public abstract void UpdateCam();
}
