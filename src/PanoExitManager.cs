/*
 * Loads the scene named by DestinationScene when ExitScene is called, replacing the scenes
 * currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanoExitManager : MonoBehaviour
{
    [SerializeField] private string DestinationScene;
    [SerializeField] private int DestinationDoor;

    public void ExitScene()
    { 
        SceneManager.LoadScene(DestinationScene);
    }
}
