using Ink.Runtime;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Drives the shared dialogue box for both 2D and 3D dialogues; only one of currentDialogue2D or
/// currentDialogue3D is set at a time, and every method checks the 2D one first.
/// </summary>
public class TextboxSlide2D : MonoBehaviour
{
    [SerializeField]
    private GameObject textBox;
    [SerializeField]
    private TMP_Text text;
    [SerializeField]
    private Image fadeBG;

    [SerializeField]
    private GameObject[] choices;
    private TextMeshProUGUI[] choicesText;
    private RectTransform textBoxRectTransform;
    private bool textBoxActive = false;

    [SerializeField]
    private GameObject portrait;
    [SerializeField]
    private List<Sprite> portraits;
    private RectTransform portraitRectTransform;

    private DialogueBase2D currentDialogue2D;
    private DialogueBase3D currentDialogue3D;
    private Player2D player2D;
    private Player3D player3D;

    private string typewriterText = "";
    private string typewriterOnCompleteText = "";
    private Coroutine typewriterCoroutine;

    [SerializeField]
    private List<AudioClip> dialogueSounds;
    public AudioSource dialogueSFXsource; // Assign in inspector
    public AudioClip lineSFX;

    private const string SPEAKER_TAG = "speaker";
    private const string PORTRAIT_TAG = "portrait";
    private const string SOUND_TAG = "sound";

    void Start()
    {
        // choicesText runs parallel to choices, so index i in one must match index i in the other.
        choicesText = new TextMeshProUGUI[choices.Length];
        for (int i = 0; i < choices.Length; ++i)
        {
            choicesText[i] = choices[i].GetComponentInChildren<TextMeshProUGUI>();
        }
        textBoxRectTransform = textBox.GetComponent<RectTransform>();
        portraitRectTransform = portrait.GetComponent<RectTransform>();
    }

    private void OnInteract(InputValue value)
    {
        // Input only counts while the box is shown, and only on press, so a release does not
        // advance the line a second time.
        if (textBox.activeSelf && value.isPressed)
        {
            // Handle interaction based on which dialogue type we have
            if (currentDialogue2D != null)
            {
                HandleDialogue2D();
            }
            else if (currentDialogue3D != null)
            {
                HandleDialogue3D();
            }
        }
    }

    private void HandleDialogue2D()
    {
        // With no pending choices, or while a line still types, a press goes to the dialogue, which
        // advances the story or completes the line; with choices pending it re-shows the buttons
        // instead, so the player has to pick one.
        List<Ink.Runtime.Choice> choices = currentDialogue2D.GetInkManager().GetCurrentChoices();
        if (choices == null || choices.Count == 0 || IsTypewriterRunning())
        {
            currentDialogue2D.OnClick();
            return;
        }
        // else, handle player making a choice
        DisplayChoices();
    }

    private void HandleDialogue3D()
    {
        List<Ink.Runtime.Choice> choices = currentDialogue3D.GetInkManager().GetCurrentChoices();
        if (choices == null || choices.Count == 0 || IsTypewriterRunning())
        {
            currentDialogue3D.OnClick();
            return;
        }
        // else, handle player making a choice
        DisplayChoices();
    }

    public void SetPlayer(Player2D player)
    {
        player2D = player;
    }

    public void SetPlayer(Player3D player)
    {
        player3D = player;
    }

    public void FreezePlayer()
    {
        if (player2D != null)
        {
            player2D.FreezePlayer();
        }
        else if (player3D != null)
        {
            player3D.FreezePlayer();
        }
    }

    public void UnfreezePlayer()
    {
        if (player2D != null)
        {
            player2D.UnfreezePlayer();
        }
        else if (player3D != null)
        {
            player3D.UnfreezePlayer();
        }
    }

    /// <summary>
    /// Setting one dialogue type clears the other, so the 2D-first checks never pick up a stale
    /// dialogue.
    /// </summary>
    public void SetDialogue(DialogueBase2D dialogue)
    {
        currentDialogue2D = dialogue;
        currentDialogue3D = null;
    }

