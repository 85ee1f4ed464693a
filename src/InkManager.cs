/*
 * Builds an Ink Story from the JSON asset at Start and writes its lines into TMP text fields,
 * either whole or typed out one character at a time. The isTypewriterRunning flag links the typing
 * calls. While a line is typing, another display call completes it instead of reading the story
 * further. TypeText clears the flag when it reaches the end. Callers such as CybereyeItem set a
 * knot through the public story, check CanStoryContinue and IsTypewriterRunning, then start
 * DisplayNextLineTypewriter as a coroutine. Choices are only counted in logs. Choosing one goes
 * through ChooseChoiceIndex.
 */
using System.Collections;
using System.Collections.Generic;
using Ink.Runtime;
using TMPro;
using UnityEngine;

public class InkManager : MonoBehaviour
{
    [SerializeField] private TextAsset inkJsonAsset;
    public Story story;
    private StoryState storyStatePrev;
    /// <summary>
    /// Keeps the last line read, so CompleteTypewriter can write it out in full.
    /// </summary>
    private string text;
    private Coroutine typewriterCoroutine;
    private bool isTypewriterRunning = false;

    void Start()
    {
        StartStory();
    }

    private void StartStory()
    {
        story = new Story(inkJsonAsset.text);
    }

    public void DisplayNextLine(TMP_Text textField)
    {
        if (isTypewriterRunning)
        {
            CompleteTypewriter(textField);
            return;
        }
        if (!story.canContinue)
        {
            Debug.Log("Ink Manager can not continue");
            return;
        }
        // Trim removes the line break that Ink's Continue leaves on each line.
        text = story.Continue()?.Trim();
        textField.text = text;

        // look for choices
        var choices = GetCurrentChoices();

        if (choices.Count > 0)
        {
            Debug.Log("Choices available: " + choices.Count);
        }
        
    }

    public IEnumerator DisplayNextLineTypewriter(TMP_Text textField, float delay = 0.05f)
    {
        if (isTypewriterRunning)
        {
            CompleteTypewriter(textField);
            Debug.Log("Typewriter already running, completing it.");
            // The interrupted line is shown whole, and no new line is read on this call.
            yield break; // Exit if typewriter is already running
        }
        if (!story.canContinue)
        {
            Debug.Log("Ink Manager can not continue");
            yield break; // Exit if the story can not continue
        }

        text = story.Continue()?.Trim();
        textField.text = ""; // Clear the text field before typing
        isTypewriterRunning = true; // Set typewriter running state

        // display the text with a typewriter effect
        typewriterCoroutine = StartCoroutine(TypeText(textField, text, delay));
        yield return typewriterCoroutine; // Wait for the typewriter effect to finish


    }

    /// <summary>
    /// Returns null when the story cannot continue, so callers must check for it.
    /// </summary>
    public string GetNextLine()
    {
        if (!story.canContinue)
        {
            Debug.Log("Ink Manager can not continue");
            return null;
        }

        text = story.Continue()?.Trim();

        // look for choices
        var choices = GetCurrentChoices();

        if (choices.Count > 0)
        {
            Debug.Log("Choices available: " + choices.Count);
        }

        return text;
    }
    public bool CanStoryContinue()
    {
        if (!story.canContinue){
            Debug.Log("Ink Manager can not continue");
            return false;
        }

        return true;
    }

    public List<Choice> GetCurrentChoices()
    {
        return story.currentChoices;
    }

    public void ChooseChoiceIndex(int index)
    {
        // An index at or past the choice count is logged as an error and not passed to the story.
        if (story.currentChoices.Count > index)
        {
            story.ChooseChoiceIndex(index);
        }
        else
        {
            Debug.LogError("Invalid choice index");
        }
    }

    public Story GetStory()
    {
        return story;
    }
    public void CompleteTypewriter(TMP_Text textField)
    {
        if (typewriterCoroutine != null)
        {
            StopCoroutine(typewriterCoroutine);
            typewriterCoroutine = null;
        }
        textField.text = text; // Set the full text immediately
        isTypewriterRunning = false; // Reset typewriter running state
    }

    private IEnumerator TypeText(TMP_Text textField, string text, float delay)
    {
        // WaitForSeconds uses scaled time, so a 40-character line takes about 2 seconds and stalls
        // while the game is paused at time scale 0.
        foreach (char c in text.ToCharArray())
        {
            textField.text += c; // Append each character to the text field
            yield return new WaitForSeconds(delay); // Wait for the specified delay
        }
        isTypewriterRunning = false; // Reset typewriter running state
        var choices = GetCurrentChoices();
        if (choices.Count > 0)
        {
            Debug.Log("Choices available: " + choices.Count);
        }
    }
    public bool IsTypewriterRunning()
    {
        return isTypewriterRunning;
    }
}
