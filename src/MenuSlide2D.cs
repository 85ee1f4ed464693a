/*
 * Drives a menu that slides in from the left over a darkening background, with tabbed panels and a
 * scrollable transcript. OnMenu toggles it while no dialogue textbox is showing and freezes
 * whichever player is present, and Activate and Deactivate run the slide coroutines. One
 * activeTabIndex picks both the highlighted tab button and the visible panel. Tab switching and
 * transcript scrolling only act while menuBoxActive is set, and the transcript is reloaded from
 * DataPersistenceManager at startup and after each slide-in.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class MenuSlide2D : MonoBehaviour
{
    [SerializeField] private GameObject menuBox;
    [SerializeField] private Image fadeBG;
    /// <summary>
    /// Shown while the menu is closed and hidden while it is open.
    /// </summary>
    [SerializeField] List<GameObject> tabPreviewButtons;
    /// <summary>
    /// Only the button at activeTabIndex is shown while the menu is open; the list must not be
    /// empty, since the index wraps modulo its count.
    /// </summary>
    [SerializeField] List<GameObject> tabButtons;
    /// <summary>
    /// Indexed with the same activeTabIndex as tabButtons, so it needs at least as many entries,
    /// and each panel needs a Button among its children.
    /// </summary>
    [SerializeField] List<GameObject> tabPanels;
    [SerializeField] ScrollRect transcriptScrollRect;

    private RectTransform menuRectTransform;
    /// <summary>
    /// Set as soon as the slide-in starts and cleared only when the slide-out finishes, so input is
    /// accepted throughout both slides.
    /// </summary>
    private bool menuBoxActive = false;

    private int activeTabIndex = 0;

    Player2D player2D;
    Player3D player3D;

    public TMP_Text transcriptText;
    private TextboxSlide2D textboxSlide2D;
    private float tabInputDelay = 0.25f; // Delay time in seconds
    private float nextTabInputTime = 0f;
    private void Start()
    {
        player2D = FindFirstObjectByType<Player2D>();
        player3D = FindFirstObjectByType<Player3D>();
        menuRectTransform = menuBox.GetComponent<RectTransform>();
        textboxSlide2D = FindFirstObjectByType<TextboxSlide2D>();

        // Set all tab buttons inactive initially
        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].SetActive(false);
        }

        // Both updates do nothing while menuBoxActive is false, so at startup only the hidden tab
        // buttons above take effect; SlideIn repeats them once the menu is open.
        UpdateTabHighlight();
        UpdateTabPanels();
        UpdateTranscript();
    }

    #region Open/Close the Menu Box

    public void OnMenu(InputValue value)
    {
        Debug.Log("menu");
        if (textboxSlide2D != null && textboxSlide2D.IsTextBoxActive())
        {
            return;
        }
        if (!menuBox.activeSelf && value.isPressed)
        {
            // The 2D player takes priority; the 3D player is only frozen when no Player2D is in
            // the scene.
            if (player2D != null)
            {
                player2D.FreezePlayer();
            }
            else if (player3D != null)
            {
                player3D.FreezePlayer();
            }
            Activate();
        }
        else if (menuBox.activeSelf && value.isPressed)
        {
            // menuBox stays active until the slide-out finishes, so a press during the slide-out
            // calls Deactivate again, which restarts the slide from the current position.
            if (player2D != null)
            {
                player2D.UnfreezePlayer();
            }
            else if (player3D != null)
            {
                player3D.UnfreezePlayer();
            }
            Deactivate();
        }
    }
    #endregion

    #region Tab Controls
    public void OnLookPano(InputValue value)
    {
        if (!menuBoxActive)
        {
            return;
        }

        // Throttles a held stick to one tab step every tabInputDelay seconds.
        if (Time.time < nextTabInputTime)
        {
            return; // Skip input if the delay hasn't passed
        }

        Vector2 direction = value.Get<Vector2>();
        Debug.Log(direction);

        bool inputProcessed = false; // Track if an input was processed

        // Only a vertical component beyond 0.5 counts, so small drift and sideways input change
        // nothing.
        if (direction.y > 0.5f) // Scroll up, highlight previous tab
        {
            // Adding the count before the modulo keeps the index non-negative: with 3 tabs, moving
            // up from 0 gives (0 - 1 + 3) % 3 = 2, the last tab.
            activeTabIndex = (activeTabIndex - 1 + tabButtons.Count) % tabButtons.Count;
            inputProcessed = true;
        }
        else if (direction.y < -0.5f) // Scroll down, highlight next tab
        {
            // Wraps past the last tab back to the first: with 3 tabs, 2 becomes 0.
            activeTabIndex = (activeTabIndex + 1) % tabButtons.Count;
            inputProcessed = true;
        }

        if (inputProcessed)
        {
            nextTabInputTime = Time.time + tabInputDelay; // Set the delay for the next input
            UpdateTabHighlight();
            UpdateTabPanels();
        }
    }

    private void UpdateTabHighlight()
    {
        if (menuBoxActive)
        {
            for (int i = 0; i < tabButtons.Count; i++)
            {
                tabButtons[i].SetActive(i == activeTabIndex);
            }
        }
    }

    private void UpdateTabPanels()
    {
        if (menuBoxActive)
        {
            for (int i = 0; i < tabPanels.Count; i++)
            {
                tabPanels[i].SetActive(i == activeTabIndex);
            }
            GameObject activePanel = tabPanels[activeTabIndex];
            SelectFirstInteractable(activePanel);
            // Takes the first Button found under the panel, then every Button on that same
            // GameObject, and selects the first of those; firstSelectedGameObject is set as well,
            // and the button's OnSelect handler is called directly.
            Button[] buttons = activePanel.GetComponentInChildren<Button>().GetComponents<Button>();
            EventSystem.current.firstSelectedGameObject = buttons[0].gameObject;
            EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
            buttons[0].OnSelect(null);
        }
    }

    /// <summary>
    /// Clears the current selection, then selects the first Button under the panel if one exists;
    /// with none, nothing stays selected.
    /// </summary>
    private void SelectFirstInteractable(GameObject panel)
    {
        // Deselect any currently selected object
        EventSystem.current.SetSelectedGameObject(null);

        // Find the first interactable object within the panel
        Button button = panel.GetComponentInChildren<Button>();

        if (button != null)
        {
            EventSystem.current.SetSelectedGameObject(button.gameObject);
        }
    }
    #endregion

    #region Slide in/out Menu Box
    public void Activate()
    {
        menuBoxActive = true;
        menuBox.SetActive(true);
        fadeBG.enabled = true;
        for (int i = 0; i < tabPreviewButtons.Count; i++)
        {
            tabPreviewButtons[i].SetActive(false);
        }
        StartCoroutine(SlideIn());
    }

    public void Deactivate()
    {
        // A slide-in still running would go on alongside the slide-out, so it is stopped.
        StopAllCoroutines();
        StartCoroutine(SlideOut());
    }

    private IEnumerator SlideIn()
    {
        // Slides from x = -650 to 0 over 0.25 seconds while the background alpha goes from 0 to
        // 0.5; at 0.125 seconds the menu is at x = -325 with alpha 0.25. The y position is kept.
        Vector2 startPosT = new Vector2(-650f, menuRectTransform.anchoredPosition.y);
        Vector2 endPosT = new Vector2(0f, menuRectTransform.anchoredPosition.y);

        float duration = 0.25f;
        float elapsedTime = 0f;

        // Fade in animation
        fadeBG.color = new Color(0f, 0f, 0f, 0f);
        float currentAlpha = 0f;
        float newAlpha = 0.5f;
        while (elapsedTime < duration)
        {
            fadeBG.color = new Color(0f, 0f, 0f, Mathf.Lerp(currentAlpha, newAlpha, elapsedTime / duration));
            menuRectTransform.anchoredPosition = Vector2.Lerp(startPosT, endPosT, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The loop stops before the interpolation reaches 1, so the final position is set exactly.
        menuRectTransform.anchoredPosition = endPosT;

        // Update tab highlight and panels
        UpdateTabHighlight();
        UpdateTabPanels();

        // Update transcript
        UpdateTranscript();

        // Select first enabled element of the active panel
        Button activeButton = tabPanels[activeTabIndex].GetComponentInChildren<Button>().GetComponents<Button>()[0];
        EventSystem.current.SetSelectedGameObject(activeButton.gameObject);
    }

    private IEnumerator SlideOut()
    {
        // Deactivate all tab buttons
        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].SetActive(false);
        }

        // Starts from the current position rather than the open one, so a slide-out that
        // interrupts a slide-in moves on from wherever the menu stopped.
        Vector2 startPosT = menuRectTransform.anchoredPosition;
        Vector2 endPosT = new Vector2(-650f, menuRectTransform.anchoredPosition.y);

        float duration = 0.25f;
        float elapsedTime = 0f;

        // Fade out animation
        fadeBG.color = new Color(0f, 0f, 0f, 50f);
        float currentAlpha = 0.5f;
        float newAlpha = 0f;
        while (elapsedTime < duration)
        {
            fadeBG.color = new Color(0f, 0f, 0f, Mathf.Lerp(currentAlpha, newAlpha, elapsedTime / duration));
            menuRectTransform.anchoredPosition = Vector2.Lerp(startPosT, endPosT, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        menuRectTransform.anchoredPosition = endPosT;
        // Only now is the menu hidden and menuBoxActive cleared, which ends tab and transcript
        // input.
        menuBox.SetActive(false);
        menuBoxActive = false;
        fadeBG.enabled = false;
        for (int i = 0; i < tabPreviewButtons.Count; i++)
        {
            tabPreviewButtons[i].SetActive(true);
        }
    }

    #endregion

    #region Transcript Text
    public void UpdateTranscript()
    {
        if (DataPersistenceManager.Instance != null)
        {
            // Without a DataPersistenceManager instance the transcript text keeps its previous
            // contents.
            transcriptText.text = DataPersistenceManager.Instance.GetLast30Lines();
        }
    }
    #endregion

    public void TestMenu()
    {
        Debug.Log("Test Menu");
    }

    #region Transcript Controls
    public void OnScrollTranscript(InputValue value)
    {
        if (!menuBoxActive)
        {
            return;
        }
        float scrollValue = 0;
        // Accepts either a 2D scroll vector, using its y, or a plain float value, whichever the
        // binding supplies.
        if (value.Get<Vector2>() != Vector2.zero)
        {
            scrollValue = value.Get<Vector2>().y;
        }
        else if (value.Get<float>() != 0)
        {
            scrollValue = value.Get<float>();
        }
        
        float scrollSpeed = 0.1f;
        // Each unit of scroll moves the view by 0.1 of its range, clamped to 0..1: at 0.95 a
        // scroll of 1 gives 1.05, clamped to 1, the top.
        transcriptScrollRect.verticalNormalizedPosition = Mathf.Clamp01(transcriptScrollRect.verticalNormalizedPosition + (scrollValue * scrollSpeed));

    }

    #endregion
}
