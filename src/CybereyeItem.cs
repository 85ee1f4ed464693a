/*
 * An item that, once clicked while hovered, plays Ink dialogue in its textbox and reports back to
 * a CybereyeInvestigation. The first activation moves the shared story to the current knot,
 * disables the other items' colliders and shows the first line. Each later activation types the
 * next line or finishes the one being typed. When the story cannot continue and typing is done, it
 * hides the box, advances the knot index, disables its own collider, re-enables the others and
 * removes itself from the investigation.
 */
using UnityEngine;

public class CybereyeItem : MonoBehaviour, IPanoramaInteract
{
    [SerializeField] private CybereyeInvestigation investigation;
    /// <summary>
    /// Set and cleared by Unity's OnMouseOver and OnMouseExit for the real mouse over this object's
    /// collider.
    /// </summary>
    private bool isHovered = false; // Tracks if the cursor is hovering over the item
    private SpriteRenderer spriteRenderer; // Reference to the SpriteRenderer for visual changes

    [SerializeField] private GameObject textBox;
    private Textbox2D textbox2D;
    private bool isInteracting;
    public bool IsInteracting => isInteracting;
    /// <summary>
    /// Knot paths in play order. Must hold at least one entry, because ActivateInteraction indexes
    /// into it.
    /// </summary>
    [SerializeField] private System.Collections.Generic.List<string> knotStrings;
    [SerializeField] private string knotEnd;

    private InkManager inkManager;
    private int knotIndex = 0;
    private bool dialogueEnded = false;

    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The sprite stays hidden until the first click that passes the hover check.
        spriteRenderer.enabled = false;
        
        textbox2D = textBox.GetComponent<Textbox2D>();
        textBox.SetActive(false);

        inkManager = FindFirstObjectByType<InkManager>();
        if (inkManager == null)
        {
            Debug.LogError("Ink Manager was not found!");
        }
    }

    public void OnClick()
    {
        Debug.Log($"Item clicked: {gameObject.name}");
        if (isHovered) // Ensure the click is within the bounds
        {
            ActivateInteraction();
            isHovered = false;
            spriteRenderer.enabled = true;
        }
    }

    void OnMouseOver()
    {
        isHovered = true;
    }

    void OnMouseExit()
    {
        isHovered = false;
    }

    /// <summary>
    /// Once dialogueEnded is set, every new interaction replays the last knot in knotStrings.
    /// </summary>
    public void ActivateInteraction()
    {
        if (!isInteracting){
            if(dialogueEnded){
                inkManager.story.ChoosePathString(knotStrings[knotStrings.Count - 1]);
            } else {
                inkManager.story.ChoosePathString(knotStrings[knotIndex]);
            }
            isInteracting = true;
             investigation.SetOtherItemsCollidersEnabled(this, false);
            Debug.Log($"Interacted with {gameObject.name}");
            textBox.SetActive(true);

            ProgressDialogue();
        }
        else if (isInteracting){
            ProgressDialogue();
            Debug.Log($"Dialogue with {gameObject.name}");
        }

    }

    public void ProgressDialogue()
    {
        if (inkManager == null) return;
        // The dialogue ends only when the story is exhausted and the last line has finished
        // typing. While a line is still typing, the next call completes it instead of ending.
        if (!inkManager.CanStoryContinue() && !inkManager.IsTypewriterRunning())
        {
            EndDialogue();
            Debug.Log("End of dialogue");
            return;
        }
        // Types at 0.05 seconds per character. The coroutine runs on this item, not on InkManager.
        StartCoroutine(inkManager.DisplayNextLineTypewriter(textbox2D.GetTextField(), 0.05f));
        AudioSource.PlayClipAtPoint(investigation.hoverSound, transform.position);
    }

    private void EndDialogue()
    {
        if (textBox.activeSelf)
        {
            textBox.SetActive(false);
        }
        isInteracting = false;
        // With three knots, successive dialogues use indices 0, 1 and 2. After the third ends,
        // dialogueEnded is set and the index stays at 2.
        if (knotIndex < knotStrings.Count - 1){
            knotIndex++;
        }
        else {
            dialogueEnded = true;
        }
        // Disable collider to prevent further interactions
        gameObject.GetComponent<Collider2D>().enabled = false;
        investigation.SetOtherItemsCollidersEnabled(this, true);
       // RemoveItem runs last, so AllItemsFound listeners see the other colliders already
       // re-enabled.
       investigation.RemoveItem(this);
    }
}
