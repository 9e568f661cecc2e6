/*
 * Drives the shop and related windows from the map: store purchases, video gold, the ClickGold
 * window and the special offer's countdown. A purchase pays only while
 * StandInStore.PayNextPurchases is set, and a PayCount added to StatManager counts its Pay calls.
 * Video and offer waits are ended by writing a time already past into PlayerData or
 * GameRecord.User and running one frame. Each test gets a fresh user from the constructor.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The shop and the windows that sell, opened from the map's buttons: purchases through
    // IAPManager and the stand-in store, the video gold and the special offer's time.
    public class ShopTests
    {
        public ShopTests()
        {
            NewUser("ShopTests", 10);
        }

        private static void ToTheMap()
        {
            TestGame.Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        private static void OpenTheShop()
        {
            Click("MainPanel/ChickGold");
            RunUntilVisible("Shop", 2f);
        }

        [Fact]
        public void AnUnpaidPurchaseChangesNothing()
        {
            ToTheMap();
            OpenTheShop();
            int silver = GameRecord.User.silver;
            int bombs = GameRecord.User.itemZhaDanCount;

            // PayNextPurchases is not set, so the purchase is not paid, and gold, bombs and
            // windows stay as they were.
            Click("Shop/First/Gift0/Buy");
            PlayerLoop.Run(1f);

            Assert.Equal(silver, GameRecord.User.silver);
            Assert.Equal(bombs, GameRecord.User.itemZhaDanCount);
            Assert.False(Visible("TiShiFanKui"));
            Assert.True(Visible("Shop"));
        }

        [Fact]
        public void APaidPurchaseAddsThePacksGoldAndItemsOnceSavesThemAndSendsTheStatistics()
        {
            ToTheMap();
            OpenTheShop();
            // The asserts treat goods 3001 as the pack Gift0 sells, so its counts give the
            // expected gains.
            TableGoods pack = TSingleton<TableDB>.Singleton.GoodsTable[3001];
            int silver = GameRecord.User.silver;
            int bombs = GameRecord.User.itemZhaDanCount;
            int hammers = GameRecord.User.itemChuiziCount;
            PayCount pays = new PayCount();
            // PayCount counts the Pay overload that takes an item, and one purchase must make
            // exactly one such call.
            StatManager.instance.Add(pays);

            // The flag is cleared in finally right after the click, so only this purchase is paid
            // even if the click throws.
            StandInStore.PayNextPurchases = true;
            try
            {
                Click("Shop/First/Gift0/Buy");
            }
            finally
            {
                StandInStore.PayNextPurchases = false;
            }
            PlayerLoop.Run(1f);

            Assert.Equal(silver + pack.m_Count, GameRecord.User.silver);
            Assert.Equal(bombs + pack.m_ZhadanItem, GameRecord.User.itemZhaDanCount);
            Assert.Equal(hammers + pack.m_ChuiziItem, GameRecord.User.itemChuiziCount);
            Assert.Equal(1, pays.count);
            Assert.True(Visible("TiShiFanKui"));
            // Loading the user again from storage shows that the gains were saved and not only
            // held in memory.
            TSingleton<GameRecord>.Singleton.LoadUser();
            Assert.Equal(silver + pack.m_Count, GameRecord.User.silver);
            Assert.Equal(bombs + pack.m_ZhadanItem, GameRecord.User.itemZhaDanCount);
        }

        [Fact]
        public void AWatchedVideoAddsTheAwardAndTheWatchRowWaitsTwoMinutes()
        {
            ToTheMap();
            OpenTheShop();
            Assert.True(GameObject.Find(Popup + "Shop/First/Video").activeInHierarchy);
            Button watch = GameObject.Find(Popup + "Shop/First/Video/Watch").GetComponent<Button>();
            int silver = GameRecord.User.silver;
            int count = PlayerData.instance.WatchVideoCount;
            // At least one watch must be left, or the video row would have nothing to give.
            Assert.True(count > 0);

            Click("Shop/First/Video/Watch");
            PlayerLoop.Run(1f);

            // Gold rises by the m_GoldAward of ActivityTable row 15, and the map's gold label
            // follows.
            Assert.Equal(silver + TSingleton<TableDB>.Singleton.ActivityTable[15].m_GoldAward, GameRecord.User.silver);
            Assert.Equal(GameRecord.User.silver.ToString(), GameObject.Find(Popup + "MainPanel/Gold/GoldCount").GetComponent<Text>().text);
            Assert.Equal(count - 1, PlayerData.instance.WatchVideoCount);
            Assert.False(watch.enabled);
            // The next watch is set about two minutes ahead; 100 to 120 seconds allows for the
            // time the run took.
            Assert.InRange((DateTime.Parse(PlayerData.instance.WatchVideoTime) - DateTime.Now).TotalSeconds, 100, 120);

            // A time one second in the past plus one frame ends the wait. IsWatchVideo turns true,
            // and reopening the shop turns the button back on.
            PlayerData.instance.WatchVideoTime = DateTime.Now.AddSeconds(-1).ToString();
            PlayerLoop.Frame();
            Assert.True(PlayerData.instance.IsWatchVideo);
            Click("Shop/Close");
            PlayerLoop.Run(1f);
            OpenTheShop();
            Assert.True(watch.enabled);
        }

        // The shop as a level opens it when gold is short for a booster, with no map panel.
        [Fact]
        public void TheLastVideoWatchedInALevelLeavesTheWatchButtonOffAfterTheWait()
        {
            TestGame.Play(1);
            // Only one watch is left. After it the count is 0, and the button must stay off even
            // once the wait has passed.
            PlayerData.instance.WatchVideoCount = 1;
            PlayerData.instance.IsWatchVideo = true;
            TSingleton<UIManager>.Singleton.ShowWindow("Shop", new UnityEngine.Object[0], UILayer.Popup, null);
            RunUntilVisible("Shop", 2f);
            Button watch = GameObject.Find(Popup + "Shop/First/Video/Watch").GetComponent<Button>();
            Click("Shop/First/Video/Watch");
            PlayerLoop.Run(1f);
            Assert.Equal(0, PlayerData.instance.WatchVideoCount);

            PlayerData.instance.WatchVideoTime = DateTime.Now.AddSeconds(-1).ToString();
            PlayerLoop.Frame();
            Assert.False(watch.enabled);
        }

        [Fact]
        public void TheGoldButtonOpensClickGold()
        {
            ToTheMap();

            Click("MainPanel/Gold/Add");
            RunUntilVisible("ClickGold", 1f);
            Click("ClickGold/Close");
            PlayerLoop.Run(1f);

            Assert.False(Visible("ClickGold"));
        }

        // A new day past level 1 arms the offer (1); a lost level starts it (2) for an hour, and the
        // map's button counts it down and hides when it ends (3).
        [Fact]
        public void TheSpecialOfferShowsWhileItsTimeRunsAndEndsAfter()
        {
            // DailyUpdate 1, saved before launch, arms the offer for this user: IntSpecialPark is
            // 1 and the map button is still hidden.
            GameRecord.User.DailyUpdate = 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            GameObject special = MainPanelControl.instance.specialButton.gameObject;
            Assert.Equal(1, GameRecord.User.IntSpecialPark);
            Assert.False(special.activeSelf);

            // State 2 with thirty minutes left; after the shop is opened and closed, the map shows
            // the button.
            GameRecord.User.IntSpecialPark = 2;
            GameRecord.User.SpecialParkTime = DateTime.Now.AddMinutes(30).ToString();
            OpenTheShop();
            Click("Shop/Close");
            PlayerLoop.Run(1f);
            Assert.True(special.activeSelf);
            // The label reads minutes : seconds, and 29 or 30 minutes allows for the moments
            // already run.
            Assert.Matches("^(29|30) : [0-5][0-9]$", special.transform.Find("SpecialTime").GetComponent<Text>().text);

            Click("MainPanel/Special");
            RunUntilVisible("SpecialOffer", 1f);
            int silver = GameRecord.User.silver;
            // Buy is not paid here, so silver stays the same and the offer remains in state 2.
            Click("SpecialOffer/Buy");
            Assert.Equal(silver, GameRecord.User.silver);
            Assert.Equal(2, GameRecord.User.IntSpecialPark);

            // An end time one second past makes the next frame hide the button and move the offer
            // to state 3.
            GameRecord.User.SpecialParkTime = DateTime.Now.AddSeconds(-1).ToString();
            PlayerLoop.Frame();
            Assert.False(special.activeSelf);
            Assert.Equal(3, GameRecord.User.IntSpecialPark);
        }

        /// <summary>
        /// An IStat that ignores every call except the Pay overload with an item, which it counts.
        /// </summary>
        private class PayCount : IStat
        {
            public int count;

            public void Init(string appKey, string appId, string channel) { }
            public void StartLevel(string level) { }
            public void FailLevel(string level) { }
            public void FinishLevel(string level) { }
            public void SetUserLevel(int level) { }
            public void Event(StatEvent eventType) { }
            public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes) { }
            public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value) { }
            public void Buy(string item, int amount, double price) { }
            public void Bonus(double coin, StatBonusSource source) { }
            public void Bonus(string item, int amount, double price, StatBonusSource source) { }
            public void Use(string item, int amount, double price) { }
            public void OnApplicationPause(bool pauseStatus) { }
            public void Pay(double cash, StatPaySource source, string item, int amount, double price) { count++; }
            public void Pay(double cash, StatPaySource source, double coin) { }
            public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value) { }
        }
    }
}
