/*
 * Drives the level loop through the real windows, scene changes and player loop. Each test reaches
 * the map through the shared TestGame helpers and starts a level, then plays out a win, a purchase
 * of steps or a failure. The helpers have to run in order: RunOutOfSteps works only after
 * StartLevelFromTheMap has built the grid. ToGameFail chains the map, the start, running out of
 * steps and closing BuySteps into the one path the GameFail tests branch from. The checks read
 * both the saved user record and the text on screen.
 */
using System;
using System.IO;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The windows around a level on the player loop: StartLevel from the map, the Loading window,
    // GamePanel, and the end of the level (GameVictory, BuySteps, GameFail).
    public class LevelFlowTests
    {

        /// <summary>
        /// xUnit makes a new instance for each test, so NewUser runs before every test with this
        /// class's name and 1. The silver checks below expect 500 at the start.
        /// </summary>
        public LevelFlowTests()
        {
            NewUser("LevelFlowTests", 1);
        }


        /// <summary>
        /// Static, so it outlives the per-test instances and is shared by every test in this class;
        /// TestGame.ToTheMap takes it by ref and may read and change it.
        /// </summary>
        private static bool s_begun;

        private static void ToTheMap()
        {
            TestGame.ToTheMap(ref s_begun);
        }

        /// <summary>
        /// Spends every step the level has left in one call, then waits for the board to settle so
        /// the step-out reaction (BuySteps) can follow.
        /// </summary>
        private static void RunOutOfSteps()
        {
            TargetManager targets = GridManager.Instance().targetManager;
            targets.useStep(targets.getStep());
            BoardAtRest();
        }

        [Fact]
        public void StartSpendsALifeAndEntersTheGameScene()
        {
            ToTheMap();
            int lives = Stamina.instance.stamina;
            // The stamina cost is read from the default game config row instead of being written
            // into the test.
            int use = TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID].m_UseStamina;

            StartLevelFromTheMap();

            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Assert.Equal(lives - use, Stamina.instance.stamina);
            Assert.Null(TSingleton<UIManager>.Singleton.GetWindow("Loading"));
            int steps = GridManager.Instance().getLevelConfig().getStep();
            // The step counter must match the level config both on the panel and in the target
            // manager; for example, a level set to 20 steps shows "20".
            Assert.Equal(steps.ToString(), GamePanelControl.instance.BuShuText.text);
            Assert.Equal(steps, GridManager.Instance().targetManager.getStep());
        }

        [Fact]
        public void TheSceneIsLoadingWhileTheLoadingWindowShows()
        {
            ToTheMap();
            // Enters the scene directly instead of through StartLevel. One frame later the Loading
            // window must already be up while the load is still running.
            TSingleton<ClientCore.Scene>.Singleton.EnterScene(3, 1);
            PlayerLoop.Frame();
            Assert.True(Visible("Loading"));
            Assert.True(ClientCore.Scene.IsLoading());

            RunUntilVisible("GamePanel", 15f);
            Assert.False(ClientCore.Scene.IsLoading());
        }

        [Fact]
        public void GoalsMetWinsRaisesTheLevelAndSavesIt()
        {
            ToTheMap();
            StartLevelFromTheMap();
            TargetManager targets = GridManager.Instance().targetManager;
            int baseReward = TSingleton<TableDB>.Singleton.LevelGoldTable[1].m_LevelBaseAward;
            int silver = GameRecord.User.silver;

            // Crushing the goal's pieces, one count each, meets the goals.
            foreach (var goal in targets.targetsDic)
            {
                // A piece of the goal's colour must be on the board. Crushing that same piece
                // counts once per call, so a goal of 3 gets three CrushPiece calls.
                BasePiece piece = GridManager.Instance().GetNormalPieceList().Find(p => p.pieceColor == goal.Key);
                Assert.NotNull(piece);
                for (int i = 0; i < goal.Value.targetVal; i++)
                {
                    targets.CrushPiece(piece);
                }
            }
            // The crushes alone set isFinishTarget, before any board motion; the victory window
            // follows only once the board is at rest.
            Assert.True(targets.isFinishTarget);
            BoardAtRest();
            RunUntilVisible("GameVictory", 20f);
            // The reward shown: the level's base award and what the end bonus added.
            int reward = int.Parse(GameObject.Find(Popup + "GameVictory/Reward/RewardCount").GetComponent<Text>().text);
            Assert.True(reward >= baseReward);

            Assert.Equal(2, GameRecord.User.level);
            // Reloading the save shows the new level was written out, not just held in memory.
            TSingleton<GameRecord>.Singleton.LoadUser();
            Assert.Equal(2, GameRecord.User.level);

            PlayerLoop.Run(2.5f);
            Click("GameVictory/Continue");
            PlayerLoop.Run(8f);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            // Continue adds exactly the reward the window showed; for example, a shown 150 on a
            // start of 500 ends at 650.
            Assert.Equal(silver + reward, GameRecord.User.silver);
            RunUntilVisible("MainPanel", 5f);
            Assert.Equal("2", MainPanelControl.instance.CurrentLevelCout.text);
        }

        // Level 5, after the guide's first levels, has its file and rows: it starts with its board
        // and goals.
        [Fact]
        public void TheLevelAfterFourStartsWithItsBoardAndGoals()
        {
            // The level is set and saved before reaching the map, so the map's Start begins level
            // 5.
            GameRecord.User.level = 5;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap();
            StartLevelFromTheMap();

            GridManager manager = GridManager.Instance();
            Assert.Equal(5, manager.level.levelId);
            Assert.False(manager.touchLock);
            Assert.NotEmpty(manager.targetManager.targetsDic);
            Assert.NotEmpty(manager.GetNormalPieceList());
        }

        [Fact]
        public void StepsOutOpensBuyStepsAndBuyingAddsFiveStepsForGold()
        {
            ToTheMap();
            StartLevelFromTheMap();
            RunOutOfSteps();
            RunUntilVisible("BuySteps", 1f);
            int price = TSingleton<TableDB>.Singleton.StepTable[1].m_PriceCount;
            Assert.Equal(price.ToString(), GameObject.Find(Popup + "BuySteps/Buy/Price").GetComponent<Text>().text);

            Click("BuySteps/Buy");
            PlayerLoop.Run(1f);

            // The purchase gives five steps, counted from zero because RunOutOfSteps spent them
            // all. With a price of 100, silver drops from 500 to 400.
            Assert.Equal(5, GridManager.Instance().targetManager.getStep());
            Assert.Equal("5", GamePanelControl.instance.BuShuText.text);
            Assert.Equal(500 - price, GameRecord.User.silver);
            Assert.False(Visible("BuySteps"));
            Assert.False(Visible("GameFail"));
        }

        [Fact]
        public void ClosingBuyStepsOpensGameFail()
        {
            ToTheMap();
            StartLevelFromTheMap();
            RunOutOfSteps();
            RunUntilVisible("BuySteps", 1f);

            Click("BuySteps/Close");
            RunUntilVisible("GameFail", 2f);

            Assert.False(Visible("BuySteps"));
            // Closing BuySteps spends no silver, the failure raises stuckCount from 0 to 1, and
            // the title names the level.
            Assert.Equal(500, GameRecord.User.silver);
            Assert.Equal("Level:1", GameObject.Find(Popup + "GameFail/Title").GetComponent<Text>().text);
            Assert.Equal(1, GameRecord.User.stuckCount);
        }

        private static void ToGameFail()
        {
            ToTheMap();
            StartLevelFromTheMap();
            RunOutOfSteps();
            RunUntilVisible("BuySteps", 1f);
            Click("BuySteps/Close");
            RunUntilVisible("GameFail", 2f);
            // Runs one more second of frames after the window shows, before the callers click its
            // buttons.
            PlayerLoop.Run(1f);
        }

        [Fact]
        public void GameFailsRetryOpensStartLevelAgain()
        {
            ToGameFail();

            Click("GameFail/Replay");
            RunUntilVisible("StartLevel", 2f);

            Assert.False(Visible("GameFail"));
            Assert.Equal("1", GameObject.Find(Popup + "StartLevel/LevelName/LevelText").GetComponent<Text>().text);
        }

        [Fact]
        public void GameFailsCloseGoesBackToTheMap()
        {
            ToGameFail();

            Click("GameFail/Close");
            PlayerLoop.Run(8f);

            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            RunUntilVisible("MainPanel", 5f);
            // Failing leaves the saved level where it was.
            Assert.Equal(1, GameRecord.User.level);
        }
    }
}
