/*
 * Each test builds one level through Play and acts on it by a drag, by taps or by calling the
 * pieces directly. It then checks the cells, the pieces it held before and the goal counts. A move
 * counts as done only once the manager's touchLock is off, and RunUntilStill or SwapLineSeeing
 * waits for that before anything is read. Pieces are held by reference from before the move, so
 * many checks accept either a crushed piece (hp at or below zero, or another type in the cell) or
 * the expected change.
 */
using System;
using System.Collections.Generic;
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
    // 20-39, plays a swap that crushes a line beside the obstacle (or crushes the obstacle itself),
    // and reads what it did. In each level the swap up from (5, 2) makes a red line on row 3 at x 3
    // to 5. What the random draws decide (cascades, jumps, honey, rockets) is read back, not
    // foretold, and no level can be won in one move, so each swap ends with the board at rest.
    public class ObstacleTests
    {
        public ObstacleTests()
        {
            // Each test instance points the data path at a new folder of its own under the temp
            // directory, so no test reads another's saves.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ObstacleTests_" + Guid.NewGuid().ToString("N"));
        }

        private static void SwapLine(GridManager manager)
        {
            Drag(5, 2, 0, 1);
            // Waits for the board to stop so the swap's cascades have played out before the goal
            // check.
            RunUntilStill(manager);
            Assert.False(manager.targetManager.isFinishTarget);
        }

        // SwapLine, telling whether seen held at any frame of the move.
        private static bool SwapLineSeeing(GridManager manager, Func<bool> seen)
        {
            Drag(5, 2, 0, 1);
            bool was = false;
            // Runs at least 30 frames so the swap has begun and locked the board before touchLock
            // is tested. Frames then go on while it stays locked, up to 2400.
            for (int i = 0; i < 2400 && (i < 30 || manager.touchLock); i++)
            {
                PlayerLoop.Frame();
                was |= seen();
            }
            // Fails if the loop stopped at 2400 frames with the board still locked.
            Assert.False(manager.touchLock);
            Assert.False(manager.targetManager.isFinishTarget);
            return was;
        }

        private static void Tap(GridManager manager, int x, int y)
        {
            // Clicks the middle piece's own object, as a player tapping the cell would; Click must
            // report the hit.
            Assert.True(PointerInput.Click(manager.m_grids[x, y].middlePiece.getGameObject()));
            PlayerLoop.Frame();
        }

        private static bool Beside(BasePiece piece, int x, int y)
        {
            // Manhattan distance of one means the four side cells, not the diagonals: (7, 7) is
            // beside (7, 6), but (8, 7) is not.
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
            // Each obstacle is either gone or below the hit points it started with: under 3 for
            // the cake and cupcake, under 2 for the cloud.
            Assert.True(cake == null || cake.hp < 3);
            BasePiece cupcake = manager.m_grids[4, 4].middlePiece;
            Assert.True(cupcake.name != "cupcake" || cupcake.hp < 3);
            BasePiece cloud = manager.m_grids[2, 3].middlePiece;
            Assert.True(cloud.name != "yun" || cloud.hp < 2);
            Assert.IsNotType<Chess>(manager.m_grids[6, 3].middlePiece);
            BasePiece ice = manager.m_grids[3, 3].bottomPiece;
            // Ice at (3, 3) is either gone or down to its one-layer form; the line's cell (5, 3)
            // keeps no bottom piece at all.
            Assert.True(ice == null || ice.pieceColor == "ice_1");
            Assert.Null(manager.m_grids[5, 3].bottomPiece);
            int broken = 0;
            foreach (Point cell in new[] { new Point(4, 3), new Point(5, 3), new Point(2, 7), new Point(8, 7) })
            {
                broken += manager.m_grids[cell.x, cell.y].bottomPiece == null ? 1 : 0;
            }
            // Each missing bottom piece at these four cells takes one from the goal of 4; for
            // example, two broken leaves 2.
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
            // The blackchoc goal stands at 2 after the move, and the jelly machine at (8, 7) is
            // untouched.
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

            // A coom or bee that survived must sit on a side cell of its start and be that cell's
            // top piece; a crushed one may be anywhere.
            Assert.True(coom.hp <= 0 || (Beside(coom, 7, 6) && manager.m_grids[coom.x, coom.y].topPiece == coom));
            Assert.True(bees.hp <= 0 || (Beside(bees, 2, 6) && manager.m_grids[bees.x, bees.y].topPiece == bees));
            // The coom goal stays at 2 while the coom lives and drops to 1 once it is crushed.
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
            // No honey is still in flight once the board is at rest.
            Assert.False(manager.IsHoneyPotFly());
            // The honey-pot goal counts the pots left whole: 1 while the pot at (8, 7) stands, 0
            // once it has broken.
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

            // The two doors swapped states in the one move, and the blocking follows whichever
            // door is now closed.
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

            // Breaking the ice under both of the bear's cells, (3, 3) and (4, 3), uncovers it and
            // takes the bear goal from 2 to 1.
            Assert.Null(manager.m_grids[3, 3].bottomPiece);
            Assert.Null(manager.m_grids[4, 3].bottomPiece);
            Assert.Equal(1, manager.targetManager.GetTargetNum("bear").leftValue);
        }

        [Fact]
        public void AnUncoveredBearOfTwoCellsFliesToItsGoalAsItsOwnKind()
        {
            // Level 25's bear at (3, 3)-(4, 3) is neither square nor 2 x 3: the bear2 prefab.
            GridManager manager = Play(25);

            // The root object is searched for at every frame, since it only needs to appear for
            // part of the move.
            Assert.True(SwapLineSeeing(manager, () => GameObject.Find("/bear2") != null));
        }

        [Fact]
        public void ARocketBearCrushedTwiceSendsOutItsFiveFishOnce()
        {
            GridManager manager = Play(25);
            // A rocket bear over (5, 5) and (6, 5), made directly instead of from the level.
            BearRocket bear = new BearRocket(new Point(5, 5), new Point(6, 5));

            bear.onCrush("Special");
            bear.onCrush("Special");
            PlayerLoop.Run(0.25f);

            // Two crushes must send five fish, not ten, so the second onCrush adds none.
            Assert.Equal(5, manager.runningSpecialCount);
        }

        [Fact]
        public void ARocketBearFadesOutWithTheBoard()
        {
            GridManager manager = Play(25);
            BearRocket bear = new BearRocket(new Point(5, 5), new Point(6, 5));

            // Hiding the grid fades the pieces; after 2.5 seconds the bear's sprite must be fully
            // transparent.
            manager.createManager.GridHide();
            PlayerLoop.Run(2.5f);

            Assert.Equal(0f, bear.m_piece.GetComponentInChildren<SpriteRenderer>().color.a);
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
                // Each belt piece should be one cell along, with the last wrapping to the first. i
                // = 0 at x 2 goes to x 3, and i = 6 at x 8 goes to x 2 because (6 + 1) % 7 is 0.
                int next = 2 + (i + 1) % belt.Length;
                Assert.True(belt[i].hp <= 0 || (belt[i].x == next && belt[i].y == 1 && manager.m_grids[next, 1].middlePiece == belt[i]));
                moved += belt[i].hp > 0 ? 1 : 0;
            }
            // At least one belt piece survived, so the check above did see a move.
            Assert.True(moved > 0);
        }

        [Fact]
        public void AConveyorRingMayJumpAcrossTheBoardToItsLastPoint()
        {
            GridManager manager = Play(26);
            // From (8, 1) back across to (2, 2), beside the first point (2, 1).
            manager.getLevelConfig().getConveyor()[0].Add(new Point(2, 2));

            // initConveyors rebuilds from the edited path, so the added end point must get a
            // conveyor piece even though it is not next to (8, 1).
            manager.conveyorManager.initConveyors();

            Assert.NotNull(manager.m_grids[2, 2].conveyorPiece);
        }

        [Fact]
        public void AConveyorCarriesTheIceUnderItsLastCellRoundToItsFirst()
        {
            GridManager manager = Play(26);
            BasePiece ice = PieceCreater.createPieceByConfigName("ice_1", 8, 1);
            // Ice is placed by hand under the belt's last cell, and the cell before it has none,
            // so only this ice can arrive at the first cell.
            manager.m_grids[8, 1].bottomPiece = ice;
            Assert.Null(manager.m_grids[7, 1].bottomPiece);

            // Unlocked first, then moved once: the ice must end under the first cell (2, 1) and
            // leave (8, 1) empty.
            manager.conveyorManager.unlockConveyor();
            manager.conveyorManager.moveConveyor();

            Assert.Same(ice, manager.m_grids[2, 1].bottomPiece);
            Assert.Null(manager.m_grids[8, 1].bottomPiece);
        }

        [Fact]
        public void APieceFallsThroughAPortalAndADispenserHandsOutItsPieces()
        {
            GridManager manager = Play(27);
            // Portal in at (5, 5), portal out at (5, 3), and a dispenser at (3, 7) with two pieces
            // queued.
            Assert.True(manager.m_grids[5, 5].isPortalIn);
            Assert.True(manager.m_grids[5, 3].isPortalOut);
            Grid port = manager.m_grids[3, 7];
            Assert.Equal(2, port.tapList.Count);
            BasePiece above = manager.m_grids[5, 5].middlePiece;

            SwapLine(manager);

            // The piece above the portal was either crushed or fell through it to x 5, at or below
            // y 3.
            Assert.True(above.hp <= 0 || (above.x == 5 && above.y <= 3));
            // The dispenser handed out at least one of its pieces.
            Assert.True(port.tapList.Count < 2);
        }

        [Fact]
        public void ACollectibleDropsOutAtItsPocketAndCounts()
        {
            GridManager manager = Play(28);
            Assert.Equal(TARGET_TYPE.COLLECT, manager.level.m_TargetType);
            Assert.Equal(3, manager.targetManager.GetTargetNum("collect").leftValue);
            Collect collect = Assert.IsType<Collect>(manager.m_grids[4, 4].middlePiece);

            SwapLine(manager);

            // Unity's == reads the collectible's object as null once it has dropped out.
            Assert.True(collect.m_piece == null);
            // The collect goal of 3 falls by at least one.
            Assert.True(manager.targetManager.GetTargetNum("collect").leftValue <= 2);
        }

        [Fact]
        public void ACollectibleWaitsForTheScoreItsEntryNeeds()
        {
            GridManager manager = Play(28);
            foreach (var entry in manager.getLevelConfig().getRawConfig().target_collect)
            {
                // Each entry's score need goes up to 100000, far above what one move scores. A new
                // CollectManager is made after the edit, and no collectible may appear.
                entry.needScore = 100000;
            }
            manager.collectManager = new CollectManager();

            SwapLine(manager);

            Assert.True(manager.targetManager.getScore() < 100000);
            foreach (Grid grid in manager.m_grids)
            {
                Assert.False(grid.middlePiece is Collect);
            }
        }

        [Fact]
        public void AMatchWithAStreamCellSpreadsTheStreamAndCounts()
        {
            GridManager manager = Play(29);
            Assert.Equal(TARGET_TYPE.STREAM, manager.level.m_TargetType);
            Assert.True(manager.m_grids[3, 3].haveStream());
            Assert.Equal(9, manager.targetManager.GetTargetNum("stream").leftValue);

            SwapLine(manager);

            // The stream spreads along the matched line from (3, 3) to (4, 3) and (5, 3).
            Assert.True(manager.m_grids[4, 3].haveStream());
            Assert.True(manager.m_grids[5, 3].haveStream());
            int streams = 0;
            foreach (Grid grid in manager.m_grids)
            {
                streams += grid != null && grid.haveStream() ? 1 : 0;
            }
            // The goal falls by one for each stream cell past the first, which was there at the
            // start; 3 stream cells leave 9 - 2 = 7.
            Assert.Equal(9 - (streams - 1), manager.targetManager.GetTargetNum("stream").leftValue);
        }

        [Fact]
        public void ALockBreaksWithItsPieceAStrawberryThrowsJamAndATreeRegrows()
        {
            GridManager manager = Play(30);
            Assert.IsType<Lock>(manager.m_grids[4, 3].topPiece);
            Strawberry strawberry = Assert.IsType<Strawberry>(manager.m_grids[3, 4].middlePiece);
            ClientCore.MatchGame.Piece.Tree tree = Assert.IsType<ClientCore.MatchGame.Piece.Tree>(manager.m_grids[2, 3].middlePiece);
            Assert.Equal(1, strawberry.hp);
            Assert.Equal(1, tree.hp);

            bool jam = false;
            bool regrown = false;
            // The lambda runs every frame. jam and regrown latch once seen, and the return value
            // is whether the strawberry is back at hp 3. All three must happen at some point in
            // the move, not necessarily at its end.
            bool reset = SwapLineSeeing(manager, () =>
            {
                foreach (Grid grid in manager.m_grids)
                {
                    jam |= grid != null && grid.jamPiece != null;
                }
                regrown |= tree.hp == 3;
                return strawberry.hp == 3;
            });

            Assert.Null(manager.m_grids[4, 3].topPiece);
            // The lock at (4, 3) broke along with its piece, and the lock goal is complete.
            Assert.Equal(0, manager.targetManager.GetTargetNum("lock").leftValue);
            Assert.True(reset);
            Assert.True(jam);
            Assert.True(regrown);
        }

        private static T Put<T>(GridManager manager, T piece) where T : BasePiece
        {
            // The new piece's own x and y choose the cell. The old middle piece's object is
            // destroyed and the slot takes the new piece.
            Grid grid = manager.m_grids[piece.x, piece.y];
            UnityEngine.Object.Destroy(grid.middlePiece.getGameObject());
            grid.middlePiece = piece;
            return piece;
        }

        private static List<Grid> Cells(GridManager manager, Func<Grid, bool> match)
        {
            // Null cells are skipped before match is called; the matches come back in m_grids'
            // order.
            List<Grid> cells = new List<Grid>();
            foreach (Grid grid in manager.m_grids)
            {
                if (grid != null && match(grid))
                {
                    cells.Add(grid);
                }
            }
            return cells;
        }

        [Fact]
        public void TwoStrawberriesBrokenTogetherThrowTheirJamOnDifferentCells()
        {
            GridManager manager = Play(30);
            Strawberry first = Assert.IsType<Strawberry>(manager.m_grids[3, 4].middlePiece);
            Strawberry second = Put(manager, new Strawberry(7, 6, 1));

            first.onCrush("Special");
            second.onCrush("Special");
            // The aimed cells are read straight after the crushes, before the jam lands.
            List<Grid> aimed = Cells(manager, grid => grid.isTargetByStrawberry);
            PlayerLoop.Run(1f);

            Assert.NotEmpty(aimed);
            Assert.All(aimed, grid => Assert.NotNull(grid.jamPiece));
            // Every aimed cell got jam and no other cell did, so the two strawberries never threw
            // onto the same cell.
            Assert.Equal(aimed.Count, Cells(manager, grid => grid.jamPiece != null).Count);
        }

        [Fact]
        public void TwoTreesRegrownTogetherRecolourEightDifferentPieces()
        {
            GridManager manager = Play(30);
            ClientCore.MatchGame.Piece.Tree first = Assert.IsType<ClientCore.MatchGame.Piece.Tree>(manager.m_grids[2, 3].middlePiece);
            ClientCore.MatchGame.Piece.Tree second = Put(manager, new ClientCore.MatchGame.Piece.Tree("blue", 7, 6, 1));

            first.onCrush("Special");
            second.onCrush("Special");
            // checkTrees is called right after the crushes so the trees pick their targets now,
            // and the aimed pieces are taken before they change.
            manager.checkTrees();
            List<BasePiece> aimed = Cells(manager, grid => grid.isTargetByTree).ConvertAll(grid => grid.middlePiece);
            PlayerLoop.Run(1.5f);

            // Eight distinct pieces across both trees, each of them blue at the end.
            Assert.Equal(8, aimed.Count);
            Assert.All(aimed, piece => Assert.Equal("blue", piece.pieceColor));
        }

        [Fact]
        public void ADigitalBombCountsDownOnceAMove()
        {
            GridManager manager = Play(31);
            DigitalBomb bomb = Assert.IsType<DigitalBomb>(manager.m_grids[8, 7].middlePiece);
            Assert.Equal(5, bomb.hp);

            SwapLine(manager);

            // Unless the bomb was crushed or moved, its count went from 5 to 4 with the move
            // without failing the level.
            Assert.True(manager.m_grids[bomb.x, bomb.y].middlePiece != bomb || bomb.hp == 4);
            Assert.False(Visible("GameFail"));
        }

        [Fact]
        public void ChocolateLeftWholeForAMoveSpreadsToANeighbour()
        {
            GridManager manager = Play(32);
            Assert.IsType<Blackchoc>(manager.m_grids[8, 7].middlePiece);

            SwapLine(manager);

            int chocolate = 0;
            foreach (Grid grid in manager.m_grids)
            {
                chocolate += grid != null && grid.middlePiece is Blackchoc ? 1 : 0;
            }
            // A cascade may crush the chocolate, and then none is left. If it stays whole, exactly
            // one more appears on a side cell in the board, (7, 7) or (8, 6).
            if (manager.m_grids[8, 7].middlePiece is Blackchoc)
            {
                Assert.Equal(2, chocolate);
                Assert.True(manager.m_grids[7, 7].middlePiece is Blackchoc || manager.m_grids[8, 6].middlePiece is Blackchoc);
            }
            else
            {
                Assert.Equal(0, chocolate);
                Assert.Equal(4, manager.targetManager.GetTargetNum("blackchoc").leftValue);
            }
        }
    

        [Fact]
        public void APopsicleStopsATapSwapAcrossItsSideOnly()
        {
            GridManager manager = Play(33);
            Popsicle popsicle = Assert.IsType<Popsicle>(manager.m_grids[5, 2].underPiece);
            Assert.Equal("popsicle_4", popsicle.pieceColor);
            BasePiece below = manager.m_grids[5, 1].middlePiece;
            BasePiece above = manager.m_grids[5, 2].middlePiece;
            int steps = manager.targetManager.getStep();

            // Tapping (5, 1) and then (5, 2) tries a swap across the popsicle's side: no swap
            // starts, both pieces stay, and no step is spent.
            Tap(manager, 5, 1);
            Tap(manager, 5, 2);
            Assert.False(manager.isSwaping);
            RunUntilStill(manager);
            Assert.Same(below, manager.m_grids[5, 1].middlePiece);
            Assert.Same(above, manager.m_grids[5, 2].middlePiece);
            Assert.Equal(steps, manager.targetManager.getStep());

            // The swap from (5, 2) up to (5, 3) is allowed, costs one step and leaves the popsicle
            // under (5, 2).
            Tap(manager, 5, 2);
            Tap(manager, 5, 3);
            RunUntilStill(manager);
            Assert.Equal(steps - 1, manager.targetManager.getStep());
            Assert.Same(popsicle, manager.m_grids[5, 2].underPiece);
            Assert.False(manager.targetManager.isFinishTarget);
        }

        [Fact]
        public void APaletteDyesThePieceOnItOnceAMove()
        {
            GridManager manager = Play(34);
            Palette palette = Assert.IsType<Palette>(manager.m_grids[8, 7].bottomPiece);
            BasePiece piece = manager.m_grids[8, 7].middlePiece;
            Assert.Equal("blue", piece.pieceColor);

            // At some frame the blue piece on the palette turns red; checking every frame catches
            // this even if the piece is crushed later.
            Assert.True(SwapLineSeeing(manager, () => manager.m_grids[8, 7].middlePiece?.pieceColor == "red"));

            // If the same piece is still on the palette it is red, and the palette itself stays.
            Assert.True(manager.m_grids[8, 7].middlePiece != piece || piece.pieceColor == "red");
            Assert.Same(palette, manager.m_grids[8, 7].bottomPiece);
        }
    

        [Fact]
        public void ACrushedBeeTurnsIntoACoomAndSpreadsOneBeside()
        {
            GridManager manager = Play(36);
            Assert.IsType<Bees>(manager.m_grids[4, 4].topPiece);
            Assert.Equal("wrapped", manager.m_grids[3, 3].middlePiece.name);

            SwapLine(manager);
            // The coom spread beside lands a second after the split.
            PlayerLoop.Run(1f);

            // The crushed bee leaves a coom in its own cell, and exactly one of its four side
            // cells gains another.
            Assert.IsType<Coom>(manager.m_grids[4, 4].topPiece);
            int beside = 0;
            foreach (Point cell in new[] { new Point(3, 4), new Point(5, 4), new Point(4, 5), new Point(4, 3) })
            {
                beside += manager.m_grids[cell.x, cell.y].topPiece is Coom ? 1 : 0;
            }
            Assert.Equal(1, beside);
            Assert.False(manager.touchLock);
        }
    

        [Fact]
        public void AJellyMachineMakesChocolateBesideItWhenTheBoardHasNone()
        {
            GridManager manager = Play(35);
            Assert.IsType<JellyMachine>(manager.m_grids[8, 7].middlePiece);

            SwapLine(manager);
            // The chocolate lands a moment after the machine's effect.
            PlayerLoop.Run(1f);

            int chocolate = 0;
            foreach (Grid grid in manager.m_grids)
            {
                chocolate += grid != null && grid.middlePiece is Blackchoc ? 1 : 0;
            }
            // With no chocolate on the board, the machine makes exactly one, on a side cell of (8,
            // 7), and the board unlocks afterwards.
            Assert.Equal(1, chocolate);
            Assert.True(manager.m_grids[7, 7].middlePiece is Blackchoc || manager.m_grids[8, 6].middlePiece is Blackchoc);
            Assert.False(manager.touchLock);
        }
    

        [Fact]
        public void TheBorderFramesEverySideOfACellThatFacesNoCell()
        {
            GridManager manager = Play(27);
            var border = manager.createManager._dicBorder;

            // The frames are kept per cell: (2, 1) has two framed sides and (5, 3) one, while
            // cells such as (3, 3) and (5, 4) have no entry.
            Assert.Equal(2, border[new Vector2(2, 1)].Count);
            Assert.Single(border[new Vector2(5, 3)]);
            Assert.False(border.ContainsKey(new Vector2(3, 3)));
            Assert.False(border.ContainsKey(new Vector2(5, 4)));
            int sides = 0;
            foreach (var frames in border.Values)
            {
                sides += frames.Count;
            }
            // The frames over all cells add up to 32 sides.
            Assert.Equal(7 * 4 + 4, sides);
            // The frames are drawn fully opaque.
            Assert.Equal(1f, border[new Vector2(2, 1)][0].color.a);
        }
    }
}
