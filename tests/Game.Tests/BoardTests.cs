/*
 * Plays level boards through the shared TestGame helpers (Play, Drag, RunUntilStill, PlayerLoop)
 * and reads the result straight from the GridManager: the middle piece of each cell in m_grids,
 * the target manager's steps, score and colour targets, and the pieces' transforms. Cells are (x,
 * y) with y rising upward: pieces fall from y to y - 1 and new ones enter at row 7. Some tests
 * skip the drag and call the manager or ConnectedGraphs directly. The private helpers check a
 * board at rest (ColumnsStill, AssertBoardFullAndInPlace) or look for lines and moves in a plain
 * 12 x 9 array of colour names (HasLine, HasMove).
 */
using System;
using System.Collections.Generic;
using System.IO;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The board loop of a level on the player loop: swap, match, crush, fall, refill and rest.
    // Each test starts the game as the player does, enters the game scene with a level and plays
    // swaps through the pieces' drag handler.
    public class BoardTests
    {
        public BoardTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own empty save
            // folder under the temp path and saves written by one test are not read by the next.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "BoardTests_" + Guid.NewGuid().ToString("N"));
        }


        /// <summary>
        /// Colour name of the middle piece in cell (x, y), or null when the cell has no middle
        /// piece, so an empty cell never equals a colour in the asserts.
        /// </summary>
        private static string Color(GridManager manager, int x, int y)
        {
            BasePiece piece = manager.m_grids[x, y].middlePiece;
            return piece != null ? piece.pieceColor : null;
        }

        [Fact]
        public void ASwapThatMatchesCrushesScoresAndSpendsAStep()
        {
            GridManager manager = Play(1);
            // Read before the swap so the checks below compare against the level's own starting
            // values rather than fixed numbers.
            int steps = manager.targetManager.getStep();
            int redLeft = manager.targetManager.GetTargetNum("red").leftValue;
            Assert.Equal("yellow", Color(manager, 7, 1));
            Assert.Equal("red", Color(manager, 7, 2));

            // Up from (7, 1): the red comes down beside the two reds at (5, 1) and (6, 1).
            Drag(7, 1, 0, 1);
            RunUntilStill(manager);

            Assert.Equal(steps - 1, manager.targetManager.getStep());
            // Checked with >= and <= because cascades after the refill may score and crush more;
            // the swap's own three reds give the minimum.
            Assert.True(manager.targetManager.getScore() >= 3 * Constants.score_normal_piece);
            Assert.True(manager.targetManager.GetTargetNum("red").leftValue <= redLeft - 3);
            AssertBoardFullAndInPlace(manager);
        }

        [Fact]
        public void ASwapThatMakesNoLineSwapsBack()
        {
            GridManager manager = Play(1);
            int steps = manager.targetManager.getStep();
            BasePiece left = manager.m_grids[2, 7].middlePiece;
            BasePiece right = manager.m_grids[3, 7].middlePiece;

            Drag(2, 7, 1, 0);
            // At 0.1 s the grid already holds the swapped pieces (left at (3, 7)), so the swap is
            // made in m_grids first and undone only once no line is found.
            PlayerLoop.Run(0.1f);
            Assert.Same(left, manager.m_grids[3, 7].middlePiece);
            RunUntilStill(manager);

            Assert.Same(left, manager.m_grids[2, 7].middlePiece);
            Assert.Same(right, manager.m_grids[3, 7].middlePiece);
            // A swap that is undone spends no step and scores nothing.
            Assert.Equal(steps, manager.targetManager.getStep());
            Assert.Equal(0, manager.targetManager.getScore());
            AssertBoardFullAndInPlace(manager);
        }

        [Fact]
        public void PiecesAboveFallIntoTheGapsAndNewOnesDropInFromTheTop()
        {
            GridManager manager = Play(1);
            // After the swap up from (7, 1), row 1 of columns 5 to 7 is crushed.
            Dictionary<BasePiece, Point> above = new Dictionary<BasePiece, Point>();
            // Maps each piece above row 1 in columns 5 to 7 to the cell it holds before the swap;
            // after the crush each should stand one row lower.
            for (int x = 5; x <= 7; x++)
            {
                for (int y = 2; y <= 7; y++)
                {
                    above[manager.m_grids[x, y].middlePiece] = new Point(x, y);
                }
            }
            // The swap changes column 7: the red moves from (7, 2) down to (7, 1) and is crushed,
            // so it leaves the map, while the yellow moves from (7, 1) up to (7, 2) and is entered
            // there, one row above where it comes to rest.
            above.Remove(manager.m_grids[7, 2].middlePiece);
            above[manager.m_grids[7, 1].middlePiece] = new Point(7, 2);

            Drag(7, 1, 0, 1);
            bool gap = false;
            // Steps one frame at a time, up to 600 frames, so the test can catch the gap at (5, 1)
            // while the crushed row is empty; it stops once a gap has been seen and columns 5 to 7
            // are full and still again.
            for (int frame = 0; frame < 600; frame++)
            {
                PlayerLoop.Frame();
                gap |= manager.m_grids[5, 1].middlePiece == null;
                if (gap && ColumnsStill(manager, 5, 7))
                {
                    break;
                }
            }
            Assert.True(gap);
            Assert.True(ColumnsStill(manager, 5, 7));

            foreach (KeyValuePair<BasePiece, Point> piece in above)
            {
                // Each remembered piece is the same object one row down, and its own y field
                // agrees with the cell it is in.
                Assert.Same(piece.Key, manager.m_grids[piece.Value.x, piece.Value.y - 1].middlePiece);
                Assert.Equal(piece.Value.y - 1, piece.Key.y);
            }
            for (int x = 5; x <= 7; x++)
            {
                // The three crushed cells are made up by new pieces entering at row 7, so the top
                // cell of each column holds a piece not recorded before, with a real colour.
                BasePiece top = manager.m_grids[x, 7].middlePiece;
                Assert.False(above.ContainsKey(top));
                Assert.True(Common.isStringAColor(top.pieceColor));
            }
        }

        [Fact]
        public void ABoardWithNoMoveLeftIsRefreshed()
        {
            // Level 901 (test data) starts with four colours on a 4 x 4 board where no swap lines
            // up three.
            GridManager manager = Play(901);

            // Same 12 x 9 size that HasLine and HasMove scan; cells outside the 4 x 4 board at x 4
            // to 7, y 3 to 6 stay null and both helpers skip them.
            string[,] colors = new string[12, 9];
            Dictionary<string, int> counts = new Dictionary<string, int>();
            for (int x = 4; x <= 7; x++)
            {
                for (int y = 3; y <= 6; y++)
                {
                    colors[x, y] = Color(manager, x, y);
                    counts[colors[x, y]] = counts.ContainsKey(colors[x, y]) ? counts[colors[x, y]] + 1 : 1;
                }
            }
            // Four colours of four pieces each fill all sixteen cells; with no line standing but
            // at least one swap that makes one, the board the player gets is playable.
            Assert.Equal(4, counts.Count);
            Assert.All(counts.Values, n => Assert.Equal(4, n));
            Assert.False(HasLine(colors));
            Assert.True(HasMove(colors));
            Assert.Equal(10, manager.targetManager.getStep());
            AssertBoardFullAndInPlace(manager);
        }

        [Fact]
        public void ALineOfThreeInARowOrAColumnIsAGroupOfShapeThree()
        {
            GridManager manager = Play(1);
            // Rebuild(x, y, false) gathers the line through (x, y) into getGraph and sets shape;
            // at the start (6, 1) is in no line, so the group is empty.
            ConnectedGraphs graph = new ConnectedGraphs();
            graph.Rebuild(6, 1, false);
            Assert.Empty(graph.getGraph());

            // Level 1: the red at (7, 2) comes down beside the reds at (5, 1) and (6, 1); the
            // purple at (4, 2) goes up below the purples at (4, 4) and (4, 5).
            manager.switchTwoPieces(manager.m_grids[7, 1].middlePiece, manager.m_grids[7, 2].middlePiece);
            // switchTwoPieces is called directly instead of dragging, and both lines are still
            // standing when Rebuild looks at them.
            manager.switchTwoPieces(manager.m_grids[4, 2].middlePiece, manager.m_grids[4, 3].middlePiece);

            graph.Rebuild(6, 1, false);
            Assert.Equal(ConnectedGraphs.SHAPE_3, graph.shape);
            // The group lists the start cell first, then its neighbour on the lower side (x - 1
            // here), then the higher one; the column case below keeps the same order in y: (4, 4),
            // (4, 3), (4, 5).
            Assert.Equal(new[] { new Vector2(6, 1), new Vector2(5, 1), new Vector2(7, 1) }, graph.getGraph());

            graph.Rebuild(4, 4, false);
            Assert.Equal(ConnectedGraphs.SHAPE_3, graph.shape);
            Assert.Equal(new[] { new Vector2(4, 4), new Vector2(4, 3), new Vector2(4, 5) }, graph.getGraph());
        }

        [Fact]
        public void ACellOffTheBoardHoldsNothingToMatch()
        {
            GridManager manager = Play(1);

            // (0, 0) is off level 1's board, so its cell is disabled and one the match code need
            // not compute.
            Assert.False(manager.m_grids[0, 0].enabled);
            Assert.True(manager.m_grids[0, 0].isNoNeedToCompute());
        }

        [Fact]
        public void ACellOffTheBoardTurnedOnGetsItsTile()
        {
            GridManager manager = Play(1);
            Grid grid = manager.m_grids[0, 0];

            // refreshGrid(true) turns the cell on; it then gets a tile object placed at
            // Common.getGridPosition for that cell.
            grid.refreshGrid(true);

            Assert.NotNull(grid.getGameObject());
            Assert.Equal(Common.getGridPosition(0, 0), grid.getGameObject().transform.position);
        }

        [Fact]
        public void ACascadeAfterASwapPutsTheSpecialOfAnLOnItsCorner()
        {
            // A real swap and rest first, so the board is settled before colours are painted over
            // it.
            GridManager manager = Play(1);
            Drag(7, 1, 0, 1);
            RunUntilStill(manager);
            // An orange L with its corner at (4, 3), as a cascade may leave it.
            foreach (Point cell in new[] { new Point(2, 3), new Point(3, 3), new Point(4, 3), new Point(4, 4), new Point(4, 5) })
            {
                manager.m_grids[cell.x, cell.y].middlePiece.pieceColor = "orange";
            }

            // Forgets the pieces of the last swap, so the match below has no swapped piece to hold
            // the special and it goes where the shape puts it, as after a cascade.
            manager.cleanSavedSwitchPiece();
            manager.getMatchResult();

            // An L of five counts as SHAPE_CROSS and its special lands on the corner (4, 3); an
            // end of the L such as (2, 3) gets none.
            Assert.Equal(ConnectedGraphs.SHAPE_CROSS, ((NormalPiece)manager.m_grids[4, 3].middlePiece).specialType);
            Assert.Equal(string.Empty, ((NormalPiece)manager.m_grids[2, 3].middlePiece).specialType);
        }

        [Fact]
        public void ABoughtStartBombGoesOnTheOnlyNormalPieceOfAWideBoardOrNowhere()
        {
            GridManager manager = Play(1);
            // Every cell in columns 2 to 8, rows 1 to 7 gets a "coom" top piece, so no normal
            // piece is left uncovered for the bought bomb.
            for (int x = 2; x <= 8; x++)
            {
                for (int y = 1; y <= 7; y++)
                {
                    manager.m_grids[x, y].topPiece = PieceCreater.createPieceByConfigName("coom", x, y);
                }
            }
            manager.isBuyBombStartItem = true;
            // With nowhere to go, no bomb is placed and the bought flag is cleared all the same.
            manager.initOpeningByItem();
            Assert.Empty(manager.GetPieceList(piece => piece.name == "bomb"));
            Assert.False(manager.isBuyBombStartItem);

            // Uncovering only (8, 7), at the wide board's right edge, leaves one candidate, and
            // the bomb becomes its middle piece.
            manager.m_grids[8, 7].topPiece = null;
            manager.isBuyBombStartItem = true;
            manager.initOpeningByItem();
            Assert.Equal("bomb", manager.m_grids[8, 7].middlePiece.name);
        }

        /// <summary>
        /// True only when every cell in rows 1 to 7 of columns fromX to toX has a middle piece and
        /// none is still dropping; an empty cell counts as not still.
        /// </summary>
        private static bool ColumnsStill(GridManager manager, int fromX, int toX)
        {
            for (int x = fromX; x <= toX; x++)
            {
                for (int y = 1; y <= 7; y++)
                {
                    BasePiece piece = manager.m_grids[x, y].middlePiece;
                    if (piece == null || piece.isDroping)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For every cell the level marks valid: a piece must be there, not dropping, with x and y
        /// fields matching the cell, and its object within 0.001 of Common.getPiecePosition in x
        /// and y; z is not compared.
        /// </summary>
        private static void AssertBoardFullAndInPlace(GridManager manager)
        {
            Level level = manager.level;
            for (int x = 0; x < level.getColumn(); x++)
            {
                for (int y = 0; y < level.getRow(); y++)
                {
                    if (!level.isValid(x, y))
                    {
                        continue;
                    }
                    BasePiece piece = manager.m_grids[x, y].middlePiece;
                    Assert.NotNull(piece);
                    Assert.False(piece.isDroping);
                    Assert.Equal(x, piece.x);
                    Assert.Equal(y, piece.y);
                    Vector3 cell = Common.getPiecePosition(x, y);
                    Vector3 at = piece.getGameObject().transform.position;
                    Assert.True(Mathf.Abs(cell.x - at.x) < 0.001f && Mathf.Abs(cell.y - at.y) < 0.001f, "piece at " + x + "," + y + " stands at " + at);
                }
            }
        }

        /// <summary>
        /// Checks each non-null cell for two equal names to its right or above it; any line has a
        /// lowest or leftmost cell, so these two directions find every line, and the bounds checks
        /// keep x + 2 and y + 2 inside the 12 x 9 array.
        /// </summary>
        private static bool HasLine(string[,] colors)
        {
            for (int x = 0; x < 12; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    string c = colors[x, y];
                    if (c == null)
                    {
                        continue;
                    }
                    if (x + 2 < 12 && colors[x + 1, y] == c && colors[x + 2, y] == c)
                    {
                        return true;
                    }
                    if (y + 2 < 9 && colors[x, y + 1] == c && colors[x, y + 2] == c)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tries each pair of neighbours once: d = 0 pairs (x, y) with (x + 1, y) and d = 1 pairs
        /// it with (x, y + 1); pairs with an empty cell are skipped. Each trial swap is undone
        /// before its result is used, so the array is unchanged when the method returns, true or
        /// false.
        /// </summary>
        private static bool HasMove(string[,] colors)
        {
            for (int x = 0; x < 12; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    for (int d = 0; d < 2; d++)
                    {
                        int tx = x + 1 - d;
                        int ty = y + d;
                        if (tx >= 12 || ty >= 9 || colors[x, y] == null || colors[tx, ty] == null)
                        {
                            continue;
                        }
                        string t = colors[x, y];
                        colors[x, y] = colors[tx, ty];
                        colors[tx, ty] = t;
                        bool line = HasLine(colors);
                        colors[tx, ty] = colors[x, y];
                        colors[x, y] = t;
                        if (line)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
