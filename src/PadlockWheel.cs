/*
 * Turns one padlock wheel between three positions, -1, 0 and 1, spaced 30 degrees apart about the
 * local X axis; Start applies the starting CurrentRotation.
 */
using UnityEngine;

public class PadlockWheel : MonoBehaviour
{
    public int WheelNumber;
    public int CurrentRotation;

    // Start is called before the first frame update
    void Start()
    {
        if (CurrentRotation == 1)
        {
            transform.Rotate(-30, 0, 0);
        }
        else if (CurrentRotation == -1)
        {
            transform.Rotate(30, 0, 0);
        }
    }

    /// <summary>
    /// Stepping up from 1 turns -30 and then +90, a net +60 that lands on the angle for -1.
    /// </summary>
    public void RotateUp()
    {
        transform.Rotate(-30, 0, 0);
        CurrentRotation += 1;
        if (CurrentRotation > 1)
        {
            CurrentRotation = -1;
            transform.Rotate(90, 0, 0);
        }
    }

    public void RotateDown()
    {
        
        transform.Rotate(30, 0, 0);
        CurrentRotation -= 1;
        if (CurrentRotation < -1)
        {
            CurrentRotation = 1;
            transform.Rotate(-90, 0, 0);
        }
    }
}
