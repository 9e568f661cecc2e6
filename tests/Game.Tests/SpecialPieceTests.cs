/*
 * Plays fixed levels through TestGame's Play, Drag, RunUntilStill and PointerInput, then reads
 * GridManager's cells, its TargetManager and the main state machine to check what special pieces
 * do. The constructor gives each test an empty save folder of its own. OnBoard is the test for
 * removal used throughout: a piece counts as gone once no cell's middlePiece refers to it. Tests
 * that watch states step frame by frame under a cap, so a stuck state machine ends the loop
 * instead of hanging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // Special pieces on the player loop: made by matches of more than three, set off by a tap,
    // combined by a swap, and spent by the end bonus. Levels 10 to 19 hold the fixed starts.
    public class SpecialPieceTests
    {
        public SpecialPieceTests()
        {
            // The "N" format writes the Guid as 32 hex digits with no dashes, which gives each
            // test instance its own folder under the temp path.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "SpecialPieceTests_" + Guid.NewGuid().ToString("N"));
        }


        /// <summary>
        /// Checks by reference over every cell and skips null cells. A piece that has only moved to
        /// another cell still counts as on the board.
        /// </summary>
        private static bool OnBoard(GridManager manager, BasePiece piece)
        {
            foreach (Grid grid in manager.m_grids)
            {
                if (grid != null && grid.middlePiece == piece)
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void EachShapeMakesItsSpecialWhereTheSwapLanded()
        {
            // Level 10 a line of four, 11 an L, 12 a line of five.
            object[][] cases =
            {
                new object[] { 10, 5, 1, 0, 1, 5, 1, "Little" },
                new object[] { 11, 5, 1, -1, 0, 4, 1, "Small" },
                new object[] { 12, 4, 1, 0, 1, 4, 1, "rainbow" },
            };
            // Each row holds the level, the cell dragged (x, y), the drag direction (dx, dy), the
            // cell where the special must appear, and its PieceTable prefab name. For example,
            // level 10 drags (5, 1) up by (0, 1) and expects "Little" at (5, 1).
            foreach (object[] c in cases)
            {
                GridManager manager = Play((int)c[0]);
                Drag((int)c[1], (int)c[2], (int)c[3], (int)c[4]);
                RunUntilStill(manager);

                BasePiece special = manager.m_grids[(int)c[5], (int)c[6]].middlePiece;
                // The special's id indexes PieceTable. isStringASpecial on its object name
                // confirms the game counts it as special, not only that the prefab matches.
                Assert.Equal((string)c[7], TSingleton<TableDB>.Singleton.PieceTable[special.id].m_PiecePrefab);
                Assert.True(Common.isStringASpecial(special.name));
            }
        }

        [Fact]
        public void ASpecialTappedTwiceCrushesTheDiamondItsSizeNames()
        {
            // Level 17: a middle bomb at (5, 4) reaches three cells, counted along the rows and
            // columns; (2, 1) is six away.
            GridManager manager = Play(17);
            // The step count before the taps. Setting the bomb off must cost exactly one step.
            int steps = manager.targetManager.getStep();
            BasePiece bomb = manager.m_grids[5, 4].middlePiece;
            Assert.Equal(13, bomb.id);
            List<BasePiece> inReach = new List<BasePiece>();
            // Scans the 7 x 7 square round (5, 4) and keeps cells at row-plus-column distance 3 or
            // less. That is 1 + 3 + 5 + 7 + 5 + 3 + 1 = 25 cells, the bomb included.
            for (int x = 2; x <= 8; x++)
            {
                for (int y = 1; y <= 7; y++)
                {
                    if (Mathf.Abs(x - 5) + Mathf.Abs(y - 4) <= 3)
                    {
                        inReach.Add(manager.m_grids[x, y].middlePiece);
                    }
                }
            }
            BasePiece far = manager.m_grids[2, 1].middlePiece;

            // After the first tap and one frame the bomb must still be on the board, so a single
            // tap does not set it off. The second tap does.
            Assert.True(PointerInput.Click(bomb.getGameObject()));
            PlayerLoop.Frame();
            Assert.True(OnBoard(manager, bomb));
            Assert.True(PointerInput.Click(bomb.getGameObject()));
            RunUntilStill(manager);

            Assert.Equal(25, inReach.Count);
            Assert.All(inReach, piece => Assert.False(OnBoard(manager, piece)));
            // (2, 1) lies 3 + 3 = 6 away, so the very same piece must still be in that cell.
            Assert.Same(far, manager.m_grids[2, 1].middlePiece);
            Assert.Equal(steps - 1, manager.targetManager.getStep());
        }

        [Fact]
        public void TwoBombsSwappedBlastTheFiveByFiveRoundThem()
        {
            // Level 13: a little and a small bomb side by side at (4, 4) and (5, 4). The corners of
            // the 5 x 5 round (5, 4) lie beyond the reach of either bomb alone.
            GridManager manager = Play(13);
            // Both corners lie two columns and two rows from (5, 4), at distance 4.
            BasePiece corner = manager.m_grids[7, 6].middlePiece;
            BasePiece otherCorner = manager.m_grids[3, 2].middlePiece;

            Drag(4, 4, 1, 0);
            // One second after the swap, both corners must already be marked isCrushing, before
            // the board settles.
            PlayerLoop.Run(1f);
            Assert.True(corner.isCrushing);
            Assert.True(otherCorner.isCrushing);
            RunUntilStill(manager);

            Assert.False(OnBoard(manager, corner));
            Assert.False(OnBoard(manager, otherCorner));
        }

        [Fact]
        public void ACrushedColoringPieceLeavesTheBoardAfterItsColours()
        {
            GridManager manager = Play(14);
            Grid grid = manager.m_grids[6, 2];
            // Destroy removes the old piece's object, and the next line puts a new red Coloring
            // straight into the cell without any game move.
            UnityEngine.Object.Destroy(grid.middlePiece.getGameObject());
            ClientCore.MatchGame.Piece.Coloring coloring = new ClientCore.MatchGame.Piece.Coloring(6, 2, "red");
            grid.middlePiece = coloring;

            // Five seconds after onCrush, the coloring must be off the board and
            // runningSpecialCount back at 0, so the special run it started has been counted down.
            coloring.onCrush("Special");
            PlayerLoop.Run(5f);

            Assert.False(OnBoard(manager, coloring));
            Assert.Equal(0, manager.runningSpecialCount);
        }

        [Fact]
        public void ARainbowSwappedWithAPieceCrushesEveryPieceOfItsColour()
        {
            // Level 14: a rainbow at (4, 4) beside a red at (5, 4).
            GridManager manager = Play(14);
            // The reds and the red goal's leftValue are taken before the swap.
            List<BasePiece> reds = manager.GetPieceList(piece => piece.pieceColor == "red");
            int redLeft = manager.targetManager.GetTargetNum("red").leftValue;

            Drag(4, 4, 1, 0);
            PlayerLoop.Run(1f);
            RunUntilStill(manager);

            Assert.All(reds, piece => Assert.False(OnBoard(manager, piece)));
            // The goal must drop by at least the number of reds captured. Reds that fall in and
            // are crushed afterwards can lower it further.
            Assert.True(manager.targetManager.GetTargetNum("red").leftValue <= redLeft - reds.Count);
        }

        [Fact]
        public void TheFullEnergyBarsRainbowLeavesTheBoardToTakeSwaps()
        {
            // Level 10, idle long enough for the move hint to pulse, then the energy bar filled.
            GridManager manager = Play(10);
            PlayerLoop.Run(6f);
            for (int i = 0; i < 5; i++)
            {
                SROptions.Current.AddEngrey();
            }
            RunUntilStill(manager);
            // Exactly one piece whose object is named "rainbow" must be on the board once the bar
            // is full.
            Assert.Single(manager.GetPieceList(piece => piece.getGameObject().name == "rainbow"));

            // (5, 1) up lines up four reds.
            Drag(5, 1, 0, 1);
            RunUntilStill(manager);
            // The first swap leaves 19 steps. After the rainbow's own swap 18 remain, so the
            // rainbow uses up a step.
            Assert.Equal(19, manager.targetManager.getStep());

            BasePiece rainbow = manager.GetPieceList(piece => piece.getGameObject().name == "rainbow")[0];
            // Drags the rainbow right, or left when it sits at column 8 or beyond.
            Drag(rainbow.x, rainbow.y, rainbow.x < 8 ? 1 : -1, 0);
            PlayerLoop.Run(1f);
            RunUntilStill(manager);
            Assert.Equal(18, manager.targetManager.getStep());
            Assert.False(OnBoard(manager, rainbow));
        }

        [Fact]
        public void TheEnergyBarsRainbowFindingOnlyGoalColoursLeavesTheBoardToTakeSwaps()
        {
            // Level 10 with every colour on its board made a goal.
            GridManager manager = Play(10);
            // TryAdd keeps any goal that already exists and adds a TargetNum(10) goal for each
            // other colour found among the normal pieces.
            foreach (BasePiece piece in manager.GetNormalPieceList())
            {
                manager.targetManager.targetsDic.TryAdd(piece.pieceColor, new TargetNum(10));
            }
            for (int i = 0; i < 5; i++)
            {
                SROptions.Current.AddEngrey();
            }
            RunUntilStill(manager);

            // Even with a full energy bar, the game settles back into MainState_Idle with no
            // rainbow on the board.
            Assert.IsType<MainState_Idle>(manager.main.GetFSM().CurrentState());
            Assert.Empty(manager.GetPieceList(piece => piece.getGameObject().name == "rainbow"));
        }

        [Fact]
        public void TheEndBonusHandsOverToCheckBombOnlyOnceItsSpecialsAreSetOff()
        {
            // Level 18 as below: the nine steps left make nine specials.
            GridManager manager = Play(18);
            Drag(5, 1, 0, 1);
            HashSet<BasePiece> bonus = new HashSet<BasePiece>();
            // Capped at 2400 frames. The loop stops as soon as bonus pieces have been gathered and
            // the state machine has reached MainState_CheckBomb.
            for (int i = 0; i < 2400 && !(bonus.Count > 0 && manager.main.GetFSM().CurrentState() is MainState_CheckBomb); i++)
            {
                // Gathers every "striped" piece while in MainState_PrepareBomb. Gathering stops
                // once any gathered piece is crushing, so specials made after the bonus starts are
                // not counted.
                if (manager.main.GetFSM().CurrentState() is MainState_PrepareBomb && !bonus.Any(piece => piece.isCrushing))
                {
                    bonus.UnionWith(manager.GetPieceList(piece => piece.name == "striped"));
                }
                PlayerLoop.Frame();
            }

            // Nine specials, one for each step left, and all of them must be crushing by the time
            // CheckBomb is reached.
            Assert.Equal(9, bonus.Count);
            Assert.All(bonus, piece => Assert.True(piece.isCrushing));
        }

        [Fact]
        public void AWinWithStepsLeftSpendsThemOnBombsBeforeGameVictory()
        {
            // Level 18: three reds win it on the first swap, with 9 of its 10 steps left.
            GridManager manager = Play(18);
            int score = manager.targetManager.getScore();

            Drag(5, 1, 0, 1);
            BaseWindow victory = null;
            bool bonus = false;
            // At most 240 quarter-second runs, 60 seconds in all, waiting for GameVictory to be
            // visible.
            for (int i = 0; i < 240 && (victory == null || !victory.visible); i++)
            {
                PlayerLoop.Run(0.25f);
                // Latches true if PrepareBomb is seen at any sample, however briefly.
                bonus |= manager.main.GetFSM().CurrentState() is MainState_PrepareBomb;
                victory = TSingleton<UIManager>.Singleton.GetWindow("GameVictory");
            }

            Assert.True(manager.targetManager.isFinishTarget);
            Assert.True(bonus);
            Assert.True(victory != null && victory.visible);
            Assert.Equal(0, manager.targetManager.getStep());
            // The 9 steps left must add at least 9 * Constants.score_bonus_step to the score taken
            // before the swap.
            Assert.True(manager.targetManager.getScore() >= score + 9 * Constants.score_bonus_step);
        }
    }
}
