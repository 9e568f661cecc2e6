using System;
using System.IO;
using ClientCore;
using ClientCore.MatchGame.Piece;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The obstacles and level features on the player loop: each test enters one of the levels
    // 20-39, plays a swap that crushes a line beside the obstacle, and reads what it did. In each
    // level the swap up from (5, 2) makes a red line on row 3 at x 3 to 5. What the random draws
    // decide (cascades, jumps, honey, rockets) is read back, not foretold, and no level can be won
    // in one move, so each test ends with the board at rest.
    public class ObstacleTests
    {
        public ObstacleTests()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ObstacleTests_" + Guid.NewGuid().ToString("N"));
        }

        private static void SwapLine(GridManager manager)
        {
            Drag(5, 2, 0, 1);
            RunUntilStill(manager);
            Assert.False(manager.targetManager.isFinishTarget);
        }

        private static bool Beside(BasePiece piece, int x, int y)
        {
            return Math.Abs(piece.x - x) + Math.Abs(piece.y - y) == 1;
        }

        [Fact]
        public void ObstaclesWithHitPointsLoseOneBesideOrUnderALine()
        {
            GridManager manager = Play(20);
            Assert.Equal(TARGET_TYPE.COOKY, manager.level.m_TargetType);
            Assert.Equal(4, manager.targetManager.GetTargetNum("biscuits_1").leftValue);
            Assert.Equal("yun_2", manager.m_grids[2, 3].middlePiece.pieceColor);

            SwapLine(manager);

            BasePiece cake = manager.m_grids[3, 4].topPiece;
            Assert.True(cake == null || cake.hp < 3);
            BasePiece cupcake = manager.m_grids[4, 4].middlePiece;
            Assert.True(cupcake.name != "cupcake" || cupcake.hp < 3);
            BasePiece cloud = manager.m_grids[2, 3].middlePiece;
            Assert.True(cloud.name != "yun" || cloud.hp < 2);
            Assert.IsNotType<Chess>(manager.m_grids[6, 3].middlePiece);
            BasePiece ice = manager.m_grids[3, 3].bottomPiece;
            Assert.True(ice == null || ice.pieceColor == "ice_1");
            Assert.Null(manager.m_grids[5, 3].bottomPiece);
            int broken = 0;
            foreach (Point cell in new[] { new Point(4, 3), new Point(5, 3), new Point(2, 7), new Point(8, 7) })
            {
                broken += manager.m_grids[cell.x, cell.y].bottomPiece == null ? 1 : 0;
            }
            Assert.Equal(4 - broken, manager.targetManager.GetTargetNum("biscuits_1").leftValue);
        }

        [Fact]
        public void ChocolateBesideALineIsCrushedAndCounts()
        {
            GridManager manager = Play(21);
            Assert.IsType<Blackchoc>(manager.m_grids[4, 4].middlePiece);
            Assert.Equal("whitechoc_2", manager.m_grids[3, 4].middlePiece.pieceColor);

            SwapLine(manager);

            Assert.IsNotType<Blackchoc>(manager.m_grids[4, 4].middlePiece);
            Assert.NotEqual("whitechoc_2", manager.m_grids[3, 4].middlePiece.pieceColor);
            Assert.Equal(2, manager.targetManager.GetTargetNum("blackchoc").leftValue);
            Assert.IsType<JellyMachine>(manager.m_grids[8, 7].middlePiece);
        }

        [Fact]
        public void CoomsAndBeesJumpToANeighbourOnceAMove()
        {
            GridManager manager = Play(22);
            Coom coom = Assert.IsType<Coom>(manager.m_grids[7, 6].topPiece);
            Bees bees = Assert.IsType<Bees>(manager.m_grids[2, 6].topPiece);

            SwapLine(manager);

            Assert.True(coom.hp <= 0 || (Beside(coom, 7, 6) && manager.m_grids[coom.x, coom.y].topPiece == coom));
            Assert.True(bees.hp <= 0 || (Beside(bees, 2, 6) && manager.m_grids[bees.x, bees.y].topPiece == bees));
            Assert.Equal(coom.hp <= 0 ? 1 : 2, manager.targetManager.GetTargetNum("coom").leftValue);
        }

        [Fact]
        public void ABrokenHoneyPotPoursItsHoneyAndCounts()
        {
            GridManager manager = Play(23);
            Assert.IsType<HoneyPot>(manager.m_grids[4, 4].middlePiece);
            Assert.Equal("honeyPot_3", manager.m_grids[8, 7].middlePiece.pieceColor);

            SwapLine(manager);

            Assert.IsNotType<HoneyPot>(manager.m_grids[4, 4].middlePiece);
            Assert.False(manager.IsHoneyPotFly());
            int whole = manager.m_grids[8, 7].middlePiece is HoneyPot ? 1 : 0;
            Assert.Equal(whole, manager.targetManager.GetTargetNum("honeyPot_1").leftValue);
        }

        [Fact]
        public void FlipDoorsTurnOverOnceAMove()
        {
            GridManager manager = Play(24);
            FlipDoor open = Assert.IsType<FlipDoor>(manager.m_grids[7, 6].underPiece);
            FlipDoor closed = Assert.IsType<FlipDoor>(manager.m_grids[2, 6].underPiece);
            Assert.True(open.avaliable);
            Assert.False(closed.avaliable);
            Assert.True(manager.m_grids[2, 6].isObstacle());

            SwapLine(manager);

            Assert.False(open.avaliable);
            Assert.True(closed.avaliable);
            Assert.True(manager.m_grids[7, 6].isObstacle());
        }

        [Fact]
        public void ABearUncoveredByBreakingItsIceIsFound()
        {
            GridManager manager = Play(25);
            Assert.Equal(TARGET_TYPE.HIDDEN, manager.level.m_TargetType);
            Assert.Equal(2, manager.targetManager.GetTargetNum("bear").leftValue);

            SwapLine(manager);

            Assert.Null(manager.m_grids[3, 3].bottomPiece);
            Assert.Null(manager.m_grids[4, 3].bottomPiece);
            Assert.Equal(1, manager.targetManager.GetTargetNum("bear").leftValue);
        }

        [Fact]
        public void AConveyorCarriesItsPiecesOneCellAMoveAndRoundFromItsEnd()
        {
            GridManager manager = Play(26);
            BasePiece[] belt = new BasePiece[7];
            for (int i = 0; i < belt.Length; i++)
            {
                Assert.NotNull(manager.m_grids[2 + i, 1].conveyorPiece);
                belt[i] = manager.m_grids[2 + i, 1].middlePiece;
            }

            SwapLine(manager);

            int moved = 0;
            for (int i = 0; i < belt.Length; i++)
            {
                int next = 2 + (i + 1) % belt.Length;
                Assert.True(belt[i].hp <= 0 || (belt[i].x == next && belt[i].y == 1 && manager.m_grids[next, 1].middlePiece == belt[i]));
                moved += belt[i].hp > 0 ? 1 : 0;
            }
            Assert.True(moved > 0);
        }
    }
}
