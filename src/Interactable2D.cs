using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class Interactable2D : MonoBehaviour
{
    //Define unityevents
    public UnityEvent Interact;
    public UnityEvent Dialogue;

    [SerializeField] SpriteRenderer interactNotification; //notification that appears when player is in range

    [SerializeField] GameObject textBox; //textbox that appears when player interacts with object
    Textbox2D textbox2D;
    bool isPlayerInRange = false; //is player in range of object, used for interaction
    bool isInteracting = false; //is the player currently interacting with the object
    Player2D player2D; //player object

    [SerializeField] string knotString; //string for the dialogue knot

    InkManager inkManager;

    private void Start()
    {
        // textBox must carry Textbox2D; it is hidden here so it starts closed.
        textbox2D = textBox.GetComponent<Textbox2D>();

        if (interactNotification != null)
        {
            interactNotification.enabled = false;
        }
        
        textBox.SetActive(false);
        
        inkManager = FindFirstObjectByType<InkManager>();
        if (inkManager == null)
        {
            Debug.LogError("Ink Manager was not found!");
        }
        
        // The handler subscribes to this instance, found once, not to the Player2D that entered
        // the trigger.
        player2D = FindFirstObjectByType<Player2D>();

    }

    private void HandleInteract(InputAction.CallbackContext context)
    {
        // The first press chooses the knot, opens the box and shows the first line at once; later
        // presses only advance.
        if (isPlayerInRange && !isInteracting) //open textbox start dialogue
        {
            inkManager.story.ChoosePathString(knotString);
            isInteracting = true;
            Debug.Log("Interacted with " + gameObject.name);
            textBox.SetActive(true);
            textbox2D.FreezePlayer();
            Interact.Invoke(); //invoke interact event
            Dialogue.Invoke(); //invoke dialogue event
            OnClick(); //invoke click event
            return;
        }
        if (isPlayerInRange && isInteracting) //dialogue
        {
            Dialogue.Invoke(); //invoke dialogue event
            OnClick(); //invoke click event
            Debug.Log("Dialogue with " + gameObject.name);

        }
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Set before any freeze call, since Textbox2D forwards freezing to this player.
            textbox2D.SetPlayer(other.gameObject.GetComponent<Player2D>());
            isPlayerInRange = true;
            // If the notification is already showing on entry, the Dialogue event fires instead.
            if (!interactNotification.enabled)
            {
                interactNotification.enabled = true; //show notification
            } else {
                Dialogue.Invoke(); //invoke dialogue event
                Debug.Log("Dialogue with " + gameObject.name);
                
            }
            
            //Subscribe to the OnInteractEvent
            player2D.OnInteractEvent += HandleInteract;

        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInRange = false;
            if (interactNotification.enabled)
            {
                interactNotification.enabled = false; //hide notification
            }
            // Leaving range closes the box and unfreezes the player, even in the middle of a line.
            EndDialogue(); //end dialogue
            
            //Unsubscribe from the OnInteractEvent
            player2D.OnInteractEvent -= HandleInteract;
        }
    }

    public void OnClick()
    {
        if (inkManager == null)
        {
            return;
        }

        if (!inkManager.CanStoryContinue() && !inkManager.IsTypewriterRunning())
        {
            EndDialogue();
            Debug.Log("End of dialogue");
            return;
        }

        // Each click starts another typewriter coroutine on this object, with a 0.05 delay.
        StartCoroutine(inkManager.DisplayNextLineTypewriter(textbox2D.GetTextField(), 0.05f));
    }

    private void EndDialogue()
    {
        // The notification returns only if the box was open; the interaction flag and freeze reset
        // either way.
        if (textBox.activeSelf) {
            textBox.SetActive(false);
            interactNotification.enabled = true;
        }
        
        isInteracting = false;
        textbox2D.UnfreezePlayer();
    }
 
}
