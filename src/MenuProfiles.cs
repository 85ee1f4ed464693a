/*
 * Swaps a menu between a row of profile buttons and the panel paired with each button, matching
 * the two lists by index. OnProfileButton hides every button and shows the chosen button's panel.
 * OnProfileBack hides all panels and restores the buttons. Both hand EventSystem focus to the
 * first Button under the shown object, so keyboard or gamepad navigation starts there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuProfiles : MonoBehaviour
{
    public List<GameObject> profileButtons = new List<GameObject>();
    public List<GameObject> profilePanels = new List<GameObject>();

    public void OnProfileButton(GameObject button)
    {
        foreach (var profileButton in profileButtons)
        {
            profileButton.SetActive(false);
        }

        // IndexOf gives -1 for a button not in the list; the range check then shows no panel,
        // which leaves every button hidden.
        int buttonIndex = profileButtons.IndexOf(button);
        if (buttonIndex >= 0 && buttonIndex < profilePanels.Count)
        {
            profilePanels[buttonIndex].SetActive(true);

            EventSystem.current.firstSelectedGameObject = profilePanels[buttonIndex].GetComponentInChildren<UnityEngine.UI.Button>().gameObject;
            EventSystem.current.SetSelectedGameObject(profilePanels[buttonIndex].GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            profilePanels[buttonIndex].GetComponentInChildren<UnityEngine.UI.Button>().OnSelect(null);
        }
    }

    public void OnProfileBack()
    {
        foreach (var profilePanel in profilePanels)
        {
            profilePanel.SetActive(false);
        }
        foreach (var profileButton in profileButtons)
        {
            profileButton.SetActive(true);
        }

        // Needs a non-empty profileButtons whose first entry has a Button on it or below it.
        EventSystem.current.firstSelectedGameObject = profileButtons[0].GetComponentInChildren<UnityEngine.UI.Button>().gameObject;
        EventSystem.current.SetSelectedGameObject(profileButtons[0].GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
        profileButtons[0].GetComponentInChildren<UnityEngine.UI.Button>().OnSelect(null);
    }
}
