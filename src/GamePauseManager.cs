/*
 * Pauses and resumes on the "Escape" action or on UI buttons. Pausing sets time scale to 0, shows
 * the settings panel and selects the resume button. It also disables the first Interact3D,
 * PanoController and Player2D it finds and turns off the Player action map. Resuming undoes each
 * of these. Start forces 1920x1080 fullscreen, sets the cursor from unpauseEnableMouse and
 * resumes, so a scene always starts unpaused. Also offers save, scene-load and quit actions for
 * buttons, and F9 loads the next scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class GamePauseManager : MonoBehaviour
{
    [Header("UI References")]
    public GameObject settingsMenuPanel; 
    
    // Unpause enable mouse on unpause
    [Header("Unpause Enable Mouse")]
    public bool unpauseEnableMouse = true; 

    public Button resumeButton;   
    public Button settingsReturnButton;

    public AudioSource menuSFX;

    /// <summary>
    /// PauseGame and ResumeGame both set this themselves, so calling them directly from buttons
    /// keeps TogglePause in step.
    /// </summary>
    private bool isPaused = false;
    private InputAction escapeAction;

    void Start()
    {
        Screen.SetResolution(1920, 1080, fullscreen: true);

        if(unpauseEnableMouse){
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true; 
        } else {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        ResumeGame();
        // Requires a PlayerInput with an "Escape" action. The handler is removed on destroy, since
        // the actions asset outlives the scene.
        var playerInput = FindFirstObjectByType<PlayerInput>();
        // Subscribe using C# event syntax
        escapeAction = playerInput.actions["Escape"];
        escapeAction.performed += HandleEscape;
    }

    void OnDestroy()
    {
        if (escapeAction != null)
        {
            escapeAction.performed -= HandleEscape;
        }
    }

    void Update()
    {
        //For easy speedrunning
        if (Input.GetKeyDown(KeyCode.F9))
        {
            // Loads the scene that follows the active one in build order.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    void HandleEscape(InputAction.CallbackContext context)
    {
        TogglePause();
    }

    public void TogglePause()
    {
        // The flipped value only picks the branch. The called method then sets isPaused again to
        // the same value.
        isPaused = !isPaused;

        if (isPaused)
            PauseGame();
        else
            ResumeGame();
    }

    public void PauseGame()
    {
        Time.timeScale = 0f;
        isPaused = true;
        settingsMenuPanel.SetActive(true);
        Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true; 
        // Clear and set selected UI button
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(resumeButton.gameObject);
        //Disable other stuff
        var interact3dComponent = FindFirstObjectByType<Interact3D>();
        // Only the first instance of each type is toggled. A missing one is logged, not treated as
        // an error.
        if (interact3dComponent != null){
            interact3dComponent.enabled = false;
        } else { Debug.Log("Interact3D component not found in the scene.");}
        var panoController = FindFirstObjectByType<PanoController>();
        if (panoController != null){
            panoController.enabled = false;
        } else { Debug.Log("PanoController component not found in the scene.");}
        var player2D = FindFirstObjectByType<Player2D>();
        if (player2D != null){
            player2D.enabled = false;
        } else { Debug.Log("Player2D component not found in the scene.");}
        
        var playerInput = FindFirstObjectByType<PlayerInput>();
        if (playerInput != null){
            // Only the UI map stays on while paused, so the game's own actions stop.
            playerInput.actions.FindActionMap("Player").Disable();
            playerInput.actions.FindActionMap("UI").Enable();
        }
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        isPaused = false;
        settingsMenuPanel.SetActive(false);
        if(!unpauseEnableMouse){
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        // Re-enable other components
        var interact3dComponent = FindFirstObjectByType<Interact3D>();
        if (interact3dComponent != null){
            interact3dComponent.enabled = true;
        } else { Debug.Log("Interact3D component not found in the scene.");}
        var panoController = FindFirstObjectByType<PanoController>();
        if (panoController != null){
            panoController.enabled = true;
        } else { Debug.Log("PanoController component not found in the scene.");}
        var player2D = FindFirstObjectByType<Player2D>();
        if (player2D != null){
            player2D.enabled = true;
        } else { Debug.Log("Player2D component not found in the scene.");}

        var playerInput = FindFirstObjectByType<PlayerInput>();
        if (playerInput != null){
            playerInput.actions.FindActionMap("Player").Enable();
            // The UI map stays enabled in both the paused and the running state.
            playerInput.actions.FindActionMap("UI").Enable();
        }
    }

    public void SaveGame()
    {
        Debug.Log("Game saved!");
        // Relies on DataPersistenceManager.Instance, which that manager's Awake sets in the scene.
        DataPersistenceManager.Instance.SaveGame();
    }

    public void LoadGame(){
        Debug.Log("Game loaded!");
        // Reloads the active scene by name through LoadScene. It does not read the save file.
        LoadScene(SceneManager.GetActiveScene().name);
    }

    public void LoadScene(string sceneName)
    {
        // Time.timeScale is global and survives scene loads, so loading from the pause menu would
        // otherwise start the next scene frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(sceneName);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void QuitApplicationAndFade(){
        var sceneEvents = FindFirstObjectByType<SceneEvents>();
        if (sceneEvents != null){
            sceneEvents.FadeInImageAndExitApplication();
        }
        else{
            Debug.LogError("SceneEvents not found in the scene.");
        }

    }

    public void ToggleObject(GameObject obj){
        obj.SetActive(!obj.activeSelf);
    }
    
    /// <summary>
    /// Moves UI focus to the settings return button. SettingsClose moves it back to the resume
    /// button.
    /// </summary>
    public void SettingsOpen()
    {
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(settingsReturnButton.gameObject);
    }

    public void SettingsClose()
    {
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(resumeButton.gameObject);
    }
}
