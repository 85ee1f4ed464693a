using UnityEngine;

public class SlideGridObjectVisual : MonoBehaviour
{

    Vector2 pos;
    float scaleFactor;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetPos(int x, int y)
    {
        pos = ConvertToPos(x, y);
    }
    public void Move(SlideGridObject.Tile tile, int x, int y)
    {
        ConvertToPos(x, y);
    }

    /// <summary>
    /// Grid cell to world position by uniform scaling, e.g. cell (2,3) with scaleFactor 1.5 gives
    /// (3, 4.5).
    /// </summary>
    Vector2 ConvertToPos(int x, int y) // Takes in the Grid Position of the Item and returns its real position in the game
    {
        // scaleFactor is never set here, so it stays at its default of 0 and every cell maps to
        // the origin.
        return new Vector2(x * scaleFactor, y * scaleFactor);

    }

}
