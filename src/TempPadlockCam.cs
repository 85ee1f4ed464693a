/*
 * Snaps this object's world position and rotation to match the given transform.
 */
using UnityEngine;

public class TempPadlockCam : MonoBehaviour
{
    public void ChangePosition(Transform t)
    {
        transform.position = t.position;
        transform.rotation = t.rotation;
    }
}
