/*
 * Checks the restaurant's profit windows on the map: three timed shares, the deposit box and the
 * queued profits pop-up, each paying silver and sometimes items. The constructor saves a fresh
 * user starting its first day with an empty box and ProfitsTime set to now. The gold asserts count
 * from that user's 500 silver. Tests move SystemTime forward with ClockTo and then go through
 * BeginGame to the map, so the profits are read at the new time. Dispose loads back the user
 * captured before the constructor ran.
 */
using System;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The restaurant's profits from the map: the three daily shares, the deposit box and the
    // PROFITS pop-up of the activity queue. The time of day is moved on in SystemTime.
    public class ProfitTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the user from before
        /// NewUser, for Dispose to restore.
        /// </summary>
        private readonly string user = GameRecord.User.Format();

        public ProfitTests()
        {
            NewUser("ProfitTests", 2);
            // The user object outlives a test: the first start of a day, with an empty box.
            GameRecord.User.IsFirstTime = true;
            GameRecord.User.DepositBoxCount = 0;
            // With ProfitsTime at the current server time, the box has nothing to fill with unless
            // a test moves the time back.
            GameRecord.User.ProfitsTime = SystemTime.instance.ServerTime.ToString();
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        // The tests after these play with the user as it was.
        public void Dispose()
        {
            TSingleton<GameRecord>.Singleton.LoadUserFromJson(user);
        }

        // Moves the game clock on to the next hh:30, local time.
        private static void ClockTo(int hour)
        {
            // Takes hour:30 on today's date and ticks the clock by the gap to it.
            DateTime now = Convert.ToDateTime(SystemTime.instance.GetNowTime());
            DateTime at = now.Date.AddHours(hour).AddMinutes(30);
            // A moment that is not after now rolls to the next day, so the tick is always more
            // than zero and at most one day. Example: at 11:00, ClockTo(10) gives 10:30, which is
            // already past, so tomorrow's 10:30 is used and the tick is 23.5 hours.
            if (at <= now)
            {
                at = at.AddDays(1);
            }
            SystemTime.instance.Tick((long)(at - now).TotalMilliseconds);
        }

        private static void ToTheMap()
        {
            // A full launch each time means the map works out the profits again for the moved
            // clock.
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        private static WProfits OpenProfits()
        {
            Click("MainPanel/Profits");
            RunUntilVisible("Profits", 2f);
            // The window object is fetched after it shows, so tests can read its labels and
            // buttons.
            return (WProfits)TSingleton<UIManager>.Singleton.GetWindow("Profits");
        }

        private static void TakeReward()
        {
            RunUntilVisible("GetProfits", 2f);
            Click("GetProfits/Person/Reward");
            PlayerLoop.Run(1.5f);
        }

        private static int Items()
        {
            // The sum of the four booster counts, so a bonus item of any kind shows up as one
            // more.
            return GameRecord.User.itemZhaDanCount + GameRecord.User.itemCaihongCount + GameRecord.User.itemZhaYaoCount + GameRecord.User.itemChuiziCount;
        }

        [Fact]
        public void AShareIsTakenOnceInItsSlotAndAgainTheNextDay()
        {
            // 10:30 falls in the morning slot, so only the first of the three receive buttons is
            // on.
            ClockTo(10);
            ToTheMap();
            WProfits profits = OpenProfits();
            int morning = ProfitManager.instance.morningCount;
            Assert.Equal(morning.ToString(), profits.morningGold.text);
            Assert.True(profits.receiveButton[0].enabled);
            Assert.False(profits.receiveButton[1].enabled);
            Assert.False(profits.receiveButton[2].enabled);

            Click("Profits/Morning/Receive");
            TakeReward();
            // The 500 starting silver plus the morning share; the map's gold label must show the
            // same sum.
            Assert.Equal(500 + morning, GameRecord.User.silver);
            Assert.Equal((500 + morning).ToString(), MainPanelControl.instance.GoldCount.text);

            OpenProfits();
            // A second press on the same slot must not get through, and no GetProfits appears.
            Assert.False(PointerInput.Click(GameObject.Find(Popup + "Profits/Morning/Receive")));
            PlayerLoop.Run(1f);
            Assert.False(Visible("GetProfits"));

            // Another ClockTo(10) lands on 10:30 the next day. Silver stays as it was until the
            // share is taken, and the morning button is on again.
            ClockTo(10);
            ToTheMap();
            Assert.Equal(500 + morning, GameRecord.User.silver);
            profits = OpenProfits();
            Assert.True(profits.receiveButton[0].enabled);
        }

        [Fact]
        public void NoShareOutsideTheSlots()
        {
            // 7:30 lies in none of the three slots, so every button is off.
            ClockTo(7);
            ToTheMap();
            WProfits profits = OpenProfits();
            Assert.All(profits.receiveButton, b => Assert.False(b.enabled));
        }

        [Fact]
        public void TheBoxFillsWhileAwayUpTo1000AndEmptiesIntoTheGold()
        {
            // ProfitsTime is moved thirty days back. The L keeps the millisecond product,
            // 2,592,000,000, in long, past int's range. The box stops at 1000 and its bar is full.
            GameRecord.User.ProfitsTime = (SystemTime.instance.ServerTime - 30L * 24 * 3600 * 1000).ToString();
            ToTheMap();
            WProfits profits = OpenProfits();
            Assert.Equal("1000", profits.CollectCount.text);
            Assert.Equal(1f, profits.progressImage.fillAmount);

            Click("Profits/Box/Collect");
            TakeReward();
            // 1500 is the 500 start plus the full 1000 box; afterwards the box reads 0 and Collect
            // is off.
            Assert.Equal(1500, GameRecord.User.silver);
            Assert.Equal(0, GameRecord.User.DepositBoxCount);
            OpenProfits();
            Assert.Equal("0", profits.CollectCount.text);
            Assert.False(profits.collectButton.enabled);
        }

        [Fact]
        public void TheBoxFilledSinceAnEmptyShowIsCollected()
        {
            ToTheMap();
            WProfits profits = OpenProfits();
            Assert.False(profits.collectButton.enabled);
            Click("Profits/Close");
            PlayerLoop.Run(1f);

            // The count is set after the window showed the box empty, and reopening must pick it
            // up: 500 + 300 = 800.
            GameRecord.User.DepositBoxCount = 300;
            OpenProfits();
            Click("Profits/Box/Collect");
            TakeReward();
            Assert.Equal(800, GameRecord.User.silver);
        }

        [Fact]
        public void ABonusRollAddsItsItemWithTheGold()
        {
            ClockTo(21);
            ToTheMap();
            // The night row's odds are forced to 1 so the roll always gives an item. The row lives
            // in the TableDB singleton, so finally puts both values back.
            TableRestaurantProfit row = TSingleton<TableDB>.Singleton.RestaurantProfitTable[ProfitManager.instance.nightId];
            float accident = row.m_AccidentProbability;
            float items = row.m_ItemsProbability;
            row.m_AccidentProbability = 1f;
            row.m_ItemsProbability = 1f;
            try
            {
                int before = Items();
                int night = ProfitManager.instance.nightCount;
                OpenProfits();
                Click("Profits/Night/Receive");
                RunUntilVisible("GetProfits", 2f);
                // The pop-up lists one item before it is taken.
                Assert.Equal("1", GameObject.Find(Popup + "GetProfits/Person/Items/Count").GetComponent<UnityEngine.UI.Text>().text);

                TakeReward();
                Assert.Equal(before + 1, Items());
                // The item comes on top of the gold: silver is still 500 plus the night share.
                Assert.Equal(500 + night, GameRecord.User.silver);
            }
            finally
            {
                row.m_AccidentProbability = accident;
                row.m_ItemsProbability = items;
            }
        }

        [Fact]
        public void TheQueuedProfitsPopUpGivesItsGoldAndHammer()
        {
            // Queues the PROFITS activity as JSON, so ShowProfits opens when the map is entered.
            PlayerData.instance.ShowActivity = "{\"showList\":[" + (int)ACTIVITY_TYPE.PROFITS + "]}";
            ToTheMap();
            RunUntilVisible("ShowProfits", 3f);
            int hammers = GameRecord.User.itemChuiziCount;

            Click("ShowProfits/Receive");
            TakeReward();
            // 600 is the 500 start plus 100 from the pop-up, with one hammer added.
            Assert.Equal(600, GameRecord.User.silver);
            Assert.Equal(hammers + 1, GameRecord.User.itemChuiziCount);
        }
    }
}
