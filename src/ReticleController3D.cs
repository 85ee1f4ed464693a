using UnityEngine;

/// <summary>
/// Swaps the reticle sprite when the camera's centre ray hits an interactable within 100 units;
/// each mode has its own normal and highlight sprite.
/// </summary>
public class ReticleController3D : MonoBehaviour
{
    enum ReticleMode
    {
        DefaultView,
        CybereyeView
    };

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
    private ReticleMode currentMode = ReticleMode.DefaultView;

    // Start is called before the first frame update
    void Start()
    {
        reticle.GetComponent<UnityEngine.UI.Image>().sprite = defaultReticle;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing in the class changes currentMode, so only the DefaultView branch runs.
        if (currentMode == ReticleMode.DefaultView)
        {
            // Send out raycast to detect if an interactable asset
            // If so, use highlight reticle instead

            Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);

            // The ray is cast every frame, and the highlight goes away as soon as no interactable
            // is hit.
            if (Physics.Raycast(ray, out RaycastHit hit, 100.0f))
            {
                IPanoramaInteract interactable = hit.collider.gameObject.GetComponent<IPanoramaInteract>();

                // Detected a raycast where the hit collider is an interactable
                if (interactable != null)
                {
                    reticle.GetComponent<UnityEngine.UI.Image>().sprite = highlightDefaultReticle;
                    return;
                }
            }

            reticle.GetComponent<UnityEngine.UI.Image>().sprite = defaultReticle;
        }
        else if (currentMode == ReticleMode.CybereyeView)
        {
            // Send out raycast to detect if an interactable asset
            // If so, use highlight reticle instead

            Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);

            if (Physics.Raycast(ray, out RaycastHit hit, 100.0f))
            {
                IPanoramaInteract interactable = hit.collider.gameObject.GetComponent<IPanoramaInteract>();

                // Detected a raycast where the hit collider is an interactable
                if (interactable != null)
                {
                    reticle.GetComponent<UnityEngine.UI.Image>().sprite = highlightCybereyeReticle;
                    return;
                }
            }

            reticle.GetComponent<UnityEngine.UI.Image>().sprite = cybereyeReticle;
        }
    }
}
