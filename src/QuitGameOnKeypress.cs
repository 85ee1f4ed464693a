using UnityEngine;

public class QuitGameOnKeypress : MonoBehaviour
{
    public KeyCode key = KeyCode.Escape;

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(key))
        {
            // Application.Quit is ignored while playing inside the Unity editor.
            Application.Quit();
        }
    }
}
