/*
 * Drives the game from its map screen and checks the daily activity windows against a game clock
 * moved by hand. Each test builds a blank player with NewPlayer, moves the clock with SetClock,
 * reaches the map with ToTheMap, then clicks through windows and reads GameRecord.User and
 * PlayerData. Restart loads the last saved user record and opens the map again, so the next visit
 * sees only what a step saved. The clock is only moved forward, so each test's SetClock calls must
 * name rising times.
 */
using System;
using ClientCore;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The map's daily activities: the queue MainPanelControl fills on entering the map, the daily
    // login, the lucky wheel and the gift box. The day and the hour are set on the game clock.
    public class DailyEventTests
    {
        // Moves the game clock on to the given hour, days later (0: later today).
        private static void SetClock(int days, int hour)
        {
            // The game time comes back as a string and is parsed. The target is midnight of that
            // day plus the given days and hours. For example, at 14:30 on day D, SetClock(1, 9)
            // aims at D+1 09:00 and ticks 18.5 hours.
            DateTime now = Convert.ToDateTime(SystemTime.instance.GetNowTime());
            DateTime target = now.Date.AddDays(days).AddHours(hour);
            // A target that is not after now fails the test here. An example is SetClock(0, 10)
            // when the clock already reads 11:00. The difference handed to Tick would otherwise be
            // zero or negative.
            Assert.True(target > now);
            // The cast to long drops any fraction of a millisecond.
            SystemTime.instance.Tick((long)(target - now).TotalMilliseconds);
        }

        // A player with no past: NewUser's Clear keeps the activity fields of the user before.
        private static void NewPlayer(int level)
        {
            NewUser("DailyEventTests", level);
            // The record is first overwritten from a default UserSetting's serialized form. This
            // way the fields that Clear keeps also start from their defaults. The order is parse,
            // then Clear, then the values set below.
            GameRecord.User.Parse(new UserSetting().Format());
            GameRecord.User.Clear();
            GameRecord.User.level = level;
            // 500 silver is the base the reward checks count from. One daily reward brings it to
            // 600 and one gift box brings it to 550.
            GameRecord.User.silver = 500;
            GameRecord.User.GuideID = 1;
            GameRecord.User.IsFinishGuide = 1;
            // The record is saved so that Launch and Restart read this player rather than the
            // record of the user before.
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        private static void ToTheMap()
        {
            // Five seconds of player loop pass before BeginButton is clicked, then the map panel
            // gets up to 15 s to show.
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        // The game started again: the user record as it was last saved.
        private static void Restart()
        {
            // Loading from the saved record drops any in-memory change that was not saved.
            TSingleton<GameRecord>.Singleton.LoadUser();
            ToTheMap();
        }

        private static void ClaimDailyReward()
        {
            // The claim takes two clicks: Get, then the Reward window that Get opens. The waits
            // give each window time to show and to close.
            RunUntilVisible("DailyLogin", 3f);
            Click("DailyLogin/Content/Get");
            PlayerLoop.Run(1.5f);
            Click("DailyLogin/Reward");
            PlayerLoop.Run(2.5f);
        }

        private static string Queue()
        {
            // The queue is compared as the JSON text PlayerData keeps, e.g. {"showList":[2,3,6]}.
            return PlayerData.instance.ShowActivity;
        }

        [Fact]
        public void AFreshDayShowsItsQueuedWindowsOneAfterTheOtherInOrder()
        {
            // At level 12 on a new day at 9:00, the gift box shows first and the daily login waits
            // behind it.
            NewPlayer(12);
            SetClock(1, 9);
            ToTheMap();

            RunUntilVisible("GiftBox", 3f);
            Assert.False(Visible("DailyLogin"));
            // While the first window is up, the queue still holds all three entries. It is emptied
            // only once the last window is closed below.
            Assert.Equal("{\"showList\":[2,3,6]}", Queue());

            Click("GiftBox/Close");
            RunUntilVisible("DailyLogin", 2f);
            Assert.False(Visible("GiftBox"));

            ClaimDailyReward();
            RunUntilVisible("ActiveHint", 1f);
            // The hint that follows the daily reward is identified by its title text.
            Assert.Equal("GOURMET\r\nFESTIVAL", ((WActiveHint)TSingleton<UIManager>.Singleton.GetWindow("ActiveHint")).TitleText.text);

            Click("ActiveHint/Close");
            RunUntilVisible("RateUs", 2f);
            Click("RateUs/NoThanks");
            PlayerLoop.Run(2f);
            Assert.False(Visible("RateUs"));
            // Declining the rating window leaves the queue empty.
            Assert.Equal("{\"showList\":[]}", Queue());

            // Back on the map later that day, none of them shows again.
            SetClock(0, 10);
            Restart();
            PlayerLoop.Run(3f);
            Assert.False(Visible("GiftBox") || Visible("DailyLogin") || Visible("ActiveHint") || Visible("RateUs"));
        }

        [Fact]
        public void TheDailyRewardIsTakenOncePerDayAndTheRunGoesOnTheNextDay()
        {
            // A level 6 player on a new day. Each claim moves OnDay on by one.
            NewPlayer(6);
            SetClock(1, 9);
            ToTheMap();
            ClaimDailyReward();
            // 500 + 100 = 600. The map's gold counter shows the same figure.
            Assert.Equal(600, GameRecord.User.silver);
            Assert.Equal(2, GameRecord.User.OnDay);
            Assert.Equal("600", MainPanelControl.instance.GoldCount.text);

            // Later the same day there is no daily window, and OnDay stays at 2.
            SetClock(0, 15);
            Restart();
            PlayerLoop.Run(3f);
            Assert.False(Visible("DailyLogin"));
            Assert.Equal(2, GameRecord.User.OnDay);

            SetClock(1, 9);
            Restart();
            ClaimDailyReward();
            // The second day's reward is one item on itemZhaDanCount. Silver stays at 600.
            Assert.Equal(1, GameRecord.User.itemZhaDanCount);
            Assert.Equal(3, GameRecord.User.OnDay);

            // A day left out starts the run again from its first day.
            SetClock(2, 9);
            // Two days on, one day is skipped. The claim pays the first day's 100 again (600 + 100
            // = 700), and OnDay goes back to 2.
            Restart();
            ClaimDailyReward();
            Assert.Equal(700, GameRecord.User.silver);
            Assert.Equal(2, GameRecord.User.OnDay);
        }

        [Fact]
        public void InfiniteLivesInTheRowOfADayBeforeTheSeventhAreGiven()
        {
            NewPlayer(6);
            SetClock(1, 9);
            ToTheMap();
            // ActivityTable[1] is a shared table row changed in place. The finally block sets it
            // back to 0, so later tests read 0 from it.
            TableActivity day = TSingleton<TableDB>.Singleton.ActivityTable[1];
            // The row's value is set to 30. The check below allows one minute of slack by asking
            // for more than 29 minutes.
            day.m_InfiniteStrength = 30;
            try
            {
                ClaimDailyReward();
                Assert.True(Stamina.instance.staminaIsInfinite);
                // myTime is parsed as a date and compared with the machine clock, not the game
                // clock.
                Assert.True(DateTime.Parse(GameRecord.User.myTime) > DateTime.Now.AddMinutes(29));
            }
            finally
            {
                day.m_InfiniteStrength = 0;
            }
        }

        [Fact]
        public void ASpinAddsTheDrawnItemAndSpendsTheSpinOfTheDay()
        {
            NewPlayer(9);
            SetClock(1, 9);
            ToTheMap();
            Click("MainPanel/Lucky");
            RunUntilVisible("LuckyGuy", 1f);

            // The seed is set, one draw is made to learn the result, and the same seed is set
            // again. The wheel's own draw on Start then yields the same ProbInfo, provided nothing
            // else draws from UnityEngine.Random in between.
            UnityEngine.Random.InitState(7);
            ProbInfo drawn = LuckyConfig.RandomLuckyInfo();
            UnityEngine.Random.InitState(7);
            int silver = GameRecord.User.silver;
            // Index i holds the counter for item id i + 2. Item id 1 is silver, checked
            // separately.
            int[] items = { GameRecord.User.itemZhaDanCount, GameRecord.User.itemCaihongCount, GameRecord.User.itemChuiziCount, GameRecord.User.itemZhaYaoCount };
            Click("LuckyGuy/Start");
            PlayerLoop.Run(6.5f);

            WLuckGuy wheel = (WLuckGuy)TSingleton<UIManager>.Singleton.GetWindow("LuckyGuy");
            Assert.True(wheel.GetReward.activeSelf);
            // The wheel's z angle less a 22° offset is brought into 0–360; the double modulo also
            // handles negative angles. The 45° segments then give ids 1 to 8. Example: z = 157
            // gives 135, and round(3) % 8 + 1 = 4.
            float stop = ((wheel.turnPanel.transform.eulerAngles.z - 22f) % 360f + 360f) % 360f;
            Assert.Equal(drawn.id, (int)Math.Round(stop / 45f) % 8 + 1);
            int[] after = { GameRecord.User.itemZhaDanCount, GameRecord.User.itemCaihongCount, GameRecord.User.itemChuiziCount, GameRecord.User.itemZhaYaoCount };
            for (int i = 0; i < items.Length; i++)
            {
                // Only the drawn item's counter grows, by drawn.count. Every other counter is
                // unchanged.
                Assert.Equal(items[i] + (drawn.itemId == i + 2 ? drawn.count : 0), after[i]);
            }
            Assert.Equal(silver + (drawn.itemId == 1 ? drawn.count : 0), GameRecord.User.silver);

            Click("LuckyGuy/Reward");
            PlayerLoop.Run(2f);
            Assert.False(wheel.visible);
            // Once the day's spin is used, the map's lucky button is hidden, and it stays hidden
            // after a restart the same day.
            Assert.False(MainPanelControl.instance.openLuckButton.gameObject.activeSelf);

            SetClock(0, 15);
            Restart();
            Assert.False(MainPanelControl.instance.openLuckButton.gameObject.activeSelf);
        }

        [Fact]
        public void TheGiftBoxGivesItsRewardAfterAnAdAndWaitsForTheNextPartOfTheDay()
        {
            // At level 11 on a new day, the gift box opens on the map. Free adds 50 silver (500 to
            // 550) and one each to the two item counters checked.
            NewPlayer(11);
            SetClock(1, 9);
            ToTheMap();
            RunUntilVisible("GiftBox", 3f);
            Click("GiftBox/Free");
            PlayerLoop.Run(0.5f);
            Assert.False(Visible("GiftBox"));
            Assert.Equal(550, GameRecord.User.silver);
            Assert.Equal(1, GameRecord.User.itemChuiziCount);
            Assert.Equal(1, GameRecord.User.itemZhaDanCount);
            Assert.False(MainPanelControl.instance.openFree.gameObject.activeSelf);

            // At 11:00 the same part of the day has passed its gift, so neither the box nor its
            // map button shows.
            SetClock(0, 11);
            Restart();
            PlayerLoop.Run(2f);
            Assert.False(Visible("GiftBox"));
            Assert.False(MainPanelControl.instance.openFree.gameObject.activeSelf);

            // The next part of the day brings another, here taken through the map's button.
            SetClock(0, 13);
            Restart();
            RunUntilVisible("GiftBox", 3f);
            // A box closed without taking it can still be opened from the map's Free button.
            // Taking it brings silver from 550 to 600.
            Click("GiftBox/Close");
            PlayerLoop.Run(0.5f);
            Click("MainPanel/Free");
            RunUntilVisible("GiftBox", 1f);
            Click("GiftBox/Free");
            PlayerLoop.Run(0.5f);
            Assert.Equal(600, GameRecord.User.silver);

            // At 14:00 the gift of that part of the day is already taken.
            SetClock(0, 14);
            Restart();
            PlayerLoop.Run(2f);
            Assert.False(Visible("GiftBox"));
            Assert.False(MainPanelControl.instance.openFree.gameObject.activeSelf);
        }
    }
}
