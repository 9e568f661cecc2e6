/*
 * Drives the story through clicks on window paths under Popup, waits with RunUntilVisible, and
 * checks GameRecord.User's points, line power and map data. ToTheMap is the shared setup: it
 * writes the user's story state, saves it, drops every window and relaunches, so each test starts
 * on MainPanel with state read back from the save. The other helpers build on it in order:
 * OpenDrama, then DoTask, then EndDialog, and ToTheNaming chains them to reach the naming window.
 * Tests that edit a shared table row set it back in a finally block.
 */
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The story: line power won in levels, the Drama window's tasks, and the cutscenes of the story
    // points with their dialogs, the naming and the hold bar.
    public class StoryTests
    {
        // A user on the map whose story is at the given points, with the given line power.
        private static void ToTheMap(int[] finished, int[] current, int linePower, int level = 2, System.Action more = null)
        {
            NewUser("StoryTests", level);
            GameRecord.User.finishPoint = new List<int>(finished);
            GameRecord.User.currentPoint = new List<int>(current);
            // progressPlot takes the last finished point, so { 1, 2 } gives 2. An empty finished
            // array would index -1 and throw.
            GameRecord.User.progressPlot = finished[finished.Length - 1];
            GameRecord.User.linePower = linePower;
            // A new user's record keeps these from the last one.
            PlayerData.instance.IsFinishDrama = false;
            PlayerData.instance.playerName = string.Empty;
            // So does a film an earlier test left playing.
            TSingleton<GoodsManager>.Singleton.isPlayFilm = false;
            // more runs after the story fields are set and before the save, so whatever it changes
            // is saved with them.
            more?.Invoke();
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            // Every open window is dropped before the relaunch, so the windows the test uses are
            // the ones Launch creates.
            TSingleton<UIManager>.Singleton.DestroyWindows();
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        // Whether the object at the path in the window is active, shown or not.
        private static bool Active(string window, string path)
        {
            // activeSelf reads only the object's own flag, so it can be true while a parent is
            // hidden.
            return TSingleton<UIManager>.Singleton.GetWindow(window).transform.Find(path).gameObject.activeSelf;
        }

        private static string TextAt(string path)
        {
            // GameObject.Find returns only active objects, so the path must be shown or the
            // GetComponent call fails.
            return GameObject.Find(Popup + path).GetComponent<Text>().text;
        }

        // Opens Drama from the map and waits for its task list.
        private static void OpenDrama()
        {
            Click("MainPanel/Drama");
            RunUntilVisible("Drama", 2f);
            PlayerLoop.Run(1.5f);
        }

        // Opens Drama, does the task in the given row and waits for its cutscene's first dialog.
        private static void DoTask(int row)
        {
            OpenDrama();
            Click("Drama/Tasks/Task" + row + "/DoIt");
            RunUntilVisible("DialogBox", 6f);
        }

        // Taps through the open dialog to its end.
        private static void EndDialog()
        {
            // At most 20 taps, 0.5 s apart. A dialog still showing after that fails the assert
            // below.
            for (int i = 0; i < 20 && Visible("DialogBox"); i++)
            {
                Click("DialogBox/Next");
                PlayerLoop.Run(0.5f);
            }
            Assert.False(Visible("DialogBox"));
        }

        private static void ToTheNaming()
        {
            // Point 2 is the only current point, so row 0 is its task, and the naming window
            // follows its dialog.
            ToTheMap(new[] { 1 }, new[] { 2 }, 1);
            DoTask(0);
            EndDialog();
            RunUntilVisible("ComeUPName", 2f);
        }

        [Fact]
        public void WonLevelAddsItsLinePowerToTheMap()
        {
            // Level 1 with 0 line power, so after the win the line power equals the level's award.
            ToTheMap(new[] { 1 }, new[] { 2 }, 0, 1);
            Click("MainPanel/Level/Start");
            RunUntilVisible("StartLevel", 2f);
            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
            int award = TSingleton<TableDB>.Singleton.LevelGoldTable[1].m_LinePowerAwards;
            TargetManager targets = GridManager.Instance().targetManager;
            // Calls CrushPiece targetVal times for each goal colour, using a piece of that colour,
            // so the goals finish without any swap being played.
            foreach (var goal in targets.targetsDic)
            {
                BasePiece piece = GridManager.Instance().GetNormalPieceList().Find(p => p.pieceColor == goal.Key);
                for (int i = 0; i < goal.Value.targetVal; i++)
                {
                    targets.CrushPiece(piece);
                }
            }
            RunUntilVisible("GameVictory", 30f);
            PlayerLoop.Run(2.5f);
            Click("GameVictory/Continue");
            RunUntilVisible("MainPanel", 15f);
            Assert.Equal(award, LinePower.instance.linePower);
            Assert.Equal(award.ToString(), TextAt("MainPanel/Linepower/LinepowerCount"));
            // The next point is paid for: the map's Drama button shows its red dot until opened.
            Assert.True(Active("MainPanel", "Drama/DramaRed"));
            Click("MainPanel/Drama");
            Assert.False(Active("MainPanel", "Drama/DramaRed"));
        }

        [Fact]
        public void TaskSpendsLinePowerAndOpensTheNextOnlyWhenItsPrerequisitesAreFinished()
        {
            // With 5 line power, each task here costs 2: the first leaves 5 - 2 = 3 and the second
            // leaves 3 - 2 = 1, as the asserts check.
            ToTheMap(new[] { 1, 2 }, new[] { 3, 4 }, 5);
            DoTask(0);
            Assert.Equal(3, LinePower.instance.linePower);
            EndDialog();
            RunUntilVisible("Drama", 3f);
            PlayerLoop.Run(1.5f);
            // Point 5 also needs point 4.
            Assert.Equal(new[] { 1, 2, 3 }, GameRecord.User.finishPoint);
            Assert.Equal(new[] { 4 }, GameRecord.User.currentPoint);
            // Point 4 is the only task left, so it moves to row 0 and row 1 is hidden.
            Assert.Equal("New Tables", TextAt("Drama/Tasks/Task0/Title"));
            Assert.False(Active("Drama", "Tasks/Task1"));
            Assert.Equal("3", TextAt("MainPanel/Linepower/LinepowerCount"));

            Click("Drama/Tasks/Task0/DoIt");
            RunUntilVisible("DialogBox", 6f);
            EndDialog();
            RunUntilVisible("Drama", 3f);
            PlayerLoop.Run(1.5f);
            Assert.Equal(new[] { 5 }, GameRecord.User.currentPoint);
            Assert.Equal("Opening Day", TextAt("Drama/Tasks/Task0/Title"));
            Assert.Equal(1, LinePower.instance.linePower);
        }

        [Fact]
        public void TaskWithoutEnoughLinePowerIsRefused()
        {
            // 1 line power is less than the 2 the task costs, so Drama closes, no dialog opens,
            // and the points and line power are unchanged.
            ToTheMap(new[] { 1, 2 }, new[] { 3, 4 }, 1);
            OpenDrama();
            Click("Drama/Tasks/Task0/DoIt");
            PlayerLoop.Run(3f);
            Assert.False(Visible("Drama"));
            Assert.False(Visible("DialogBox"));
            Assert.Equal(1, LinePower.instance.linePower);
            Assert.Equal(new[] { 1, 2 }, GameRecord.User.finishPoint);
            Assert.Equal(new[] { 3, 4 }, GameRecord.User.currentPoint);
        }

        // The chapter's last paid point fills its progress, and the chapter's reward is paid when
        // the gift is tapped; the story goes on with the chapter's closing point.
        [Fact]
        public void ChaptersLastPointPaysTheChapterRewardAndTheStoryGoesOn()
        {
            ToTheMap(new[] { 1, 2, 3, 4 }, new[] { 5 }, 3);
            int silver = GameRecord.User.silver;
            int hammers = GameRecord.User.itemChuiziCount;
            DoTask(0);
            EndDialog();
            RunUntilVisible("Drama", 3f);
            PlayerLoop.Run(4f);
            // The story is not marked finished, because a closing point still follows this
            // chapter.
            Assert.False(PlayerData.instance.IsFinishDrama);
            Assert.False(Active("Drama", "Tasks/OverWait"));
            Assert.Equal("Closing Time", TextAt("Drama/Tasks/Task0/Title"));
            Assert.Equal("100%", TextAt("Drama/Progress/Text"));

            // Row 1 of DailyRewardTable is the reward for this chapter. Tapping the gift adds
            // m_GoldAward to silver and m_ChuiZiAward to itemChuiziCount.
            TableDailyReward reward = TSingleton<TableDB>.Singleton.DailyRewardTable[1];
            Assert.Equal(reward.m_GoldAward.ToString(), TextAt("Drama/DayAward/Gold/Gold/Count"));
            Click("Drama/DayAward");
            PlayerLoop.Run(2f);
            Assert.Equal(silver + reward.m_GoldAward, GameRecord.User.silver);
            Assert.Equal(hammers + reward.m_ChuiZiAward, GameRecord.User.itemChuiziCount);
        }

        // The point before the end marks the story finished: the tasks give way to the wait, with
        // the last chapter full.
        [Fact]
        public void LastPointEndsTheContent()
        {
            // Every point up to 9 is finished, so row 0 is point 10.
            ToTheMap(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new[] { 10 }, 1);
            OpenDrama();
            Click("Drama/Tasks/Task0/DoIt");
            // Its film ends in the level start.
            RunUntilVisible("StartLevel", 8f);
            Assert.True(PlayerData.instance.IsFinishDrama);
            Click("StartLevel/Close");
            PlayerLoop.Run(1f);
            OpenDrama();
            Assert.True(Active("Drama", "Tasks/OverWait"));
            Assert.False(Active("Drama", "Tasks/Task0"));
            Assert.Equal("100%", TextAt("Drama/Progress/Text"));
        }

        [Fact]
        public void DialogShowsItsLinesInOrderAndEndsTheCutscenesWait()
        {
            ToTheMap(new[] { 1 }, new[] { 2 }, 1);
            DoTask(0);
            Table<TableCharactersDialog> lines = TSingleton<TableDB>.Singleton.CharactersDialogTable;
            for (int id = 1; id <= 3; id++)
            {
                PlayerLoop.Run(1f);
                Assert.Equal(lines[id].m_Content, TextAt("DialogBox/Content"));
                Assert.False(Visible("ComeUPName"));
                Click("DialogBox/Next");
            }
            PlayerLoop.Run(0.3f);
            Assert.False(Visible("DialogBox"));
            RunUntilVisible("ComeUPName", 1f);
        }

        [Fact]
        public void DialogWithARepeatedIdPlaysEachLineOnce()
        {
            ToTheMap(new[] { 1 }, new[] { 2 }, 0);
            // The dialog is opened directly with the id list "1|1|2". The repeated 1 is shown
            // once, so two taps on Next close it.
            TSingleton<UIManager>.Singleton.ShowWindow("DialogBox", new object[] { "1|1|2" });
            Table<TableCharactersDialog> lines = TSingleton<TableDB>.Singleton.CharactersDialogTable;
            foreach (int id in new[] { 1, 2 })
            {
                PlayerLoop.Run(1f);
                Assert.Equal(lines[id].m_Content, TextAt("DialogBox/Content"));
                Click("DialogBox/Next");
            }
            PlayerLoop.Run(0.5f);
            Assert.False(Visible("DialogBox"));
        }

        // A tab pressed while a task's line power flies in does not free the other task.
        [Fact]
        public void TabPressedWhileATaskIsPaidStartsNoSecondTask()
        {
            ToTheMap(new[] { 1, 2 }, new[] { 3, 4 }, 5);
            OpenDrama();
            Click("Drama/Tasks/Task0/DoIt");
            // 0.3 s after the first DoIt, while its line power is still being paid, the other tab
            // is opened and its DoIt is tapped. Click's result is ignored here.
            PlayerLoop.Run(0.3f);
            Click("Drama/Tabs/Tab1");
            PointerInput.Click(GameObject.Find(Popup + "Drama/Tasks/Task1/DoIt"));
            RunUntilVisible("DialogBox", 6f);
            PlayerLoop.Run(3f);
            // Only the first task's 2 line power is spent, 5 - 2 = 3, and only point 3 is
            // finished.
            Assert.Equal(3, LinePower.instance.linePower);
            Assert.Equal(new[] { 1, 2, 3 }, GameRecord.User.finishPoint);
        }

        [Fact]
        public void ChapterRewardShowsTheRainbowAndTheDynamiteInTheirOwnSlots()
        {
            ToTheMap(new[] { 1, 2 }, new[] { 3, 4 }, 0);
            OpenDrama();
            // The row is shared by the whole table, so the finally block sets both awards back to
            // 0 even if an assert fails.
            TableDailyReward reward = TSingleton<TableDB>.Singleton.DailyRewardTable[2];
            reward.m_CaiHongAward = 2;
            reward.m_ZhaYaoAward = 1;
            try
            {
                ((WDrama)TSingleton<UIManager>.Singleton.GetWindow("Drama")).InitReward(2);
                PlayerLoop.Run(3f);
                Assert.Equal("2", TextAt("Drama/DayAward/Items/Rainbow/Count"));
                Assert.Equal("1", TextAt("Drama/DayAward/Items/Salute/Count"));
            }
            finally
            {
                reward.m_CaiHongAward = 0;
                reward.m_ZhaYaoAward = 0;
            }
        }

        [Fact]
        public void NameGivenIsKeptAndAnEmptyOneRefused()
        {
            ToTheNaming();
            // The naming window opened by the story has no Close button, and OK with an empty name
            // keeps it open with the length hint.
            Assert.False(Active("ComeUPName", "Close"));
            Click("ComeUPName/OK");
            Assert.True(Visible("ComeUPName"));
            Assert.Equal("1 - 10 Char", TextAt("ComeUPName/Hint"));

            // The name is set straight on the InputField instead of being typed.
            GameObject.Find(Popup + "ComeUPName/NameInput").GetComponent<InputField>().text = "Anna";
            Click("ComeUPName/OK");
            RunUntilVisible("DialogBox", 2f);
            PlayerLoop.Run(2f);
            Assert.Equal("Nice to meet you, Anna! Our sign needs a new look.", TextAt("DialogBox/Content"));
            Assert.Equal("Anna", TextAt("DialogBox/Left/Name"));
            Assert.Equal("Anna", PlayerData.instance.playerName);

            // The settings' form: a close button that hands on to its callback.
            bool closed = false;
            System.Action action = () => closed = true;
            // The arguments { action, true } open the settings form, whose Close button calls
            // action.
            TSingleton<UIManager>.Singleton.ShowWindow("ComeUPName", new object[] { action, true }, UILayer.Popup, null);
            Click("ComeUPName/Close");
            Assert.True(closed);
        }

        [Fact]
        public void DecorationChosenInTheHoldBarIsSavedAndShownOnTheMap()
        {
            ToTheNaming();
            GameObject.Find(Popup + "ComeUPName/NameInput").GetComponent<InputField>().text = "Anna";
            Click("ComeUPName/OK");
            RunUntilVisible("DialogBox", 2f);
            EndDialog();
            RunUntilVisible("HoldBar", 2f);
            Assert.Equal("Neon Sign", TextAt("HoldBar/Buttons/Item1/Name"));
            Assert.False(Active("HoldBar", "Buttons/Choose"));

            // Item2 is tapped before Item1, so the preview must follow the last item tapped. After
            // one frame, map object 1201 shows Sign_Neon.
            Click("HoldBar/Buttons/Item2");
            Click("HoldBar/Buttons/Item1");
            PlayerLoop.Frame();
            Assert.StartsWith("Sign_Neon", MapObjectManager.instance.GetMapObject(1201).name);
            Click("HoldBar/Buttons/Choose");
            RunUntilVisible("Drama", 5f);
            // Choose saves decoration 1112 as the user's only map decoration.
            Assert.Equal(new[] { 1112 }, GameRecord.User.LargeMapData);

            // The saved choice is built again when the map loads.
            TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)SceneType.HALL, GameRecord.User.level);
            RunUntilVisible("MainPanel", 15f);
            PlayerLoop.Run(1f);
            Assert.Equal(new[] { 1112 }, GameRecord.User.LargeMapData);
            Assert.StartsWith("Sign_Neon", MapObjectManager.instance.GetMapObject(1201).name);
        }
        // A decoration held on the map opens the hold bar: an owned one or one the gold pays is
        // placed, one too dear is refused.
        [Fact]
        public void HeldDecorationOpensTheHoldBarWhichBuysOnlyWhatTheGoldPays()
        {
            ToTheMap(new[] { 1, 2 }, new[] { 3, 4 }, 0, 2, () =>
            {
                // Decoration 1111 is placed and owned, and 150 silver is set before the save.
                GameRecord.User.LargeMapData = new List<int> { 1111 };
                GameRecord.User.HaveBuyID = new List<int> { 1111 };
                GameRecord.User.silver = 150;
            });
            GameObject sign = MapObjectManager.instance.GetMapObject(1201).gameObject;
            Assert.StartsWith("Sign_Wood", sign.name);
            // A press held for 1.5 s before release counts as a hold on the sign.
            PointerInput.Press(sign);
            PlayerLoop.Run(1.5f);
            PointerInput.Release(sign);
            PlayerLoop.Frame();
            Assert.True(Visible("HoldBar"));
            Assert.True(Active("HoldBar", "Buttons"));

            // Item2 costs more than 150: TiShiFanKui opens, and the map data and silver stay as
            // they were.
            Click("HoldBar/Buttons/Item2");
            Click("HoldBar/Buttons/Choose");
            Assert.True(Visible("TiShiFanKui"));
            Assert.Equal(new[] { 1111 }, GameRecord.User.LargeMapData);
            Assert.Equal(150, GameRecord.User.silver);

            // Item1 is paid from silver, 150 - 100 = 50. It is placed as 1112 and added to
            // HaveBuyID.
            Click("HoldBar/Buttons/Item1");
            Click("HoldBar/Buttons/Choose");
            Assert.Equal(new[] { 1112 }, GameRecord.User.LargeMapData);
            Assert.Contains(1112, GameRecord.User.HaveBuyID);
            Assert.Equal(50, GameRecord.User.silver);
            PlayerLoop.Run(1f);
            Assert.StartsWith("Sign_Neon", MapObjectManager.instance.GetMapObject(1201).name);
        }
    }
}
