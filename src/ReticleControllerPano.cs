/*
 * Each frame, casts a ray of up to 100 units from the virtual cursor and swaps the reticle sprite
 * to a highlighted version when the hit object carries an IPanoramaInteract. The reticle mode
 * picks which pair of sprites is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReticleControllerPano : MonoBehaviour
{
    [SerializeField]
    private GameObject reticle;

    [SerializeField]
    private Sprite defaultReticle;
    [SerializeField]
    private Sprite highlightDefaultReticle;

    [SerializeField]
    private Sprite cybereyeReticle;
    [SerializeField]
    private Sprite highlightCybereyeReticle;

    [SerializeField]
    private PanoVirtualCursor virtualCursor;

    private enum ReticleMode
    {
        DefaultView,
        CybereyeView
    }

    /// <summary>
    /// Starts at DefaultView, the enum's default value.
    /// </summary>
    private ReticleMode currentMode;

    void Start()
    {
        reticle.GetComponent<Image>().sprite = defaultReticle;
    }

    void Update()
    {
        // GetPos is in screen pixels, which is what ScreenPointToRay expects.
        Vector2 screenPos = virtualCursor.GetPos();
        
        // Camera.main is the first enabled camera tagged MainCamera.
        Ray ray = Camera.main.ScreenPointToRay(screenPos);

        switch (currentMode)
        {
            case ReticleMode.DefaultView:
                // Only the collider's own object is checked, not its parents.
                if (Physics.Raycast(ray, out RaycastHit hitDefaultView, 100) && hitDefaultView.collider.gameObject.GetComponent<IPanoramaInteract>() != null)
                {
                    reticle.GetComponent<Image>().sprite = highlightDefaultReticle;
                }
                else
                {
                    reticle.GetComponent<Image>().sprite = defaultReticle;
                }

                break;
            case ReticleMode.CybereyeView:
                // A miss and a hit on a non-interactive object both show cybereyeReticle.
                if (Physics.Raycast(ray, out RaycastHit hitCybereyeView, 100))
                {
                    if (hitCybereyeView.collider.gameObject.GetComponent<IPanoramaInteract>() != null)
                    {
                        reticle.GetComponent<Image>().sprite = highlightCybereyeReticle;
                    }
                    else
                    {
                        reticle.GetComponent<Image>().sprite = cybereyeReticle;
                    }
                }
                else
                {
                    reticle.GetComponent<Image>().sprite = cybereyeReticle;
                }
                break;
        }
    }
}
