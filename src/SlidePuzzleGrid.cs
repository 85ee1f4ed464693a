/*
 * Runs a sliding merge puzzle on a grid indexed [column, row]. Start builds a static layer of
 * Board cells (clear, goal, obstacle) that is drawn once under lowerCanvas, plus a TileGrid of
 * cells whose contents are the movable tiles. Directional input from PanoController calls one of
 * four Move methods, which slide the tiles in active rows or columns toward one edge, merge equal
 * combinable neighbours through Promote, and stop at obstacles. After each move, the tile visuals
 * are redrawn from tileList and CheckSolved tests whether every goal cell holds its tier; when one
 * does, OnComplete fires and input is unsubscribed. Interact restores the starting layout.
 */
using Ink.Parsed;
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class SlidePuzzleGrid : MonoBehaviour
{
    /// <summary>
    /// Invoked by Solved when every goal holds its tier; the move and interact handlers are then
    /// removed from PanoController.
    /// </summary>
    public UnityEvent OnComplete;
    /// <summary>
    /// These two sizes fix the array bounds in Start, so every x in the lists below must be less
    /// than numColumns and every y less than numRows.
    /// </summary>
    [SerializeField] private int numRows;         // number of rows of the grid
    [SerializeField] private int numColumns;      // number of columns of the grid

    /// <summary>
    /// One flag per row and one per column, set by FindActiveRows and FindActiveColumns when a tile
    /// lies in that line; the move methods skip lines whose flag is false.
    /// </summary>
    private bool[] activeRows;
    private bool[] activeCols;

    [System.Serializable]
    public class SlideTile
    {
        public int x;
        public int y;
        public SlideGridObject.Tile tile;
    }

    /// <summary>
    /// Starting tiles, placed by Start and placed again by each ResetBoard; coordinates are
    /// (column, row) into TileGrid.
    /// </summary>
    public List<SlideTile> tileInitializationList = new();

    [System.Serializable]
    public class GoalObjects
    {
        public int x;
        public int y;
        /// <summary>
        /// The tile value this goal cell must hold for CheckSolved to count it; its integer value
        /// also selects the marker from goalPrefabs.
        /// </summary>
        public SlideGridObject.Tile tier;
    }

    public List<GoalObjects> goalLocations = new();

    [System.Serializable]
    public class Obstacles
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Cells marked Grid.Obstacle. Tiles never enter them, and they split a row or column into
    /// stretches that slide independently.
    /// </summary>
    public List<Obstacles> obstacleLocations = new();

    /// <summary>
    /// Indexed by the integer value of SlideGridObject.Tile, so the list order must follow that
    /// enum; the width of element 0 sets the cell size for every placement.
    /// </summary>
    public List<GameObject> tilePrefabs = new List<GameObject>();
    /// <summary>
    /// Indexed by the integer value of each goal's tier.
    /// </summary>
    public List<GameObject> goalPrefabs = new List<GameObject>();
    public GameObject obstaclePrefab;
    public GameObject blankPrefab;

    /// <summary>
    /// canvas and upperBoard hold the tile layer that is redrawn after moves; lowerCanvas and
    /// lowerBoard hold the goal, obstacle and blank cells drawn once in Start. Each board's rect
    /// height offsets y so that row 0 sits at the top.
    /// </summary>
    public GameObject canvas;
    public GameObject upperBoard;
    public GameObject lowerCanvas;
    public GameObject lowerBoard;

	/// <summary>
	/// Visual objects for the tiles currently drawn; UpdateImages destroys and rebuilds all of them
	/// on every call.
	/// </summary>
	private List<GameObject> liveTilePrefabs = new List<GameObject>();
	/// <summary>
	/// References to the TileGrid cells that currently hold a tile. Move methods remove a cell when
	/// it empties and add the destination cell, and UpdateImages draws exactly these cells.
	/// </summary>
	private List<SlideGridObject> tileList = new List<SlideGridObject>();

    /// <summary>
    /// Logical tile layer indexed [column, row]. Every cell has an object, and an empty cell has
    /// contents Tile.Empty.
    /// </summary>
    private SlideGridObject[,] TileGrid;

    /// <summary>
    /// Static terrain of a cell: tiles may rest on Clear and Goal cells but are never moved into
    /// Obstacle cells.
    /// </summary>
    public enum Grid 
    {
        Clear,
        Obstacle,
        Goal
    }

    private Grid[,] Board;

    private PanoController panoController;

    /// <summary>
    /// Kept in a field so Solved can unsubscribe the same delegate instance that Start added.
    /// </summary>
    private System.Action<InputAction.CallbackContext> interactHandler;


	#region Unity Runtime Functions

    private Vector2Int selection;

    private void Start() {
        // The lookup may return null; the board is still built, but no input events are
        // subscribed.
        panoController = FindFirstObjectByType<PanoController>();
        
        // Both arrays use [x, y] order, so the first dimension is the column.
        Board = new Grid[numColumns, numRows];
        TileGrid = new SlideGridObject[numColumns, numRows];

        activeCols = new bool[numColumns];
        activeRows = new bool[numRows];
        
        // initialize all the grid tiles to empty when they are first created.
        for (int i = 0; i < numColumns; i++)
        {
            for (int j = 0; j < numRows; j++)
            {
                Board[i, j] = Grid.Clear;
				// Each cell records its own position through SetData, which GetXPos and GetYPos
				// read back when tiles are listed and drawn.
				TileGrid[i, j] = new SlideGridObject();
				TileGrid[i, j].SetData(new Vector2Int(i, j), SlideGridObject.Tile.Empty);
                TileGrid[i, j].SetCombineStatus(SlideGridObject.CombineState.Empty);
			}
        }

        // Cell size in canvas units, taken from the first tile prefab; every layer assumes square
        // cells of this width.
        float tileSize = tilePrefabs[0].GetComponent<RectTransform>().rect.width;

        // spawn inital tile objects if inputted in the class
        foreach (SlideTile tile in tileInitializationList)
        {
            // Overwrites the cell's contents, so if a coordinate appears twice in the list, the
            // later tile wins and the same cell is added to tileList twice.
            TileGrid[tile.x, tile.y].SetContents(tile.tile);
            TileGrid[tile.x, tile.y].SetCombineStatus(SlideGridObject.CombineState.Empty);

            tileList.Add(TileGrid[tile.x, tile.y]);
		}

        // Goals mark the terrain and draw their tier marker on the static layer; that marker is
        // never redrawn.
        foreach (GoalObjects goal in goalLocations)
        {
            Board[goal.x, goal.y] = Grid.Goal;
            GameObject newGoal = Instantiate(goalPrefabs[(int)(goal.tier)], lowerCanvas.transform);
            // Column x maps to x * tileSize and row y maps downward from the board's top edge. For
            // example, with tileSize 100 and board height 400, cell (2, 1) lands at (200, 300).
            newGoal.transform.position =
                new Vector3(goal.x * tileSize, goal.y * -tileSize + lowerBoard.GetComponent<RectTransform>().rect.height, 0f);            
        }

        foreach (Obstacles obs in obstacleLocations)
        {
            Board[obs.x, obs.y] = Grid.Obstacle;
            GameObject newObs = Instantiate(obstaclePrefab, lowerCanvas.transform);
            newObs.transform.position =
                new Vector3(obs.x * tileSize, obs.y * -tileSize + lowerBoard.GetComponent<RectTransform>().rect.height, 0f);
        }

        // Only Clear cells get a blank background, because goal and obstacle cells already
        // received their own prefab above.
        for (int i = 0; i < numColumns; i++)
        {
            for (int j = 0; j < numRows; j++)
            {
                if (Board[i, j] == Grid.Clear)
                {
                    GameObject newTile = Instantiate(blankPrefab, lowerCanvas.transform);
                    newTile.transform.position =
                        new Vector3(i * tileSize, j * -tileSize + lowerBoard.GetComponent<RectTransform>().rect.height, 0f);
                }
            }
        }

        // Draws the starting tiles; the tile layer is the only layer that is ever redrawn.
        UpdateImages();

        if (panoController != null)
        {
            panoController.OnMoveEvent += HandleMoveInput;
            // The controller's interact event resets unconditionally, without the performed-phase
            // check that OnInteract applies.
            interactHandler = (InputAction.CallbackContext ctx) => ResetBoard();
            panoController.OnInteractEvent += interactHandler;
        }

    }


    #endregion

    #region Input Handling

    /// <summary>
    /// HandleInput clears this for inputDelay seconds after each accepted move, so held or repeated
    /// input triggers at most one move per 0.25 s.
    /// </summary>
    private bool canInput = true;
    private float inputDelay = 0.25f;

    /// <summary>
    /// The horizontal axis wins when both axes pass 0.5; for example, (0.7, 0.9) moves right. If
    /// both axes are within ±0.5, the input is ignored and no cooldown starts.
    /// </summary>
    private void HandleMoveInput(Vector2 move)
    {
        if (!canInput) return;

        if (move.x > 0.5f)
        {
            MoveRight();
            StartCoroutine(HandleInput());
        }
        else if (move.x < -0.5f)
        {
            MoveLeft();
            StartCoroutine(HandleInput());
        }
        else if (move.y > 0.5f)
        {
            MoveUp();
            StartCoroutine(HandleInput());
        }
        else if (move.y < -0.5f)
        {
            MoveDown();
            StartCoroutine(HandleInput());
        }
    }

    /// <summary>
    /// Public entry point for an input binding; it resets only in the performed phase, so started
    /// and canceled callbacks do nothing.
    /// </summary>
    public void OnInteract(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            ResetBoard();
        }
    }

    private System.Collections.IEnumerator HandleInput()
    {
        canInput = false;
        yield return new WaitForSeconds(inputDelay);
        canInput = true;
    }

	#endregion

	/// <summary>
	/// The first loop only logs. Then every column flag is cleared, and for each tile in tileList
	/// its column is marked and the tile is reset to Combinable, so each slide starts with all
	/// tiles eligible to merge.
	/// </summary>
	private void FindActiveColumns() {

        foreach (SlideGridObject grid in tileList)
		{
            Debug.Log(grid);
        }

        for (int i = 0; i < activeCols.Length; i++)
        {
            activeCols[i] = false;
        }

        foreach (SlideGridObject grid in tileList)
        {
            grid.SetCombineStatus(SlideGridObject.CombineState.Combinable);
            activeCols[grid.GetXPos()] = true;
            TileGrid[grid.GetXPos(), grid.GetYPos()].SetCombineStatus(SlideGridObject.CombineState.Combinable);
        }
    }

    /// <summary>
    /// Row counterpart of FindActiveColumns, used by the horizontal moves.
    /// </summary>
    private void FindActiveRows() {

        for (int i = 0; i < activeRows.Length; i++)
        {
            activeRows[i] = false;
        }

        foreach (SlideGridObject grid in tileList)
        {
            grid.SetCombineStatus(SlideGridObject.CombineState.Combinable);
            activeRows[grid.GetYPos()] = true;
            TileGrid[grid.GetXPos(), grid.GetYPos()].SetCombineStatus(SlideGridObject.CombineState.Combinable);
        }
    }

    /// <summary>
    /// Destroys the tile visuals, empties every cell, rebuilds tileList from
    /// tileInitializationList, then redraws. Terrain, goal markers and blanks stay as they are,
    /// since moves never change them.
    /// </summary>
    private void ResetBoard()
    {
		foreach (GameObject prefab in liveTilePrefabs)
		{
			Destroy(prefab);
		}

		liveTilePrefabs.Clear();

		float tileSize = tilePrefabs[0].GetComponent<RectTransform>().rect.width;

		// initialize all the grid tiles to empty when they are first created.
		for (int i = 0; i < numColumns; i++)
		{
			for (int j = 0; j < numRows; j++)
			{
				TileGrid[i, j].SetEmpty();
				TileGrid[i, j].SetCombineStatus(SlideGridObject.CombineState.Empty);
			}
		}

        // Cleared before the starting list is replayed, so no cell from the previous layout stays
        // tracked.
        tileList.Clear();

		// spawn inital tile objects if inputted in the class
		foreach (SlideTile tile in tileInitializationList)
		{
			TileGrid[tile.x, tile.y].SetContents(tile.tile);
		    TileGrid[tile.x, tile.y].SetCombineStatus(SlideGridObject.CombineState.Combinable);

			tileList.Add(TileGrid[tile.x, tile.y]);
		}

        UpdateImages();

	}

    /// <summary>
    /// Fires OnComplete and detaches both handlers, so PanoController input no longer reaches the
    /// board afterwards.
    /// </summary>
    private void Solved() {
        OnComplete.Invoke();
        if (panoController != null)
        {
            panoController.OnMoveEvent -= HandleMoveInput;
            panoController.OnInteractEvent -= interactHandler;
        }
    }

	#region Move Logic

	/// <summary>
	/// Slides tiles toward column 0, row by row. While i scans upward, lowestFree is the nearest
	/// empty walkable cell a tile can move into, and lowestTile is the last tile placed, the only
	/// one the next tile may merge with. An obstacle resets both. Example row A, empty, A, B: i=0
	/// sets lowestTile 0, i=1 sets lowestFree 1, i=2 merges into cell 0 through Promote, and i=3
	/// moves B into cell 1, leaving promoted A, B, empty, empty.
	/// </summary>
	private void MoveLeft() {
        // Besides marking rows, this resets every tile to Combinable before any merge check.
        FindActiveRows();

        for (int j = 0; j < numRows; j++) {
            if (activeRows[j])
            {
                int lowestFree = -1;
                int lowestTile = -1;
                bool lowestFreeAccessible = false;
                bool lowestTileAccessible = false;

                for (int i = 0; i < numColumns; i++)
                {
                    // The first empty Clear or Goal cell becomes the slide target; continue skips
                    // the tile checks because this cell is empty.
                    if (!lowestFreeAccessible && (Board[i, j] == Grid.Clear || Board[i, j] == Grid.Goal))
                    {
                        if (TileGrid[i, j].GetContents() == SlideGridObject.Tile.Empty)
                        {
                            lowestFree = i;
                            lowestFreeAccessible = true;
                            continue;
                        }
                    }
                    // This is the first tile of the stretch, so there is nothing to merge with. It
                    // either slides to lowestFree or stays, and it becomes lowestTile either way.
                    if (!lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        if (lowestFreeAccessible)
                        {
                            TileGrid[lowestFree, j].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[lowestFree, j].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            // Keeps tileList in step with the move: the emptied source cell leaves
                            // and the filled destination cell joins.
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[lowestFree, j]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            // Finds the next empty walkable cell between the new lowestTile and i;
                            // the cell just vacated lies within this range.
                            for (int lFree = lowestFree; lFree <= i; lFree++)
                            {
                                if (Board[lFree, j] == Grid.Clear || Board[lFree, j] == Grid.Goal)
                                {
                                    if (TileGrid[lFree, j].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lowestTile = i;
                        }

                        lowestTileAccessible = true;
                    }
                    else if (lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        // Merges only when the previous tile is Combinable and holds the same
                        // contents; the merged tile stays at lowestTile and the current cell is
                        // emptied.
                        if (TileGrid[lowestTile, j].GetCombineStatus() == SlideGridObject.CombineState.Combinable 
                            && TileGrid[lowestTile, j].GetContents() == TileGrid[i, j].GetContents())

                        {
                            TileGrid[lowestTile, j].Promote();
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
							// With no free cell recorded, the search starts at lowestTile. For
							// example, in the row A, A, B, the merge at i=1 starts the search at
							// 0, finds cell 1 empty, and B then slides into cell 1 if it differs
							// from the promoted tile.
							for (int lFree = lowestFree < 0 ? lowestTile : lowestFree; lFree <= i; lFree++)
							{
								if (Board[lFree, j] == Grid.Clear || Board[lFree, j] == Grid.Goal)
								{
									if (TileGrid[lFree, j].GetContents() == SlideGridObject.Tile.Empty)
									{
										lowestFree = lFree;
										lowestFreeAccessible = true;
										break;
									}
								}
							}
						}
                        else if (lowestFreeAccessible)
                        {
                            // Contents differ and a free cell lies ahead, so this tile slides
                            // there and becomes the new merge candidate.
                            TileGrid[lowestFree, j].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[lowestFree, j].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[lowestFree, j]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            for (int lFree = lowestFree; lFree <= i; lFree++)
                            {
                                if (Board[lFree, j] == Grid.Clear || Board[lFree, j] == Grid.Goal)
                                {
                                    if (TileGrid[lFree, j].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Contents differ and there is no gap, so the tile stays put and
                            // replaces lowestTile as the merge candidate.
                            lowestTile = i;
                            lowestTileAccessible = true;
                        }

                    } else if (Board[i, j] == Grid.Obstacle) {
                        // An obstacle ends the stretch: later tiles can neither merge with nor
                        // slide past earlier cells. lowestTile keeps its old value but is ignored
                        // until the next tile sets it.
                        lowestTileAccessible = false;
                        lowestFreeAccessible = false;
                        lowestFree = -1;
                    }
                }
            }
        }

        // The board is redrawn and the goals are checked after every accepted input, even when
        // nothing moved.
        UpdateImages();
        CheckSolved();
    }

    /// <summary>
    /// Mirror of MoveLeft that scans from the last column down to 0, so tiles slide toward the
    /// highest column index.
    /// </summary>
    private void MoveRight() {
        FindActiveRows();

        for (int j = 0; j < numRows; j++) {
            if (activeRows[j])
            {
                int lowestFree = -1;
                int lowestTile = -1;
                bool lowestFreeAccessible = false;
                bool lowestTileAccessible = false;

                for (int i = numColumns - 1; i >= 0; i--)
                {
                    if (!lowestFreeAccessible && (Board[i, j] == Grid.Clear || Board[i, j] == Grid.Goal))
                    {
                        if (TileGrid[i, j].GetContents() == SlideGridObject.Tile.Empty)
                        {
                            lowestFree = i;
                            lowestFreeAccessible = true;
                            continue;
                        }
                    }
                    if (!lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        if (lowestFreeAccessible)
                        {
                            TileGrid[lowestFree, j].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[lowestFree, j].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[lowestFree, j]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            // This search runs from lowestFree down to i because this move walks
                            // the columns in decreasing order.
                            for (int lFree = lowestFree; lFree >= i; lFree--)
                            {
                                if (Board[lFree, j] == Grid.Clear || Board[lFree, j] == Grid.Goal)
                                {
                                    if (TileGrid[lFree, j].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lowestTile = i;
                        }

                        lowestTileAccessible = true;
                    }
                    else if (lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        if (TileGrid[lowestTile, j].GetCombineStatus() == SlideGridObject.CombineState.Combinable
                            && TileGrid[lowestTile, j].GetContents() == TileGrid[i, j].GetContents())
                        {
                            TileGrid[lowestTile, j].Promote();
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
							// Uses the same start rule as MoveLeft, but searches downward.
							for (int lFree = lowestFree < 0 ? lowestTile : lowestFree; lFree >= i; lFree--)
							{
								if (Board[lFree, j] == Grid.Clear || Board[lFree, j] == Grid.Goal)
								{
									if (TileGrid[lFree, j].GetContents() == SlideGridObject.Tile.Empty)
									{
										lowestFree = lFree;
										lowestFreeAccessible = true;
										break;
									}
								}
							}
						}
                        else if (lowestFreeAccessible)
                        {
                            TileGrid[lowestFree, j].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[lowestFree, j].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[lowestFree, j]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            for (int lFree = lowestFree; lFree >= i; lFree--)
                            {
                                if (Board[lFree, j] == Grid.Clear || Board[lFree, j] == Grid.Goal)
                                {
                                    if (TileGrid[lFree, j].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lowestTile = i;
                            lowestTileAccessible = true;
                        }

                    } else if (Board[i, j] == Grid.Obstacle) {
                        lowestTileAccessible = false;
                        lowestFreeAccessible = false;
                        lowestFree = -1;
                    }
                }
            }
        }

        UpdateImages();
        CheckSolved();
    }

    /// <summary>
    /// Same algorithm applied to columns: j rises from 0, so tiles slide toward row 0, which is
    /// drawn at the top.
    /// </summary>
    private void MoveUp() {
        // Vertical moves mark columns instead of rows.
        FindActiveColumns();

        for (int i = 0; i < numColumns; i++) {
            if (activeCols[i])
            {
                int lowestFree = -1;
                int lowestTile = -1;
                bool lowestFreeAccessible = false;
                bool lowestTileAccessible = false;

                for (int j = 0; j < numRows; j++)
                {
                    if (!lowestFreeAccessible && (Board[i, j] == Grid.Clear || Board[i, j] == Grid.Goal))
                    {
                        if (TileGrid[i, j].GetContents() == SlideGridObject.Tile.Empty)
                        {
                            lowestFree = j;
                            lowestFreeAccessible = true;
                            continue;
                        }
                    }
                    if (!lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        if (lowestFreeAccessible)
                        {
                            // Here i stays fixed, and lowestFree and lowestTile are row indices.
                            TileGrid[i, lowestFree].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[i, lowestFree].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[i, lowestFree]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            for (int lFree = lowestFree; lFree <= j; lFree++)
                            {
                                if (Board[i, lFree] == Grid.Clear || Board[i, lFree] == Grid.Goal)
                                {
                                    if (TileGrid[i, lFree].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lowestTile = j;
                        }

                        lowestTileAccessible = true;
                    }
                    else if (lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        if (TileGrid[i, lowestTile].GetCombineStatus() == SlideGridObject.CombineState.Combinable
                            && TileGrid[i, lowestTile].GetContents() == TileGrid[i, j].GetContents())
                        {
                            TileGrid[i, lowestTile].Promote();
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
							for (int lFree = lowestFree < 0 ? lowestTile : lowestFree; lFree <= j; lFree++)
							{
								if (Board[i, lFree] == Grid.Clear || Board[i, lFree] == Grid.Goal)
								{
									if (TileGrid[i, lFree].GetContents() == SlideGridObject.Tile.Empty)
									{
										lowestFree = lFree;
										lowestFreeAccessible = true;
										break;
									}
								}
							}
						}
                        else if (lowestFreeAccessible)
                        {
                            TileGrid[i, lowestFree].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[i, lowestFree].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[i, lowestFree]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            for (int lFree = lowestFree; lFree <= j; lFree++)
                            {
                                if (Board[i, lFree] == Grid.Clear || Board[i, lFree] == Grid.Goal)
                                {
                                    if (TileGrid[i, lFree].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lowestTile = j;
                            lowestTileAccessible = true;
                        }

                    } else if (Board[i, j] == Grid.Obstacle) {
                        lowestTileAccessible = false;
                        lowestFreeAccessible = false;
                        lowestFree = -1;
                    }
                }
            }
        }

        UpdateImages();
        CheckSolved();
    }

    /// <summary>
    /// Column slide toward the last row, the bottom edge on screen, scanning j downward; the logs
    /// trace the four trackers at each step.
    /// </summary>
    private void MoveDown() {
        FindActiveColumns();

        for (int i = 0; i < numColumns; i++) {
            if (activeCols[i])
            {
                int lowestFree = -1;
                int lowestTile = -1;
                bool lowestFreeAccessible = false;
                bool lowestTileAccessible = false;

                for (int j = numRows - 1; j >= 0; j--)
                {
                    Debug.Log("lowest free + " + lowestFree);
                    Debug.Log("lowest free accessible + " + lowestFreeAccessible);
                    Debug.Log("lowest tile + " + lowestTile);
                    Debug.Log("lowest tile accessible + " + lowestTileAccessible);
                    if (!lowestFreeAccessible && (Board[i, j] == Grid.Clear || Board[i, j] == Grid.Goal))
                    {
                        if (TileGrid[i, j].GetContents() == SlideGridObject.Tile.Empty)
                        {
                            lowestFree = j;
                            lowestFreeAccessible = true;
                            continue;
                        }
                    }
                    if (!lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        if (lowestFreeAccessible)
                        {
                            TileGrid[i, lowestFree].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[i, lowestFree].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[i, lowestFree]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            for (int lFree = lowestFree; lFree >= j; lFree--)
                            {
                                if (Board[i, lFree] == Grid.Clear || Board[i, lFree] == Grid.Goal)
                                {
                                    if (TileGrid[i, lFree].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lowestTile = j;
                        }

                        lowestTileAccessible = true;
                    }
                    else if (lowestTileAccessible && TileGrid[i, j].GetContents() != SlideGridObject.Tile.Empty)
                    {
                        if (TileGrid[i, lowestTile].GetCombineStatus() == SlideGridObject.CombineState.Combinable 
                            && TileGrid[i, lowestTile].GetContents() == TileGrid[i, j].GetContents())
                        {
                            TileGrid[i, lowestTile].Promote();
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
							for (int lFree = lowestFree < 0 ? lowestTile : lowestFree; lFree >= j; lFree--)
							{
								if (Board[i, lFree] == Grid.Clear || Board[i, lFree] == Grid.Goal)
								{
									if (TileGrid[i, lFree].GetContents() == SlideGridObject.Tile.Empty)
									{
										lowestFree = lFree;
										lowestFreeAccessible = true;
										break;
									}
								}
							}
						}
                        else if (lowestFreeAccessible)
                        {
                            TileGrid[i, lowestFree].SetContents(TileGrid[i, j].GetContents());
                            TileGrid[i, lowestFree].SetCombineStatus(TileGrid[i, j].GetCombineStatus());
                            TileGrid[i, j].SetEmpty();
                            tileList.Remove(TileGrid[i, j]);
                            tileList.Add(TileGrid[i, lowestFree]);
                            lowestFreeAccessible = false;
                            lowestTile = lowestFree;
                            for (int lFree = lowestFree; lFree >= j; lFree--)
                            {
                                if (Board[i, lFree] == Grid.Clear || Board[i, lFree] == Grid.Goal)
                                {
                                    if (TileGrid[i, lFree].GetContents() == SlideGridObject.Tile.Empty)
                                    {
                                        lowestFree = lFree;
                                        lowestFreeAccessible = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lowestTile = j;
                            lowestTileAccessible = true;
                        }

                    }
                    else if (Board[i, j] == Grid.Obstacle)
                    {
                        lowestTileAccessible = false;
                        lowestFreeAccessible = false;
                        lowestFree = -1;
                    }
                }
            }
        }

        UpdateImages();
        CheckSolved();
    }

	/// <summary>
	/// Rebuilds the whole tile layer: every old tile object is destroyed, and one new object is
	/// created per tileList entry.
	/// </summary>
	private void UpdateImages() {

        // delete all live tiles
        foreach (GameObject prefab in liveTilePrefabs)
        {
            Destroy(prefab);
        }

        liveTilePrefabs.Clear();

		// draw tiles
		float tileSize = tilePrefabs[0].GetComponent<RectTransform>().rect.width;

		foreach (SlideGridObject grid in tileList)
		{
			// The contents cast to int selects the prefab; for example, a tile whose enum value is
			// 2 uses tilePrefabs[2].
			GameObject newGridTile = Instantiate(tilePrefabs[(int)grid.GetContents()], canvas.transform);

			// Uses the same position mapping as the static layer, but offsets by upperBoard's
			// height.
			newGridTile.transform.position =
				new Vector3(grid.GetXPos() * tileSize, grid.GetYPos() * -tileSize + upperBoard.GetComponent<RectTransform>().rect.height, 0f);

            liveTilePrefabs.Add(newGridTile);
		}
	}

    /// <summary>
    /// Counts goals whose cell holds exactly the goal tier, stopping at the first one that does
    /// not; the puzzle is solved when all goals match. With an empty goal list, 0 equals Count 0,
    /// so any move triggers Solved.
    /// </summary>
    private void CheckSolved()
    {
        int goalTileCount = 0;

        foreach (GoalObjects goal in goalLocations)
        {
            if (TileGrid[goal.x, goal.y].GetContents() == goal.tier)
                goalTileCount++;
            else
                break;
        }

        if (goalTileCount == goalLocations.Count)
        {
            Solved();
        }
	}
	#endregion
}
