/*
 * Tests the slide puzzle, driven by Move lines, and the Padlock scene. Board state is read from
 * the grid's private TileGrid array through Field, and Drawn counts the TileCanvas children as the
 * tile views shown. Lane replaces the scene's layout with a single row or column before the grid
 * starts, so merge and obstacle rules can be checked on a lane the test lays out. A solved board
 * loads Padlock, and the opened padlock loads Interior.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Tile = SlideGridObject.Tile;

namespace Tests
{
    /// <summary>
    /// The slide puzzle driven by its PanoController, and the padlock.
    /// </summary>
    public class PuzzleTests : Play
    {
        private const Tile E = Tile.Empty;

        private static SlidePuzzleGrid Grid => Get<SlidePuzzleGrid>("SlidePuzzle");

        /// <summary>
        /// The first index is the column x, the second the row y.
        /// </summary>
        private static Tile At(int x, int y) => ((SlideGridObject[,])Field(Grid, "TileGrid"))[x, y].GetContents();

        /// <summary>
        /// A column lane is read as (0, i) and a row lane as (i, 0), for i from 0 up to count - 1.
        /// </summary>
        private static Tile[] Cells(bool column, int count) => Enumerable.Range(0, count).Select(i => column ? At(0, i) : At(i, 0)).ToArray();

        private static int Drawn => Commands.Find("TileCanvas").transform.childCount;

        /// <summary>
        /// Loads the slide puzzle scene and, before it starts, sets its grid up with one row, or
        /// with one column.
        /// </summary>
        private void Lane(bool column, Tile[] tiles, params int[] obstacles)
        {
            // There is no wait here, so the sizes, tiles and obstacles below are set before the
            // grid starts. The final wait lets it start with them.
            Run("call TitleMenu TitleSettingsMenu LoadGame SlidePuzzle");
            Inspector.Set(Grid, "numColumns", column ? 1 : tiles.Length);
            Inspector.Set(Grid, "numRows", column ? tiles.Length : 1);
            // Empty cells get no entry. Obstacles take only an index, with the other coordinate
            // fixed at 0.
            Grid.tileInitializationList = Enumerable.Range(0, tiles.Length).Where(i => tiles[i] != E)
                .Select(i => new SlidePuzzleGrid.SlideTile { x = column ? 0 : i, y = column ? i : 0, tile = tiles[i] }).ToList();
            Grid.obstacleLocations = obstacles.Select(i => new SlidePuzzleGrid.Obstacles { x = column ? 0 : i, y = column ? i : 0 }).ToList();
            Grid.goalLocations.Clear();
            Run("wait 0.06");
        }

        [Fact]
        public void MovesSlideStopAtObstaclesWaitTheirTurnResetAndSolve()
        {
            Load("SlidePuzzle");
            // Each move is an input followed by Move 0 0. After this one, three tiles are drawn.
            Run("Move 0 -1", "Move 0 0");
            Assert.Equal((Tile.Tier1, Tile.Tier2, Tile.Tier1, E), (At(0, 2), At(0, 3), At(2, 1), At(2, 0)));
            Assert.Equal(3, Drawn);
            // A second move given at once is ignored, so the tile at (2, 1) does not change.
            Run("Move 1 0", "Move 0 0");
            Assert.Equal(Tile.Tier1, At(2, 1));

            // Interact resets the board, and after 0.3 s a right move leaves Tier2 tiles at (3, 0)
            // and (1, 2), with only two tiles drawn.
            Run("Interact", "wait 0.3", "Move 1 0", "Move 0 0");
            Assert.Equal((Tile.Tier2, E, Tile.Tier2), (At(3, 0), At(0, 0), At(1, 2)));
            Assert.Equal(2, Drawn);
            // A left move leaves (3, 0) in place. One second later Padlock loads.
            Run("wait 0.3", "Move -1 0", "Move 0 0");
            Assert.Equal(Tile.Tier2, At(3, 0));
            Run("wait 1");
            Assert.Equal("Padlock", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SolvingNeedsEveryGoal()
        {
            Load("SlidePuzzle");
            // Here (3, 0) holds a Tier2 but (1, 2) is empty, so the scene stays SlidePuzzle.
            Run("Move 0 1", "Move 0 0", "wait 0.3", "Move 1 0", "Move 0 0", "wait 1.1");

            Assert.Equal((Tile.Tier2, E), (At(3, 0), At(1, 2)));
            Assert.Equal("SlidePuzzle", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AMergedTileDoesNotMergeAgainInTheSameMove()
        {
            // Four Tier1 tiles moved left become [Tier2, Tier2, E, E]. The new Tier2s do not merge
            // with each other in the same move.
            Lane(false, new[] { Tile.Tier1, Tile.Tier1, Tile.Tier1, Tile.Tier1 });
            Run("Move -1 0", "Move 0 0");

            Assert.Equal(new[] { Tile.Tier2, Tile.Tier2, E, E }, Cells(false, 4));
        }

        /// <summary>
        /// A gap, an obstacle, two equal tiles and another tile, in the order the move meets them.
        /// </summary>
        [Theory]
        [InlineData("Move -1 0", false, false)]
        [InlineData("Move 1 0", false, true)]
        [InlineData("Move 0 1", true, false)]
        [InlineData("Move 0 -1", true, true)]
        public void ATileNeverPassesAnObstacleAfterAMerge(string move, bool column, bool towardTheEnd)
        {
            // With the obstacle at index 1 and a move toward index 0, the Tier1 pair merges and
            // stops at 2, next to the obstacle. The Tier2 slides to 3, giving [E, E, Tier2, Tier2,
            // E], and the obstacle cell reads as empty.
            Tile[] lane = { E, E, Tile.Tier1, Tile.Tier1, Tile.Tier2 };
            Tile[] expected = { E, E, Tile.Tier2, Tile.Tier2, E };
            if (towardTheEnd)
            {
                // Reversing both arrays mirrors the lane for a move toward the far end, and the
                // obstacle moves to index 5 - 1 - 1 = 3.
                System.Array.Reverse(lane);
                System.Array.Reverse(expected);
            }
            Lane(column, lane, towardTheEnd ? 3 : 1);
            Run(move, "Move 0 0");

            Assert.Equal(expected, Cells(column, 5));
        }

        [Fact]
        public void PadlockPicksAWheelAndTurnsItWithItsNeighboursUntilItOpens()
        {
            Load("Padlock");
            // The close-up puts the camera at (0, 0, -2).
            Run("call MainCamera TempPadlockCam ChangePosition CloseUp");
            Assert.Equal(new Vector3(0f, 0f, -2f), Commands.Find("MainCamera").transform.position);

            // A left input marks Wheel0 Highlighted and leaves Wheel1 Default.
            Run("axis Horizontal -1", "axis Horizontal 0");
            Assert.Equal(("Highlighted", "Default"), (Get<Renderer>("Wheel0").material.name, Get<Renderer>("Wheel1").material.name));
            // One downward turn opens the lock, and after 1.1 s Interior loads.
            Run("wait 0.6", "axis Vertical -1", "axis Vertical 0", "wait 1.1");
            Assert.Equal("Interior", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SelectionAndTurnsWrapAndAnEndWheelTurnsOneNeighbour()
        {
            Load("Padlock");
            // Two right inputs, 0.6 s apart, land on Wheel0, and one left input from there lands
            // on Wheel2.
            Run("axis Horizontal 1", "axis Horizontal 0", "wait 0.6", "axis Horizontal 1", "axis Horizontal 0");
            Assert.Equal("Highlighted", Get<Renderer>("Wheel0").material.name);
            Run("wait 0.6", "axis Horizontal -1", "axis Horizontal 0");
            Assert.Equal("Highlighted", Get<Renderer>("Wheel2").material.name);

            Run("wait 0.6", "axis Vertical 1", "axis Vertical 0");
            // After one upward turn of the end wheel Wheel2, the expected CurrentRotation values
            // for Wheel0 to Wheel2 are 1, -1 and 1.
            Assert.Equal(new[] { 1, -1, 1 }, Enumerable.Range(0, 3).Select(i => Get<PadlockWheel>("Wheel" + i).CurrentRotation));
        }
    }
}
