/*
 * Holds a dialogue text field and the player it controls; SetPlayer must run before either freeze
 * call, as Interactable2D does on trigger entry.
 */
using UnityEngine;
using TMPro;

public class Textbox2D : MonoBehaviour
{
    [SerializeField] private TMP_Text text;
    private Player2D player;
    public void SetPlayer(Player2D p)
    {
        player = p;
    }

    public void FreezePlayer()
    {
        player.FreezePlayer();
    }

    public void UnfreezePlayer()
    {
        player.UnfreezePlayer();
    }

    public TMP_Text GetTextField()
    {
        return text;
    }
}
