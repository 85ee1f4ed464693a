/*
 * Drives full-screen fades on a UI Image by animating its alpha over fadeDuration seconds. On
 * Start the image fades from opaque to clear, and the public entry points fade it from clear to
 * opaque before loading a scene, loading the saved game or quitting. Every entry point checks that
 * fadeImage is assigned before starting a coroutine, and the scene path saves the game first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneEvents : MonoBehaviour
{
    public Image fadeImage; // Reference to the UI Image for fading
    public float fadeDuration = 1f; // Duration of the fade effect

    private void Start()
    {
        if (fadeImage == null)
        {
            Debug.LogError("Fade Image is not assigned.");
            return;
        }

        FadeInOnStart();
    }
    
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void FadeInImageAndLoadScene(string sceneName)
    {
        if (fadeImage == null)
        {
            Debug.LogError("Fade Image is not assigned.");
            return;
        }

        // The save runs before the fade starts, so it captures the state at the moment of the
        // request.
        DataPersistenceManager.Instance.SaveGame();
        StartCoroutine(FadeInAndLoadScene(sceneName));
    }

    public void FadeInImageAndLoadGame()
    {
        if (fadeImage == null)
        {
            Debug.LogError("Fade Image is not assigned.");
            return;
        }

        StartCoroutine(FadeInAndLoadGame());
    }
    public void FadeInImageAndExitApplication()
    {
        if (fadeImage == null)
        {
            Debug.LogError("Fade Image is not assigned.");
            return;
        }

        StartCoroutine(FadeInAndExitApplication());
    }

    private IEnumerator FadeInAndExitApplication()
    {
        // deltaTime is scaled by timeScale, so in a game paused at zero the fade would never
        // advance; resetting it lets the exit fade finish.
        Time.timeScale = 1f;
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        color.a = 0f;
        fadeImage.color = color;

        // With fadeDuration 1 and frames of 0.25 seconds, alpha goes 0.25, 0.5, 0.75, 1 over four
        // frames. If fadeDuration is zero or less the loop never runs and alpha jumps straight to
        // 1 below.
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            fadeImage.color = color;
            yield return null;
        }
        // Ensures full opacity even when the loop was skipped.
        color.a = 1f;
        fadeImage.color = color;
        Application.Quit();
    }

    private IEnumerator FadeInAndLoadScene(string sceneName)
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        color.a = 0f;
        fadeImage.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            fadeImage.color = color;
            yield return null;
        }

        color.a = 1f;
        fadeImage.color = color;
        LoadScene(sceneName);
    }

    public void FadeInOnStart()
    {
        if (fadeImage == null)
        {
            Debug.LogError("Fade Image is not assigned.");
            return;
        }

        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        color.a = 1f;
        fadeImage.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            // Mirrors the fade-out ramp, with alpha falling from 1 to 0 as elapsedTime reaches
            // fadeDuration.
            color.a = Mathf.Clamp01(1 - elapsedTime / fadeDuration);
            fadeImage.color = color;
            yield return null;
        }

        color.a = 0f;
        fadeImage.color = color;


    }
    public IEnumerator FadeInAndLoadGame()
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        color.a = 0f;
        fadeImage.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            fadeImage.color = color;
            yield return null;
        }

        color.a = 1f;
        fadeImage.color = color;
        // Loading runs only once the image is fully opaque.
        DataPersistenceManager.Instance.LoadGame();
    }
}
