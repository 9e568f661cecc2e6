using System.Collections.Generic;
using ClientCore;
using UnityEngine;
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
        private static void ToTheMap(int[] finished, int[] current, int linePower, int level = 2)
        {
            NewUser("StoryTests", level);
            GameRecord.User.finishPoint = new List<int>(finished);
            GameRecord.User.currentPoint = new List<int>(current);
            GameRecord.User.progressPlot = finished[finished.Length - 1];
            GameRecord.User.linePower = linePower;
            // A new user's record keeps these from the last one.
            PlayerData.instance.IsFinishDrama = false;
            PlayerData.instance.playerName = string.Empty;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            TSingleton<UIManager>.Singleton.DestroyWindows();
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        // Whether the object at the path in the window is active, shown or not.
        private static bool Active(string window, string path)
        {
            return TSingleton<UIManager>.Singleton.GetWindow(window).transform.Find(path).gameObject.activeSelf;
        }

        private static string TextAt(string path)
        {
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
            for (int i = 0; i < 20 && Visible("DialogBox"); i++)
            {
                Click("DialogBox/Next");
                PlayerLoop.Run(0.5f);
            }
            Assert.False(Visible("DialogBox"));
        }

        private static void ToTheNaming()
        {
            ToTheMap(new[] { 1 }, new[] { 2 }, 1);
            DoTask(0);
            EndDialog();
            RunUntilVisible("ComeUPName", 2f);
        }

        [Fact]
        public void WonLevelAddsItsLinePowerToTheMap()
        {
            ToTheMap(new[] { 1 }, new[] { 2 }, 0, 1);
            Click("MainPanel/Level/Start");
            RunUntilVisible("StartLevel", 2f);
            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
            int award = TSingleton<TableDB>.Singleton.LevelGoldTable[1].m_LinePowerAwards;
            TargetManager targets = GridManager.Instance().targetManager;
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
        }

        [Fact]
        public void TaskSpendsLinePowerAndOpensTheNextOnlyWhenItsPrerequisitesAreFinished()
        {
            ToTheMap(new[] { 1, 2 }, new[] { 3, 4 }, 5);
            DoTask(0);
            Assert.Equal(3, LinePower.instance.linePower);
            EndDialog();
            RunUntilVisible("Drama", 3f);
            PlayerLoop.Run(1.5f);
            // Point 5 also needs point 4.
            Assert.Equal(new[] { 1, 2, 3 }, GameRecord.User.finishPoint);
            Assert.Equal(new[] { 4 }, GameRecord.User.currentPoint);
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

        // The point before the end marks the story finished: the tasks give way to the wait, and
        // the chapter's reward is paid when the gift is tapped.
        [Fact]
        public void LastPointEndsTheContentAndPaysTheChapterReward()
        {
            ToTheMap(new[] { 1, 2, 3, 4 }, new[] { 5 }, 3);
            int silver = GameRecord.User.silver;
            int hammers = GameRecord.User.itemChuiziCount;
            DoTask(0);
            EndDialog();
            RunUntilVisible("Drama", 3f);
            PlayerLoop.Run(4f);
            Assert.True(PlayerData.instance.IsFinishDrama);
            Assert.True(Active("Drama", "Tasks/OverWait"));
            Assert.False(Active("Drama", "Tasks/Task0"));
            Assert.Equal("100%", TextAt("Drama/Progress/Text"));

            TableDailyReward reward = TSingleton<TableDB>.Singleton.DailyRewardTable[1];
            Assert.Equal(reward.m_GoldAward.ToString(), TextAt("Drama/DayAward/Gold/Gold/Count"));
            Click("Drama/DayAward");
            PlayerLoop.Run(2f);
            Assert.Equal(silver + reward.m_GoldAward, GameRecord.User.silver);
            Assert.Equal(hammers + reward.m_ChuiZiAward, GameRecord.User.itemChuiziCount);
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
        public void NameGivenIsKeptAndAnEmptyOneRefused()
        {
            ToTheNaming();
            Assert.False(Active("ComeUPName", "Close"));
            Click("ComeUPName/OK");
            Assert.True(Visible("ComeUPName"));
            Assert.Equal("1 - 10 Char", TextAt("ComeUPName/Hint"));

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

            Click("HoldBar/Buttons/Item2");
            Click("HoldBar/Buttons/Item1");
            PlayerLoop.Frame();
            Assert.StartsWith("Sign_Neon", MapObjectManager.instance.GetMapObject(1201).name);
            Click("HoldBar/Buttons/Choose");
            RunUntilVisible("Drama", 5f);
            Assert.Equal(new[] { 1112 }, GameRecord.User.LargeMapData);

            // The saved choice is built again when the map loads.
            TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)SceneType.HALL, GameRecord.User.level);
            RunUntilVisible("MainPanel", 15f);
            PlayerLoop.Run(1f);
            Assert.Equal(new[] { 1112 }, GameRecord.User.LargeMapData);
            Assert.StartsWith("Sign_Neon", MapObjectManager.instance.GetMapObject(1201).name);
        }
    }
}
