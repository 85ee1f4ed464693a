/*
 * Starts its dialogue when an object tagged Player enters the trigger, shows the first line at
 * once, and disables itself once the player leaves.
 */
using UnityEngine;
using UnityEngine.Events;

public class Narrative3D : DialogueBase3D
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            ActivateTextbox();
            OnClick();
            Debug.Log("Player entered trigger");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            this.gameObject.SetActive(false);
            Debug.Log("Player exited trigger");
        }
    }
}
