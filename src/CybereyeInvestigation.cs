/*
 * Each frame, finds the tracked item under or near the cursor, plays a looping hover sound that
 * gets louder and higher as the cursor nears it, and passes clicks to the item hit by a 2D ray.
 * The cursor position comes from a PanoVirtualCursor if one exists, otherwise from the mouse. A
 * click is a mouse or gamepad south press this frame, or a PanoController interact event stored in
 * a flag until read. Items call back to switch the other items' colliders off and on around their
 * dialogue and to remove themselves. When the removal empties the list, AllItemsFound fires. Needs
 * an AudioSource on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class CybereyeInvestigation : MonoBehaviour
{
    public AudioClip hoverSound;
    public UnityEvent AllItemsFound;
    /// <summary>
    /// Measured in screen pixels, since both positions compared in DetectHoverAndClick are screen
    /// points.
    /// </summary>
    public float threshold = 200f; // Distance threshold for hover detection
    private AudioSource audioSource;

    /// <summary>
    /// List order matters: only the first hovered item in this order sets the sound each frame.
    /// </summary>
    [SerializeField] private List<CybereyeItem> items;

    private PanoVirtualCursor panoCursor;
    private PanoController panoController;
    /// <summary>
    /// Set by the PanoController interact event and cleared only when IsCursorClick reads it. That
    /// happens only while some item is hovered, so a press made with nothing hovered stays pending
    /// until the next hover.
    /// </summary>
    private bool cursorClicked = false;

    void Start()
    {
        // The clip is assigned and looped once here, so later code only needs to Play, Stop and
        // retune it.
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = hoverSound;
        audioSource.loop = true;
        panoCursor = FindFirstObjectByType<PanoVirtualCursor>();
        panoController = FindFirstObjectByType<PanoController>();
        if (panoController != null)
        {
            // Unsubscribed in OnDestroy, so the controller stops calling into this object once it
            // is destroyed.
            panoController.OnInteractEvent += OnPanoControllerInteract;
        }
    }

    void OnDestroy()
    {
        if (panoController != null)
        {
            panoController.OnInteractEvent -= OnPanoControllerInteract;
        }
    }

    private void OnPanoControllerInteract(InputAction.CallbackContext ctx)
    {
        cursorClicked = true;
    }

    void Update()
    {
        DetectHoverAndClick();
    }

    private void DetectHoverAndClick()
    {
        bool anyHovered = false;
        Vector2 cursorPosition = panoCursor != null ? panoCursor.GetPos() : (Vector2)Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(cursorPosition);
        // The first 2D collider along the 3D ray counts as hovered even when its item is beyond
        // the threshold.
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
        Debug.DrawRay(ray.origin, ray.direction * 100f, Color.red);
        CybereyeItem rayHitItem = null;
        if (hit.collider != null)
        {
            rayHitItem = hit.collider.GetComponent<CybereyeItem>();
        }


        foreach (var item in items)
        {
            Vector3 itemPosition = Camera.main.WorldToScreenPoint(item.transform.position);
            // The Vector2 conversion drops the screen point's depth, so it is checked on its own: an
            // item behind the camera (negative depth) is not counted by distance.
            float distance = Vector2.Distance(cursorPosition, itemPosition);

            if ((distance <= threshold && itemPosition.z > 0f) || item == rayHitItem)
            {
                anyHovered = true;
                // Volume and pitch scale with proximity (closer = louder/higher pitch)
                float proximity = Mathf.Clamp01(1f - distance / threshold);
                audioSource.volume = proximity;
                // With threshold 200 and distance 50, proximity is 0.75, giving volume 0.75 and
                // pitch 1.375. A ray-hit item past the threshold clamps to proximity 0, so it
                // plays silently at pitch 1.
                audioSource.pitch = 1f + proximity * 0.5f;
                
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }

                // IsCursorClick runs first and clears the pending flag even when the ray misses
                // every item. Only the item under the ray is clicked, wherever it is in the list.
                if (IsCursorClick() && rayHitItem != null)
                {
                    rayHitItem.OnClick();
                }
                break; // Only process the first hovered item
            }
        }

        // The sound is stopped only when nothing is hovered. Otherwise it keeps looping and is
        // only retuned.
        if (!anyHovered && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    private bool IsCursorClick()
    {
        // Mouse and gamepad presses are read from this frame's input and leave the stored flag
        // untouched. The flag is consumed only when neither is pressed.
        if (Input.GetMouseButtonDown(0) ||
            (Gamepad.current != null && Gamepad.current.buttonSouth.wasPressedThisFrame))
        {
            return true;
        }
        if (cursorClicked){
            cursorClicked = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// CybereyeItem calls this to turn off every other item's collider while its dialogue runs, and
    /// to turn them back on when it ends. Null entries and items without a Collider2D are skipped.
    /// </summary>
    public void SetOtherItemsCollidersEnabled(CybereyeItem except, bool enabled)
    {
        foreach (var item in items)
        {
            if (item != except && item != null)
            {
                var collider = item.GetComponent<Collider2D>();
                if (collider != null)
                {
                    collider.enabled = enabled;
                }
            }
        }
    }
    
    /// <summary>
    /// Unlike SetOtherItemsCollidersEnabled, this covers every listed item with no exception.
    /// </summary>
    public void EnableAllItemColliders()
    {
        foreach (var item in items)
        {
            if (item != null)
            {
                var collider = item.GetComponent<Collider2D>();
                if (collider != null)
                {
                    collider.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Items not in the list are ignored, so AllItemsFound fires only on the call that empties the
    /// list. It never fires if the list starts empty.
    /// </summary>
    public void RemoveItem(CybereyeItem item)
    {
        if (items.Contains(item))
        {
            items.Remove(item);
            Debug.Log($"Item removed: {item.name}");

            if (items.Count == 0)
            {
                OnAllItemsFound();
            }
        }
    }
    
    private void OnAllItemsFound()
    {
        Debug.Log("All items found!");
        AllItemsFound.Invoke();
    }
}
