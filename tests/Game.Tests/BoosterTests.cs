/*
 * Drives the booster screens by their UI paths with TestGame's Click and RunUntilVisible, and
 * reads the results from GameRecord.User's item counts and silver, the GridManager's locks and
 * cells, and the item managers. Each test starts as a fresh user at level 10, sets the counts it
 * needs, then reaches the map with ToTheMap and a level with PlayFromTheMap, choosing boosters on
 * the way. RunUntilIdle waits for the board to rest before checks, and Tap presses a piece through
 * the pointer input.
 */
using System;
using System.IO;
using ClientCore;
using ClientCore.MatchGame.Piece;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The boosters on the player loop: chosen in StartLevel and placed on the board at the start,
    // the hammer and the switch used in a level through the GamePanel buttons and board taps, and
    // bought for silver in BuyBomb. Level 10 unlocks every booster.
    public class BoosterTests
    {
        private const int Level = 10;

        public BoosterTests()
        {
            NewUser("BoosterTests", Level);
        }


        /// <summary>
        /// Fails at once when PointerInput.Click reports that nothing took the click; the one frame
        /// after it lets the game react to the tap.
        /// </summary>
        private static void Tap(BasePiece piece)
        {
            Assert.True(PointerInput.Click(piece.getGameObject()));
            PlayerLoop.Frame();
        }

        private static void ToTheMap()
        {
            TestGame.Launch();
            // Five seconds for the start screen before BeginButton, then up to 15 s for the map's
            // MainPanel.
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        // Enters the level from the map and waits until the board is still and takes touches.
        private static GridManager PlayFromTheMap(params string[] boosters)
        {
            // Each name is a path under StartLevel/Items, such as "Item0"; clicking it picks that
            // booster before Start.
            Click("MainPanel/Level/Start");
            RunUntilVisible("StartLevel", 2f);
            foreach (string booster in boosters)
            {
                Click("StartLevel/Items/" + booster);
            }
            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
            GridManager manager = GridManager.Instance();
            RunUntilIdle(manager);
            return manager;
        }

        private static GridManager Play()
        {
            ToTheMap();
            return PlayFromTheMap();
        }

        private static void RunUntilIdle(GridManager manager)
        {
            PlayerLoop.Run(0.5f);
            // Runs half a second, then up to 40 more half-second steps (20 s at most) until the
            // main state machine is in MainState_Idle and touchLock, dropLock and itemLock are all
            // clear; the asserts after the loop then check the state and itemLock.
            for (int i = 0; i < 40 && !(manager.main.GetFSM().CurrentState() is MainState_Idle && !manager.touchLock && !manager.dropLock && !manager.itemLock); i++)
            {
                PlayerLoop.Run(0.5f);
            }
            Assert.IsType<MainState_Idle>(manager.main.GetFSM().CurrentState());
            Assert.False(manager.itemLock);
        }

        private static int Count<T>(GridManager manager)
        {
            int count = 0;
            for (int x = 0; x < manager.level.getColumn(); x++)
            {
                for (int y = 0; y < manager.level.getRow(); y++)
                {
                    // Only cells the level marks valid are counted, so cells off the board never
                    // add to the count.
                    if (manager.level.isValid(x, y) && manager.m_grids[x, y].middlePiece is T)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        [Fact]
        public void AChosenBombIsOnTheBoardAtTheStartAndItsCountDrops()
        {
            GameRecord.User.itemZhaDanCount = 2;
            ToTheMap();
            // Item0 in StartLevel is the bomb here: the count goes 2 to 1 and one Bomb stands on
            // the board.
            GridManager manager = PlayFromTheMap("Item0");

            Assert.Equal(1, Count<Bomb>(manager));
            Assert.Equal(1, GameRecord.User.itemZhaDanCount);
            // The chosen item list is empty again once the bomb has been placed.
            Assert.Empty(TSingleton<ItemManager>.Singleton._itemId);
        }

        [Fact]
        public void TheHammerCrushesTheTappedPieceAndSpendsOne()
        {
            GameRecord.User.itemChuiziCount = 2;
            GridManager manager = Play();
            BasePiece piece = manager.m_grids[5, 4].middlePiece;

            // Item0 in the GamePanel props is the hammer; clicking it arms the booster and sets
            // itemLock until it is used.
            Click("GamePanel/Props/Item0");
            Assert.True(manager.itemLock);
            Tap(piece);
            // The count drops on the tap itself, before the board settles.
            Assert.Equal(1, GameRecord.User.itemChuiziCount);
            RunUntilIdle(manager);

            Assert.NotSame(piece, manager.m_grids[5, 4].middlePiece);
            // The props button shows the new count as text.
            Assert.Equal("1", GameItemManager.instance.items[0].numText.text);
        }

        [Fact]
        public void TheSwitchSwapsTwoTappedPieces()
        {
            GameRecord.User.itemSwitchCount = 1;
            GridManager manager = Play();
            BasePiece left = manager.m_grids[4, 4].middlePiece;
            BasePiece right = manager.m_grids[5, 4].middlePiece;

            Click("GamePanel/Props/Item1");
            Tap(left);
            Tap(right);
            // The pieces change cells in m_grids at once; their objects then move, and 0.45 s is
            // enough for left's object to reach (5, 4).
            Assert.Same(left, manager.m_grids[5, 4].middlePiece);
            Assert.Same(right, manager.m_grids[4, 4].middlePiece);
            PlayerLoop.Run(0.45f);
            Assert.Equal(Common.getPiecePosition(5, 4), left.getGameObject().transform.position);
            RunUntilIdle(manager);

            Assert.Equal(0, GameRecord.User.itemSwitchCount);
        }

        [Fact]
        public void ALockedBoosterCannotBeUsed()
        {
            // The hammer unlocks at level 5.
            GameRecord.User.level = 2;
            GameRecord.User.itemChuiziCount = 2;
            GridManager manager = Play();

            // The first props entry's AnImage object is active, yet the click takes up no booster
            // and spends nothing.
            Assert.True(GamePanelControl.instance.propsItems.AnImage[0].gameObject.activeSelf);
            Click("GamePanel/Props/Item0");

            Assert.False(manager.itemLock);
            Assert.Null(manager.gameItem);
            Assert.Equal(2, GameRecord.User.itemChuiziCount);
        }

        [Fact]
        public void BuyingWithEnoughSilverAddsTheItemAndTakesThePrice()
        {
            GameRecord.User.itemChuiziCount = 0;
            GridManager manager = Play();
            // Goods entry 1004 is the hammer pack; its price and count are read from the table
            // rather than fixed in the test.
            TableGoods hammer = TSingleton<TableDB>.Singleton.GoodsTable[1004];

            Click("GamePanel/Props/Item0");
            RunUntilVisible("BuyBomb", 1f);
            Assert.Equal(hammer.m_Price.ToString(), GameObject.Find(Popup + "BuyBomb/Buy/Price").GetComponent<TMPro.TextMeshProUGUI>().text);
            Click("BuyBomb/Buy");

            // The test expects a new user to start with 500 silver: after the buy 500 - price is
            // left, and the count goes from 0 to the pack's m_Count.
            Assert.Equal(500 - (int)hammer.m_Price, GameRecord.User.silver);
            Assert.Equal(hammer.m_Count, GameRecord.User.itemChuiziCount);
            Assert.True(Visible("TiShiFanKui"));
            // The bought hammer is taken up at once.
            Assert.True(manager.itemLock);
            // Two seconds later the buy window has closed with no further click.
            PlayerLoop.Run(2f);
            Assert.False(Visible("BuyBomb"));
        }

        [Fact]
        public void BuyingWithTooLittleSilverOpensTheShop()
        {
            // Ten silver is too little here: the buy fails, nothing is spent or added, the shop
            // opens and StartLevel closes.
            GameRecord.User.silver = 10;
            GameRecord.User.itemCaihongCount = 0;
            ToTheMap();
            Click("MainPanel/Level/Start");
            RunUntilVisible("StartLevel", 2f);

            Click("StartLevel/Items/Item1");
            RunUntilVisible("BuyBomb", 1f);
            Click("BuyBomb/Buy");
            RunUntilVisible("Shop", 1f);

            Assert.Equal(10, GameRecord.User.silver);
            Assert.Equal(0, GameRecord.User.itemCaihongCount);
            Assert.Equal("Purchase Failed,insufficient balance!", GameObject.Find(Popup + "TiShiFanKui/Text").GetComponent<Text>().text);
            Assert.False(Visible("StartLevel"));
        }
    }
}
