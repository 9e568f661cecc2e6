/*
 * Launches the game with a user set up for the food or juice festival and goes to the map. It wins
 * or gives up levels by driving TargetManager directly, then checks PlayerData, the user record
 * and the festival windows. User shuts both festivals and saves. OpenFoodFestival and
 * OpenJuiceFestival then open one and save again, and Dispose clears the flags after each test.
 * Dates are stored as DateTime.Now.ToString() strings and read back with DateTime.Parse, both in
 * the current culture.
 */
using System;
using ClientCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The food festival (Gourmetfestival) over the won levels and the juice festival (JuiceFestival)
    // in a level, from the map as the game opens them.
    public class FestivalTests : IDisposable
    {
        /// <summary>
        /// The field is static so it lasts across the new instance xUnit makes for each test. It is
        /// handed by reference to TestGame.ToTheMap on every map visit.
        /// </summary>
        private static bool s_begun;

        // The festivals' flags outlive a new user, so none is left open for the tests after these.
        public void Dispose()
        {
            PlayerData.instance.IsFoodActiveOpen = false;
            PlayerData.instance.IsJuiceActiveOpen = false;
            PlayerData.instance.JuiceHasCollect = 0;
        }

        // A user with neither festival open, so each test opens the one it needs.
        private static void User(int level)
        {
            NewUser("FestivalTests", level);
            PlayerData.instance.IsFoodActiveOpen = false;
            PlayerData.instance.IsFirstFood = false;
            PlayerData.instance.NewFoodActive = 2;
            PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
            PlayerData.instance.IsJuiceActiveOpen = false;
            PlayerData.instance.LastJuiceTime = DateTime.Now.ToString();
            PlayerData.instance.JuiceHasCollect = 0;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        private static void OpenFoodFestival(int throughCount)
        {
            PlayerData.instance.IsFoodActiveOpen = true;
            // The festival ends two days ahead by the machine clock. ThroughCount is the number of
            // won levels already counted toward it.
            GameRecord.User.foodTime = DateTime.Now.AddDays(2).ToString();
            GameRecord.User.ThroughCount = throughCount;
            // Both progress values start at 0, so the bar fills from empty.
            PlayerData.instance.FoodProgress = 0;
            PlayerData.instance.FoodLastProgress = 0;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        private static void OpenJuiceFestival(int collected)
        {
            PlayerData.instance.IsJuiceActiveOpen = true;
            // LastJuiceTime is set an hour ahead, with the given count already collected.
            PlayerData.instance.LastJuiceTime = DateTime.Now.AddHours(1).ToString();
            PlayerData.instance.JuiceHasCollect = collected;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        // The map panel, with the activity queue of its OnShow left empty.
        private static void ToTheMap()
        {
            TestGame.ToTheMap(ref s_begun);
            // Clearing the queue keeps the daily windows from covering the festival windows.
            PlayerData.instance.ShowActivity = string.Empty;
        }

        private static void WinTheLevel()
        {
            // One step left keeps the end bonus short; the specials left on the board are still set
            // off one by one first, up to some 35 s of game time.
            TargetManager targets = GridManager.Instance().targetManager;
            // One step is left: with 20 steps left, 19 are used.
            targets.useStep(targets.getStep() - 1);
            foreach (var goal in targets.targetsDic)
            {
                // One normal piece of each target's colour is crushed targetVal times, so every
                // target counter reaches its value.
                BasePiece piece = GridManager.Instance().GetNormalPieceList().Find(p => p.pieceColor == goal.Key);
                for (int i = 0; i < goal.Value.targetVal; i++)
                {
                    targets.CrushPiece(piece);
                }
            }
            // Once the board is at rest, the victory window gets up to 60 s to show. Then 2.5 s
            // pass before Continue is clicked.
            BoardAtRest();
            RunUntilVisible("GameVictory", 60f);
            PlayerLoop.Run(2.5f);
            Click("GameVictory/Continue");
        }

        private static void GiveUpTheLevel()
        {
            TargetManager targets = GridManager.Instance().targetManager;
            // Using every step brings up the BuySteps offer. Closing it leads to the GameFail
            // window, which is closed in turn.
            targets.useStep(targets.getStep());
            BoardAtRest();
            RunUntilVisible("BuySteps", 1f);
            Click("BuySteps/Close");
            RunUntilVisible("GameFail", 2f);
            PlayerLoop.Run(1f);
            Click("GameFail/Close");
        }

        private static bool Active(string path)
        {
            // GameObject.Find returns null for inactive objects. activeInHierarchy also needs
            // every parent to be active.
            GameObject go = GameObject.Find(Popup + path);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void TheFoodFestivalOpensAtItsLevelAndShowsWithStartLevel()
        {
            User(Constants.FoodOpenLevel);
            // With IsFirstFood at FoodOpenLevel, the map opens the festival, resets ThroughCount
            // from 3 to 0, and sets foodTime about two days ahead; 1.9 days is checked.
            PlayerData.instance.IsFirstFood = true;
            GameRecord.User.ThroughCount = 3;
            GameRecord.User.DailyUpdate = 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);

            ToTheMap();

            Assert.True(PlayerData.instance.IsFoodActiveOpen);
            Assert.Equal(0, GameRecord.User.ThroughCount);
            Assert.True(MainPanelControl.instance.GourmetOpen.activeSelf);
            Assert.True(DateTime.Parse(GameRecord.User.foodTime) > DateTime.Now.AddDays(1.9));
            Click("MainPanel/Level/Start");
            PlayerLoop.Run(0.5f);
            Assert.True(Visible("StartLevel"));
            Assert.True(Visible("Gourmetfestival"));
        }

        [Fact]
        public void AnExpiredFoodFestivalEndsOnTheMap()
        {
            User(12);
            OpenFoodFestival(4);
            // With foodTime a minute past, the map ends the festival: ThroughCount goes to 0 and
            // FoodOverLevel records level 12.
            GameRecord.User.foodTime = DateTime.Now.AddMinutes(-1).ToString();
            GameRecord.User.isFoodOpen = true;
            TSingleton<GameRecord>.Singleton.SaveUser(true);

            ToTheMap();

            Assert.False(PlayerData.instance.IsFoodActiveOpen);
            Assert.Equal(0, GameRecord.User.ThroughCount);
            Assert.Equal(12, GameRecord.User.FoodOverLevel);
            Assert.False(MainPanelControl.instance.GourmetOpen.activeSelf);
        }

        [Fact]
        public void TheSecondWonLevelFillsTheFoodFestivalAndItsGiftIsAdded()
        {
            User(Constants.FoodOpenLevel);
            // ThroughCount 1 plus one win makes 2. The bar stops at 0.195 with the first cake
            // layer shown, and Reward0 pays from ActivityTable[10].
            OpenFoodFestival(1);
            ToTheMap();
            StartLevelFromTheMap();

            WinTheLevel();
            RunUntilVisible("Gourmetfestival", 15f);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.Equal(2, GameRecord.User.ThroughCount);
            // Polls in 0.25 s steps, for up to 10 s, until Reward0 becomes active.
            for (float t = 0f; t < 10f && !Active("Gourmetfestival/Reward/Reward0"); t += 0.25f)
            {
                PlayerLoop.Run(0.25f);
            }
            WGourmetfestival festival = WGourmetfestival.instance;
            // The bar may still be growing, so only a lower bound is checked. The saved progress
            // must be exactly 0.195.
            Assert.True(festival.JinduImage.fillAmount >= 0.195f);
            Assert.Equal(0.195f, PlayerData.instance.FoodLastProgress);
            Assert.True(festival.CakeLayer[0].activeSelf);
            Assert.False(festival.CakeLayer[1].activeSelf);
            Assert.False(Active("Gourmetfestival/Reward/Reward1"));

            TableActivity gift = TSingleton<TableDB>.Singleton.ActivityTable[10];
            int silver = GameRecord.User.silver;
            int bombs = GameRecord.User.itemZhaDanCount;
            Click("Gourmetfestival/Reward/Reward0");
            PlayerLoop.Run(1f);

            Assert.Equal(silver + gift.m_GoldAward, GameRecord.User.silver);
            Assert.Equal(bombs + gift.m_ZhaDanAward, GameRecord.User.itemZhaDanCount);
            Assert.False(Visible("Gourmetfestival"));
            Assert.True(PlayerData.instance.IsFoodActiveOpen);
        }

        // At the second stage, its gift taken, the festival shows with StartLevel: Escape gives
        // nothing.
        [Fact]
        public void EscapeWithNoGiftShownGivesNothing()
        {
            User(Constants.FoodOpenLevel);
            // ThroughCount 2 with that stage's gift already taken, so no reward is shown when the
            // window opens with StartLevel.
            OpenFoodFestival(2);
            ToTheMap();
            Click("MainPanel/Level/Start");
            RunUntilVisible("Gourmetfestival", 1f);
            int silver = GameRecord.User.silver;
            Input.PressKey(KeyCode.Escape);
            PlayerLoop.Run(1f);
            Assert.Equal(silver, GameRecord.User.silver);
        }

        [Fact]
        public void TheTwelfthWonLevelEndsTheFoodFestivalWithItsLastGift()
        {
            User(16);
            // ThroughCount 11 plus one win makes 12. That ends the festival, records level 16, and
            // shows the last gift from ActivityTable[12], which also gives infinite lives.
            OpenFoodFestival(11);
            ToTheMap();
            StartLevelFromTheMap();

            WinTheLevel();
            RunUntilVisible("Gourmetfestival", 15f);
            for (float t = 0f; t < 20f && !Active("Gourmetfestival/Reward/Reward2"); t += 0.25f)
            {
                PlayerLoop.Run(0.25f);
            }
            Assert.True(Active("Gourmetfestival/Reward/Reward2"));
            Assert.False(PlayerData.instance.IsFoodActiveOpen);
            Assert.Equal(0, GameRecord.User.ThroughCount);
            Assert.Equal(16, GameRecord.User.FoodOverLevel);
            Assert.True(WGourmetfestival.instance.CakeLayer[2].activeSelf);

            TableActivity gift = TSingleton<TableDB>.Singleton.ActivityTable[12];
            int silver = GameRecord.User.silver;
            Click("Gourmetfestival/Reward/Reward2");
            PlayerLoop.Run(1f);

            Assert.Equal(silver + gift.m_GoldAward, GameRecord.User.silver);
            Assert.True(Stamina.instance.staminaIsInfinite);
            // The infinite lives must last the row's minutes, less one minute of slack.
            Assert.True(DateTime.Parse(GameRecord.User.myTime) > DateTime.Now.AddMinutes(gift.m_InfiniteStrength - 1));
        }

        [Fact]
        public void TheJuiceFestivalOpensAtItsLevelAndCountsCrushedPieces()
        {
            User(Constants.JuiceOpenLevel);
            // An empty LastJuiceTime lets the map open the juice festival at JuiceOpenLevel.
            PlayerData.instance.LastJuiceTime = string.Empty;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            Assert.True(PlayerData.instance.IsJuiceActiveOpen);
            StartLevelFromTheMap();
            Assert.True(Visible("JuiceFestival"));

            // Level 15 starts with two bombs side by side: swapping them crushes the pieces round.
            Drag(4, 4, 1, 0);
            // The loop waits for the grid to settle, then two more seconds let the bar catch up.
            RunUntilStill(GridManager.Instance());
            PlayerLoop.Run(2f);

            int collected = PlayerData.instance.JuiceHasCollect;
            Assert.True(collected > 9);
            WJuiceFestival juice = (WJuiceFestival)TSingleton<UIManager>.Singleton.GetWindow("JuiceFestival");
            // The bar grows 0.01 a frame up to the count, so it may stop up to 0.01 past it.
            float progress = Math.Min(1f, (float)collected / Constants.juice_collect_count);
            // For example, 30 collected of a count of 100 gives 0.3, and the fill must lie between
            // 0.299 and 0.311.
            Assert.InRange(juice.JuiceImage.fillAmount, progress - 0.001f, progress + 0.011f);
        }

        [Fact]
        public void TheJuiceFestivalReopensOnlyTwoDaysAfterTheLastOne()
        {
            User(Constants.JuiceOpenLevel);
            // A festival that ended one day ago keeps the juice festival shut.
            PlayerData.instance.LastJuiceTime = DateTime.Now.AddDays(-1).ToString();
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            Assert.False(PlayerData.instance.IsJuiceActiveOpen);

            // Four days or more roll at juice_open_rate[3], which is sure.
            PlayerData.instance.LastJuiceTime = DateTime.Now.AddDays(-5).ToString();
            // JusicCheckTime is also set five days back, so today's check has not yet run. The map
            // then moves it to today and sets LastJuiceTime more than 59 minutes ahead.
            PlayerData.instance.JusicCheckTime = DateTime.Now.AddDays(-5).ToString();
            ToTheMap();
            Assert.True(PlayerData.instance.IsJuiceActiveOpen);
            // Only the day of the month is compared.
            Assert.Equal(DateTime.Now.Day, DateTime.Parse(PlayerData.instance.JusicCheckTime).Day);
            Assert.True(DateTime.Parse(PlayerData.instance.LastJuiceTime) > DateTime.Now.AddMinutes(59));
        }

        [Fact]
        public void AWonLevelPaysTheCollectedJuiceAndEndsTheFestival()
        {
            User(16);
            ToTheMap();
            // The festival is opened after the map visit with exactly the count collected.
            OpenJuiceFestival(Constants.juice_collect_count);
            StartLevelFromTheMap();
            int silver = GameRecord.User.silver;

            WinTheLevel();
            for (float t = 0f; t < 5f && !Active("JuiceFestival/Reward"); t += 0.25f)
            {
                PlayerLoop.Run(0.25f);
            }
            int gold = TSingleton<TableDB>.Singleton.ActivityTable[13].m_GoldAward;
            Assert.Equal(gold.ToString(), GameObject.Find(Popup + "JuiceFestival/Reward/Gold").GetComponent<Text>().text);
            Assert.False(PlayerData.instance.IsJuiceActiveOpen);
            // Expected silver is the level reward plus the juice gold. LoadUser confirms both were
            // saved and are not only in memory.
            silver += TSingleton<GoodsManager>.Singleton.levelRewardCount + gold;
            TSingleton<GameRecord>.Singleton.LoadUser();
            Assert.Equal(silver, GameRecord.User.silver);

            Click("JuiceFestival/Reward/Get");
            PlayerLoop.Run(8f);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            // Get adds nothing beyond what was already paid.
            Assert.Equal(silver, GameRecord.User.silver);
        }

        [Fact]
        public void GivingUpPaysTheJuiceOnlyPastItsCount()
        {
            User(16);
            ToTheMap();
            // One short of the count, so giving up pays nothing and the festival stays open.
            OpenJuiceFestival(Constants.juice_collect_count - 1);
            StartLevelFromTheMap();
            int silver = GameRecord.User.silver;

            GiveUpTheLevel();
            PlayerLoop.Run(8f);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.True(PlayerData.instance.IsJuiceActiveOpen);
            Assert.Equal(silver, GameRecord.User.silver);

            RunUntilVisible("MainPanel", 5f);
            PlayerData.instance.ShowActivity = string.Empty;
            // One past the count, so giving up pays ActivityTable[13]'s gold and shuts the
            // festival.
            OpenJuiceFestival(Constants.juice_collect_count + 1);
            StartLevelFromTheMap();
            GiveUpTheLevel();
            PlayerLoop.Run(1f);
            Assert.True(Active("JuiceFestival/Reward"));
            Assert.False(PlayerData.instance.IsJuiceActiveOpen);
            Assert.Equal(silver + TSingleton<TableDB>.Singleton.ActivityTable[13].m_GoldAward, GameRecord.User.silver);

            Click("JuiceFestival/Reward/Get");
            PlayerLoop.Run(8f);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        }
    }
}