    public void SetDialogue(DialogueBase3D dialogue)
    {
        currentDialogue3D = dialogue;
        currentDialogue2D = null;
    }

    public void Activate()
    {
        textBoxActive = true;
        textBox.SetActive(true);
        portrait.SetActive(true);
        fadeBG.enabled = true;
        StartCoroutine(SlideIn());
    }
    public void Interact()
    {
        // Handle interaction based on which dialogue type we have
        if (currentDialogue2D != null)
        {
            currentDialogue2D.OnClick();
        }
        else if (currentDialogue3D != null)
        {
            currentDialogue3D.OnClick();
        }
    }

    /// <summary>
    /// Tags are applied before the typewriter starts, so a speaker tag prints "Name: " ahead of the
    /// line and a portrait changes before the text appears.
    /// </summary>
    public void NextLine(string line)
    {
        string speaker = null;
        List<string> tags = null;

        // If tags can't be handled, just accept the whole line as speaker + dialogue
        if (currentDialogue2D != null)
        {
            tags = currentDialogue2D.GetInkManager().GetStory().currentTags;
            HandleTags(tags);
        }
        else if (currentDialogue3D != null)
        {
            tags = currentDialogue3D.GetInkManager().GetStory().currentTags;
            HandleTags(tags);
        }

        // tags stays null when no dialogue is set, and then the transcript line is written without
        // a speaker.
        if (tags != null)
        {
            // Find speaker tag
            foreach (string tag in tags)
            {
                string[] splitTag = tag.Split(':');
                if (splitTag.Length == 2 && splitTag[0].Trim() == SPEAKER_TAG)
                {
                    speaker = splitTag[1].Trim();
                    break;
                }
            }
        }

        // Add text to transcript
        string formattedLine = line;
        if (!string.IsNullOrEmpty(speaker))
        {
            formattedLine = speaker + ": " + line;
        }

        // Kept so EndLineEarly can swap the partly typed text for the full line.
        typewriterOnCompleteText = line;

        if (DataPersistenceManager.Instance != null)
        {
            // The transcript gets two newlines after each line, matching the spacing left in the
            // box.
            DataPersistenceManager.Instance.AddTextToTranscript(formattedLine + "\n\n");
        }

        // Handle line SFX and start typewriter effect coroutine
        HandleSound(lineSFX);
        // The handle is what IsTypewriterRunning tests, so it stays non-null until the line
        // finishes or is cut short.
        typewriterCoroutine = StartCoroutine(TypewriterEffect(line));
        // An empty line yields nothing, so its coroutine has already ended inside StartCoroutine.
        if (string.IsNullOrEmpty(line))
        {
            typewriterCoroutine = null;
        }
    }

    public void EndLineEarly()
    {
        // Note: This is only called if IsTypewriterRunning() is true
        if (IsTypewriterRunning())
        {
            // Replace swaps the typed part for the full line anywhere it occurs in the box, so an
            // earlier identical run of text would be replaced as well.
            StopCoroutine(typewriterCoroutine);
            typewriterCoroutine = null;
            // Remove current typewriter text from textbox & take off "...", put full line in
            text.text = text.text.Replace(typewriterText, typewriterOnCompleteText + "\n\n");

            typewriterText = "";
            typewriterOnCompleteText = "";

            DisplayChoices();
        }
    }

    public bool IsTypewriterRunning()
    {
        return typewriterCoroutine != null;
    }

    /// <summary>
    /// Adds one character every 0.025 seconds, so a 40-character line takes about one second.
    /// </summary>
    private IEnumerator TypewriterEffect(string line)
    {
        // SOLUTION: Instead of words, handle the effect per character
        // You can change what counts as a char e.g. if they're really meant to be clumps of text
        char[] chars = line.ToCharArray();

        foreach (char c in chars)
        {
            // Just add a char, ideally from a list of "utterances"
            text.text += c;
            typewriterText += c;
            yield return new WaitForSeconds(0.025f); // 30 words/m = 2 wps, 150 words/m = 12.5 wps
        }

        // Clearing the handle before DisplayChoices marks the line as finished, so the next press
        // advances the story instead of cutting the line short.
        typewriterCoroutine = null;
        typewriterText = "";
        typewriterOnCompleteText = "";
        text.text += "\n\n"; // Original SplitLines should've accounted for new lines
        DisplayChoices();
    }

