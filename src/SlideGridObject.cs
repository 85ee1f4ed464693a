/*
 * Models one cell of a sliding grid: its grid coordinates, the tile tier it holds and whether it
 * may still combine. Promote raises the tile one tier and locks the cell against combining, while
 * BoardRefresh makes any non-empty cell combinable again.
 */
using UnityEngine;

public class SlideGridObject
{
    public Vector2Int gridPos;
    Vector2Int nextPos;
    CombineState combineStatus;
    public Tile contents;

    public void SetData(Vector2Int pos, Tile tile)
    {
        gridPos = pos;
        contents = tile;
    }

    private void BoardRefresh()
    {
        // A cell is combinable exactly when it holds a tile.
        if (contents != Tile.Empty)
        {
            combineStatus = CombineState.Combinable;
        }
        else
        {
            combineStatus = CombineState.Empty;

        }
    }

    private void ClearObject()
    {
        contents = Tile.Empty;
        combineStatus = CombineState.Empty;
    }

    public void SetCombineStatus(CombineState status)
    {
        combineStatus = status;
    }

    public void SetEmpty()
    {
        combineStatus = CombineState.Empty;
        contents = Tile.Empty;
    }

    public CombineState GetCombineStatus()
    {
        return combineStatus;
    }
    public Tile GetContents()
    {
        return contents;
    }
    public void SetContents(Tile tile)
    {
        contents = tile;
    }

    public int GetXPos()
    {
        return gridPos.x;
    }
    public int GetYPos()
    {
        return gridPos.y;
    }

    public enum CombineState
    {
        Combinable,
        NonCombinable,
        Empty
    }
    public enum Tile
    {
        Tier1,
        Tier2,
        Tier3,
        Tier4,
        Empty
    }

    public void Promote()
    {
        // The status is set before the tier changes, so a promoted cell stays locked until
        // BoardRefresh or SetCombineStatus changes it.
        combineStatus = CombineState.NonCombinable;
        switch (contents)
        {
            case Tile.Tier1:
                contents = Tile.Tier2;
                break;
            case Tile.Tier2:
                contents = Tile.Tier3;
                break;
            case Tile.Tier3:
                contents = Tile.Tier4;
                break;
            // Tier4 wraps back to Tier1; an Empty cell matches no case and stays Empty.
            case Tile.Tier4:
                contents = Tile.Tier1;
                break;
        }


       
    }
    private void Combine(Vector2Int pos)
    {
        // Only records the target position; contents and status are unchanged.
        nextPos = pos;



    }

}
