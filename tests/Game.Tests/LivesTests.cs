/*
 * Checks the lives shown on the map and in the Physica window against the saved user record and
 * the default game config row. Each test sets the user's lives and silver and saves them before
 * launching, so the game reads that state at start. The refill costs config.m_StaminaPiece silver
 * for config.m_MaxStamina lives, and opens the shop when silver is short. Recovery runs on the
 * game's SystemTime clock. The end of unlimited lives is measured against DateTime.Now, so that
 * test has to wait in real time.
 */
using System;
using System.Threading;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The lives on the map: the Physica window opened from the map panel, its refill for silver,
    // a spent life coming back on the game clock, unlimited lives running out.
    public class LivesTests
    {
        /// <summary>
        /// The default game config row, read after the constructor loads the table. It gives the
        /// tests the cap, the refill price and the cost of starting a level.
        /// </summary>
        private readonly TableGameConfig config;

        public LivesTests()
        {
            NewUser("LivesTests", 10);
            TSingleton<TableDB>.Singleton.GameCofnigTable.Load();
            config = TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID];
        }

        /// <summary>
        /// Launches afresh each time: five seconds of frames on the start screen, then BeginGame,
        /// then waits for the map panel.
        /// </summary>
        private static void ToTheMap()
        {
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        private static void OpenPhysica()
        {
            Click("MainPanel/Physica/Add");
            RunUntilVisible("Physica", 2f);
        }

        // Lives left, the last spent just now on the game clock.
        private void Lives(int lives)
        {
            GameRecord.User.stamina = lives;
            // Stamping the last spend with the server time starts a full recover interval from
            // now. The recover test then moves that clock forward by one Stamina.TimerSpacing to
            // finish it.
            GameRecord.User.staminaLastTime = TSingleton<SystemTime>.Singleton.ServerTime;
        }

        private static string Text(string path)
        {
            // Reads a Text under the popup root; Popup is put in front of each window path.
            return GameObject.Find(Popup + path).GetComponent<Text>().text;
        }

        [Fact]
        public void TheRefillBuysFullLivesForSilver()
        {
            Lives(0);
            GameRecord.User.silver = 1000;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            OpenPhysica();
            Assert.Equal("0", Text("Physica/Xing"));
            Assert.Equal(config.m_StaminaPiece.ToString(), Text("Physica/Reinstate/Price"));
            Assert.Equal(MainPanelControl.instance.textStaminaStatus.text, Text("Physica/Time"));
            // With lives at 0 the Full label does not exist at all, so Find returns null.
            Assert.Null(GameObject.Find(Popup + "Physica/Full"));

            Click("Physica/Reinstate");
            PlayerLoop.Run(1f);

            Assert.Equal(config.m_MaxStamina, Stamina.instance.stamina);
            // The price comes off the 1000 set above; for example, a price of 300 leaves 700.
            Assert.Equal(1000 - config.m_StaminaPiece, GameRecord.User.silver);
            Assert.Equal(config.m_MaxStamina.ToString(), MainPanelControl.instance.PhysicaCount.text);
            Assert.Equal("Full", MainPanelControl.instance.textStaminaStatus.text);
            Assert.False(Visible("Physica"));
            Assert.False(Visible("Shop"));
        }

        [Fact]
        public void TooLittleSilverOpensTheShopAndTheNotice()
        {
            Lives(0);
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            OpenPhysica();

            Click("Physica/Reinstate");
            PlayerLoop.Run(1f);

            Assert.Equal(0, Stamina.instance.stamina);
            // Silver stays at the starting 500, and the test needs that to be under the refill
            // price. Nothing is spent and the lives stay at 0.
            Assert.Equal(500, GameRecord.User.silver);
            Assert.True(Visible("Shop"));
            Assert.True(Visible("TiShiFanKui"));
            Assert.False(Visible("Physica"));
        }

        [Fact]
        public void EscapeClosesTheWindow()
        {
            ToTheMap();
            OpenPhysica();

            // The key is pressed before the frame so that frame sees it; a further second of
            // frames runs before the check.
            Input.PressKey(KeyCode.Escape);
            PlayerLoop.Frame();
            PlayerLoop.Run(1f);

            Assert.False(Visible("Physica"));
        }

        [Fact]
        public void ALifeSpentInALevelIsBackOnTheMapAfterTheRecoverTime()
        {
            Lives(config.m_MaxStamina);
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            Click("MainPanel/Level/Start");
            RunUntilVisible("StartLevel", 2f);
            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
            // Starting a level spends m_UseStamina; for example, 5 lives with a cost of 1 leaves
            // 4, which starts the recover countdown.
            Assert.Equal(config.m_MaxStamina - config.m_UseStamina, Stamina.instance.stamina);
            // Goes back to the map scene from inside the level without finishing it, keeping the
            // user's level number.
            TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)SceneType.HALL, GameRecord.User.level);
            RunUntilVisible("MainPanel", 15f);

            // The countdown runs down on the map, and the window shows it.
            string first = MainPanelControl.instance.textStaminaStatus.text;
            PlayerLoop.Run(2f);
            string later = MainPanelControl.instance.textStaminaStatus.text;
            // Ordinal comparison orders the countdown texts by time only while both keep the same
            // zero-padded format. A smaller string means less time left.
            Assert.True(string.CompareOrdinal(later, first) < 0, later + " after " + first);
            OpenPhysica();
            PlayerLoop.Run(1.1f);
            Assert.Equal(MainPanelControl.instance.textStaminaStatus.text, Text("Physica/Time"));

            // Moves the game clock on by one full recover interval at once, so the spent life
            // comes back without real waiting.
            TSingleton<SystemTime>.Singleton.Tick(Stamina.instance.TimerSpacing);
            PlayerLoop.Run(1.1f);

            Assert.Equal(config.m_MaxStamina, Stamina.instance.stamina);
            Assert.Equal(config.m_MaxStamina.ToString(), MainPanelControl.instance.PhysicaCount.text);
            Assert.Equal("Full", MainPanelControl.instance.textStaminaStatus.text);
            Assert.Equal("Full", Text("Physica/Full"));
        }

        [Fact]
        public void UnlimitedLivesCountDownOnTheMapAndEnd()
        {
            Lives(2);
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            GameRecord.User.staminaIsInfinite = 1;
            // The end time is a wall-clock string built from DateTime.Now, not the game clock,
            // which is why the test sleeps below.
            GameRecord.User.myTime = DateTime.Now.AddSeconds(3).ToString();
            PlayerLoop.Frame();
            Assert.Equal("∞", MainPanelControl.instance.PhysicaCount.text);
            Assert.StartsWith("00 : 0", MainPanelControl.instance.textStaminaStatus.text);
            OpenPhysica();
            Assert.Equal("∞", Text("Physica/Xing"));

            // Sleeping 3.1 seconds passes the 3-second end; the following second of frames gives
            // the map time to act on it.
            Thread.Sleep(3100);
            PlayerLoop.Run(1f);

            // When unlimited lives end, the flag goes from 1 back to 0 in both Stamina and the
            // saved user. The count then returns to the 2 lives set at the start.
            Assert.False(Stamina.instance.staminaIsInfinite);
            Assert.Equal(0, GameRecord.User.staminaIsInfinite);
            Assert.Equal("2", MainPanelControl.instance.PhysicaCount.text);
            Assert.DoesNotContain(" : ", MainPanelControl.instance.textStaminaStatus.text);
        }
    }
}
