/*
 * Counts distinct GameObjects reported through InteractionComplete and fires
 * OnInteractionsComplete once RequiredInteractions of them have been reported. A repeated object
 * is not counted again, but every call made at or past the target fires the event again. With a
 * target of 0, the first call fires it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class InteractionCounter : MonoBehaviour
{
    public int RequiredInteractions = 0;

    public UnityEvent OnInteractionsComplete;

    private List<GameObject> addedObjects;

    public void InteractionComplete (GameObject go)
    {
        if (addedObjects is null)
        {
            addedObjects = new List<GameObject>();
        }

        if (addedObjects.Count < RequiredInteractions && !addedObjects.Contains(go))
        {
            addedObjects.Add(go);
        }

        if (addedObjects.Count >= RequiredInteractions)
        {
            OnInteractionsComplete.Invoke();
        }
    }   
}
