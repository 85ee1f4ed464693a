/*
 * Raises OnEnter whenever any collider enters the trigger, with no tag check; LoadSpecifiedScene
 * loads a named scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TriggerSceneChange : MonoBehaviour
{
    public UnityEvent OnEnter;

    private void OnTriggerEnter(Collider other)
    {
        OnEnter.Invoke();
    }

    public void LoadSpecifiedScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
