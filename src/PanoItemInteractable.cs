/*
 * A pickup that, on interaction, logs its name, frees the controller for new raycasts and destroys
 * its object.
 */
using UnityEngine;

public class PanoItemInteractable : MonoBehaviour, IPanoramaInteract
{
    void Start()
    {
        
    }
    public void ActivateInteraction()
    {
        Debug.Log("PICKUP ITEM: " + name);
        FindFirstObjectByType<PanoController>().ResetActiveInteraction();
        Destroy(gameObject);
    }
}