    public void Deactivate()
    {
        StartCoroutine(SlideOut());
    }

    /// <summary>
    /// Slides the box in from the right edge and the portrait in to the left half over 0.25 seconds
    /// while the backdrop fades to half alpha.
    /// </summary>
    IEnumerator SlideIn()
    {
        // Completely remove all text from the textbox before beginning slide
        // Multiline whitespace seems to exist when no text is present
        text.text = "";

        Vector2 startPosT = new Vector2(Screen.width, textBoxRectTransform.anchoredPosition.y);
        Vector2 endPosT = new Vector2(0, textBoxRectTransform.anchoredPosition.y);
        Vector2 startPosP = new Vector2(Screen.width + portraitRectTransform.sizeDelta.x, portraitRectTransform.anchoredPosition.y);
        // Puts the portrait's centre half its width in from the left edge of a centre-anchored
        // parent; for example, a screen 1920 wide and a portrait 400 wide give -760.
        Vector2 endPosP = new Vector2(-Screen.width / 2 + portraitRectTransform.sizeDelta.x / 2, portraitRectTransform.anchoredPosition.y);
        
        float duration = 0.25f; // Duration of the slide in seconds
        float elapsedTime = 0;

        fadeBG.color = new Color(0, 0, 0, 0);
        float currentAlpha = 0f;
        float newAlpha = 0.5f;

        // The last frame stops short of t = 1, so the positions are set exactly after the loop.
        while (elapsedTime < duration)
        {
            // Set fade alpha
            fadeBG.color = new Color(0, 0, 0, Mathf.Lerp(currentAlpha, newAlpha, elapsedTime / duration));

            // Slide in transforms
            textBoxRectTransform.anchoredPosition = Vector2.Lerp(startPosT, endPosT, elapsedTime / duration);
            portraitRectTransform.anchoredPosition = Vector2.Lerp(startPosP, endPosP, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Force set to exact desired positions
        textBoxRectTransform.anchoredPosition = endPosT;
        portraitRectTransform.anchoredPosition = endPosP;
    }

    IEnumerator SlideOut()
    {
        Vector2 startPosT = textBoxRectTransform.anchoredPosition;
        Vector2 endPosT = new Vector2(Screen.width, textBoxRectTransform.anchoredPosition.y);
        Vector2 startPosP = portraitRectTransform.anchoredPosition;
        Vector2 endPosP = new Vector2(Screen.width, portraitRectTransform.anchoredPosition.y);

        float duration = 0.25f; // Duration of the slide in seconds
        float elapsedTime = 0;

        // Color alpha is in the 0 to 1 range, so 50 is clamped when drawn; the loop starts again
        // from 0.5 on its first frame.
        fadeBG.color = new Color(0, 0, 0, 50f);
        float currentAlpha = 0.5f;
        float newAlpha = 0f;

        while (elapsedTime < duration)
        {
            // Set fade alpha
            fadeBG.color = new Color(0, 0, 0, Mathf.Lerp(currentAlpha, newAlpha, elapsedTime / duration));

            // Slide out transforms
            textBoxRectTransform.anchoredPosition = Vector2.Lerp(startPosT, endPosT, elapsedTime / duration);
            portraitRectTransform.anchoredPosition = Vector2.Lerp(startPosP, endPosP, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Force set to exact desired positions
        textBoxRectTransform.anchoredPosition = endPosT;
        portraitRectTransform.anchoredPosition = endPosP;

        // Remove dialogue and deactivate textbox
        currentDialogue2D = null;
        currentDialogue3D = null;
        text.text = "";
        textBox.SetActive(false);
        portrait.SetActive(false);
        textBoxActive = false;
        fadeBG.enabled = false;

        // If still waiting for end of typewriter effect, skip to end
        if (IsTypewriterRunning())
        {
            EndLineEarly();
        }

        // Force clear textbox again
        text.text = "";
    }

    public bool IsTextBoxActive() {
        return textBoxActive;
    }

    private void DisplayChoices()
    {
        List<Ink.Runtime.Choice> currentChoices = null;

        if (currentDialogue2D != null)
        {
            currentChoices = currentDialogue2D.GetInkManager().GetCurrentChoices();
        }
        else if (currentDialogue3D != null)
        {
            currentChoices = currentDialogue3D.GetInkManager().GetCurrentChoices();
        }

        if (currentChoices == null || currentChoices.Count == 0)
        {
            return;
        }
        Debug.Log(string.Format("Displaying {0} choices", currentChoices.Count));

        // When the story offers more choices than there are buttons, no buttons are shown at all.
        if (currentChoices.Count > choices.Length)
        {
            Debug.LogError("Too many choices for available buttons");
            return;
        }

        for (int i = 0; i < currentChoices.Count; i++)
        {
            choices[i].SetActive(true);
            choicesText[i].text = currentChoices[i].text;
        }

        for (int i = currentChoices.Count; i < choices.Length; i++)
        {
            choices[i].SetActive(false);
            choicesText[i].text = "";
        }

        // Select first button only after a frame, to let the buttons be enabled first
        StartCoroutine(SelectFirstChoice());
    }

    /// <summary>
    /// Clearing the selection and waiting a frame lets the buttons become active before the first
    /// one is selected for gamepad navigation.
    /// </summary>
    private IEnumerator SelectFirstChoice()
    {
        EventSystem.current.SetSelectedGameObject(null);
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(choices[0].gameObject);
    }

    public void MakeChoice(int choiceIndex)
    {
        InkManager inkManager = null;
        
        if (currentDialogue2D != null)
        {
            inkManager = currentDialogue2D.GetInkManager();
        }
        else if (currentDialogue3D != null)
        {
            inkManager = currentDialogue3D.GetInkManager();
        }

        if (inkManager == null)
        {
            return;
        }

        // The choice is taken before the next line is read, so the text shown is the branch that
        // was picked.
        inkManager.ChooseChoiceIndex(choiceIndex);
        NextLine(inkManager.GetNextLine());

        for (int i = 0; i < choices.Length; i++)
        {
            choices[i].SetActive(false);
            choicesText[i].text = "";
        }
    }

    public void SetPortrait(Sprite sprite)
    {
        if (sprite != null)
        {
            portrait.GetComponent<Image>().sprite = sprite;
        }
    }

    private void HandleTags(List<string> tags)
    {
        if (tags == null || tags.Count == 0)
        {
            return;
        }

        foreach (string tag in tags)
        {
            // A tag needs exactly one colon. With none it is skipped; with more than one, only the
            // first two parts are used.
            string[] splitTag = tag.Split(':');
            if (splitTag.Length != 2)
            {
                Debug.Log("Tag could not be appropriately split: " + tag);
                if (splitTag.Length < 2)
                {
                    continue;
                }
            }

            string tagKey = splitTag[0].Trim();
            string tagValue = splitTag[1].Trim();

            switch (tagKey)
            {
                case SPEAKER_TAG:
                    text.text = text.text + tagValue + ": ";
                    break;
                case PORTRAIT_TAG:
                    Sprite portraitSprite = portraits.Find(p => p.name == tagValue);
                    SetPortrait(portraitSprite);
                    break;
                // Handle SOUND through a list of dialogue sounds (empty list nulls dialogue sounds)
                case SOUND_TAG:
                    // A name with no matching clip gives null, and HandleSound then plays nothing.
                    AudioClip sound = dialogueSounds.Find(s => s.name == tagValue);
                    HandleSound(sound);
                    break;
            }
        }
    }

    private void HandleSound(AudioClip clip)
    {
        if (clip != null)
        {
            dialogueSFXsource.PlayOneShot(clip);
        }
    }
}
