/*
 * Runs a wheel-combination lock driven by the horizontal and vertical input axes. Horizontal input
 * moves the highlight between wheels, wrapping around at both ends. Vertical input turns the
 * selected wheel together with its immediate neighbours, and once every wheel reads 0 the Unlock
 * event fires. Each accepted input starts a coroutine that blocks further input for inputDelay
 * seconds, which keeps a held stick from repeating every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Padlock : MonoBehaviour
{
    public UnityEvent Unlock;
    public Material Highlighted;
    public Material DefaultMaterial;
    /// <summary>
    /// Lookups use each wheel's WheelNumber as its list index, so a wheel's WheelNumber must equal
    /// its position in this list.
    /// </summary>
    [SerializeField] private List<PadlockWheel> padlockWheels;
    private PadlockWheel currentWheel;
    private bool canInput = true;
    private float inputDelay = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        // Starts on the second wheel, so the list needs at least two entries.
        currentWheel = padlockWheels[1];
        currentWheel.GetComponent<Renderer>().material = Highlighted;
    }

    // Update is called once per frame
    void Update()
    {
        if (canInput)
        {
            // Both axes are handled in the same frame, so a diagonal input both moves the
            // highlight and turns a wheel.
            if (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0)
            {
                ChangeSelected(Input.GetAxisRaw("Horizontal"));
                ChangeRotation(Input.GetAxisRaw("Vertical"));
            }
        }
    }

    /// <summary>
    /// Readings within 0.1 of zero are ignored. With three wheels, pressing right on wheel 2 wraps
    /// to wheel 0, and pressing left on wheel 0 wraps to wheel 2.
    /// </summary>
    void ChangeSelected(float horizontal)
    {
        if (horizontal > 0.1f)
        {
            if (currentWheel.WheelNumber == padlockWheels.Count - 1)
            {
                currentWheel.GetComponent<Renderer>().material = DefaultMaterial;
                currentWheel = padlockWheels[0];
                currentWheel.GetComponent<Renderer>().material = Highlighted;
            }
            else
            {
                currentWheel.GetComponent<Renderer>().material = DefaultMaterial;
                currentWheel = padlockWheels[currentWheel.WheelNumber + 1];
                currentWheel.GetComponent<Renderer>().material = Highlighted;
            }
            StartCoroutine(HandleInput());
        }
        else if (horizontal < -0.1f)
        {
            if (currentWheel.WheelNumber == 0)
            {
                currentWheel.GetComponent<Renderer>().material = DefaultMaterial;
                currentWheel = padlockWheels[padlockWheels.Count - 1];
                currentWheel.GetComponent<Renderer>().material = Highlighted;
            }
            else
            {
                currentWheel.GetComponent<Renderer>().material = DefaultMaterial;
                currentWheel = padlockWheels[currentWheel.WheelNumber - 1];
                currentWheel.GetComponent<Renderer>().material = Highlighted;
            }
            StartCoroutine(HandleInput());
        }
    }

    void ChangeRotation(float vertical)
    {
        if (vertical > 0.1f)
        {
            RotateUpTogether();
            if (IsUnlocked())
            {
                Unlock.Invoke();
            }
            StartCoroutine(HandleInput());
        }
        else if (vertical < -0.1f)
        {
            RotateDownTogether();
            if (IsUnlocked())
            {
                // Input ends here, so a stick still held cannot turn the opened lock again.
                canInput = false;
                StopCoroutine(HandleInput());
                Unlock.Invoke();
            }
            else
            {
                StartCoroutine(HandleInput());
            }
        }
    }

    /// <summary>
    /// With four wheels, selecting wheel 2 turns wheels 1, 2 and 3. Selecting wheel 0 turns wheels
    /// 0 and 1, and selecting wheel 3 turns wheels 3 and 2, since ^2 is the second-to-last entry.
    /// </summary>
    void RotateUpTogether()
    {
        currentWheel.RotateUp();

        if (currentWheel.WheelNumber == 0)
        {
            padlockWheels[1].RotateUp();
        }
        else if (currentWheel.WheelNumber == padlockWheels.Count - 1)
        {
            padlockWheels[^2].RotateUp();
        }
        else
        {
            padlockWheels[currentWheel.WheelNumber - 1].RotateUp();
            padlockWheels[currentWheel.WheelNumber + 1].RotateUp();
        }
    }

    void RotateDownTogether()
    {
        currentWheel.RotateDown();

        if (currentWheel.WheelNumber == 0)
        {
            padlockWheels[1].RotateDown();
        }
        else if (currentWheel.WheelNumber == padlockWheels.Count - 1)
        {
            padlockWheels[^2].RotateDown();
        }
        else
        {
            padlockWheels[currentWheel.WheelNumber - 1].RotateDown();
            padlockWheels[currentWheel.WheelNumber + 1].RotateDown();
        }
    }
 
    /// <summary>
    /// Returns true only when every wheel reads 0; an empty list also counts as unlocked.
    /// </summary>
    bool IsUnlocked()
    {
        foreach (PadlockWheel wheel in padlockWheels)
        {
            if (wheel.CurrentRotation != 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// canInput stays false for inputDelay seconds, 0.5 by default, after which Update reads the
    /// axes again.
    /// </summary>
    private IEnumerator HandleInput()
    {
        canInput = false;
        yield return new WaitForSeconds(inputDelay);
        canInput = true;
    }
}
