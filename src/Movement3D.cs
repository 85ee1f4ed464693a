/*
 * Moves the player's rigidbody each physics step using the legacy Horizontal and Vertical axes,
 * relative to the object's facing. It keeps the current vertical velocity so gravity still acts,
 * and freezing stops only horizontal motion.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Movement3D : MonoBehaviour
{
    [SerializeField]
    private Rigidbody rb;
    [SerializeField]
    private float speed;
    private bool frozen = false;


    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (frozen)
        {
            Vector3 move = Vector3.zero;
            move.y = rb.linearVelocity.y;
            rb.linearVelocity = move;
            return;
        }

        if (Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0)
        {
            // Normalizing keeps diagonal input from being faster: axes 1 and 1 give length 1, not
            // about 1.41, before scaling by speed and the step time.
            Vector3 move = (transform.right * Input.GetAxisRaw("Horizontal") + transform.forward * Input.GetAxisRaw("Vertical")).normalized * speed * Time.deltaTime;
            move.y += rb.linearVelocity.y;
            rb.linearVelocity = move;
        }
        else
        {
            Vector3 move = Vector3.zero;
            move.y = rb.linearVelocity.y; // Maintain gravity velocity
            rb.linearVelocity = move;
        }
    }

    public void FreezePlayer()
    {
        frozen = true;
    }

    public void UnfreezePlayer()
    {
        frozen = false;
    }
}
