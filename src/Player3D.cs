/*
 * Groups this object's HorizontalRotation and Movement3D with the camera's CameraRotation, so
 * FreezePlayer and UnfreezePlayer reach all three at once. At Start it restarts this object's
 * PlayerInput over two frames, then enables any action still left off. Needs PlayerInput,
 * HorizontalRotation and Movement3D on this object, and CameraRotation on the assigned camera.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections;

public class Player3D : MonoBehaviour
{
    private HorizontalRotation horizontalRotation;
    [SerializeField] private Camera camera;
    private CameraRotation cameraRotation;
    private Movement3D movement3D;
    void Start()
    {
        horizontalRotation = GetComponent<HorizontalRotation>();
        cameraRotation = camera.GetComponent<CameraRotation>();
        movement3D = GetComponent<Movement3D>();
        StartCoroutine(ResetPlayerInput());
    }
    public void FreezePlayer(){
        horizontalRotation.FreezePlayer();
        cameraRotation.FreezePlayer();
        movement3D.FreezePlayer();
    }
    public void UnfreezePlayer(){
        horizontalRotation.UnfreezePlayer();
        cameraRotation.UnfreezePlayer();
        movement3D.UnfreezePlayer();
    }

    private IEnumerator ResetPlayerInput()
    {
        var playerInput = GetComponent<PlayerInput>();

        // Input is switched off and the component disabled, then each is turned back on a frame
        // apart.
        playerInput.DeactivateInput();
        playerInput.enabled = false;
        yield return null; // wait one frame
        playerInput.enabled = true;
        yield return null; // wait another frame
        playerInput.ActivateInput();

        // Explicitly enable all actions to be safe
        foreach (var action in playerInput.actions)
        {
            // ActivateInput enables only the current action map. This loop also enables actions in
            // every other map of the asset.
            if (!action.enabled)
                action.Enable();
        }
    }
}
