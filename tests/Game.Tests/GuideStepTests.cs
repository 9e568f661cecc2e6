/*
 * Follows the guides that start by level on the map, in its windows and on the board. GuideUser
 * saves a user at a level with a starting guide id and an unfinished guide. After ToTheMap, each
 * test clicks objects under the guide root and checks curGuideCfg, PlayerData's GuideId and the
 * dialog text against NewbieGuideTable. Dispose completes and hides any guide still running and
 * marks the guide finished, so later tests play without it.
 */
using System;
using System.Linq;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The guides the map starts by the player's level after level 1: window steps on the map, in
    // Drama and in StartLevel, the hammer's window step in GamePanel and its board tap step.
    public class GuideStepTests : IDisposable
    {
        /// <summary>
        /// Root of the guide's objects; GuideText and ClickGuided build their paths from it.
        /// </summary>
        private const string Guide = "[GlobalUI_Root]/GlobalCanavs/Guide/NewbieGuide/";

        public void Dispose()
        {
            // When no guide step is running there is nothing to complete or hide.
            if (GuideManager.instance.curGuideCfg != null)
            {
                GuideManager.instance.CompleteGuide(GuideManager.instance.curGuideCfg.m_ID);
                NewbieGuideControl.instance.Hide();
            }
            PlayerData.instance.IsFinishGuide = true;
        }

        // A saved user at the level whose guide has not started.
        private static void GuideUser(int level, int guideId)
        {
            NewUser("GuideStepTests", level);
            GameRecord.User.GuideID = guideId;
            // 0 marks the guide unfinished, so the map starts the guide for this level.
            GameRecord.User.IsFinishGuide = 0;
            GameRecord.User.itemZhaDanCount = 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        private static void ToTheMap()
        {
            TestGame.Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        private static string GuideText()
        {
            return GameObject.Find(Guide + "Dialog/Text").GetComponent<Text>().text;
        }

        private static void ClickGuided(string name)
        {
            // Checked for null first, so a missing guide object fails as an assertion rather than
            // inside the click.
            GameObject target = GameObject.Find(Guide + name);
            Assert.NotNull(target);
            Assert.True(PointerInput.Click(target));
            // One frame lets the click be handled before the checks.
            PlayerLoop.Frame();
        }

        // Level 2's guide: the Drama window shows the story task's step; its button ends it and
        // hands on to the map's tips.
        [Fact]
        public void TheDramaStepEndsWithTheStoryTaskAndHandsOnToTheTips()
        {
            GuideUser(2, 0);
            GameRecord.User.linePower = 5;
            ToTheMap();
            // Level 2 selects step 8, but its dialog waits for the Drama window.
            Assert.Equal(8, GuideManager.instance.curGuideCfg.m_ID);
            Assert.False(Visible("NewbieGuide"));

            Click("MainPanel/Drama");
            RunUntilVisible("NewbieGuide", 2f);
            Assert.Equal(TSingleton<TableDB>.Singleton.NewbieGuideTable[8].m_GuideContent, GuideText());
            ClickGuided("DoIt");
            Assert.False(Visible("NewbieGuide"));
            // DoIt ends step 8 and moves on to 13, while Drama's own task button remains.
            Assert.Equal(13, GuideManager.instance.curGuideCfg.m_ID);
            Assert.NotNull(GameObject.Find(Popup + "Drama/Tasks/Task0/DoIt"));
        }

        // The Drama step waits for the Drama window: a level played first shows no guide, and the
        // Drama window shows the step afterwards.
        [Fact]
        public void ALevelPlayedBeforeTheDramaStepLeavesItForTheDramaWindow()
        {
            GuideUser(2, 0);
            ToTheMap();
            StartLevelFromTheMap();
            GridManager manager = GridManager.Instance();
            Assert.False(Visible("NewbieGuide"));
            // The board's guide object stays inactive as well as the dialog.
            Assert.False(manager.createManager.guide.gameObject.activeSelf);

            ToTheMap();
            Click("MainPanel/Drama");
            RunUntilVisible("NewbieGuide", 2f);
            Assert.Equal(TSingleton<TableDB>.Singleton.NewbieGuideTable[8].m_GuideContent, GuideText());
        }

        // Step 13 shows the tips and no tap to go on: the guided + button ends it, and the window it
        // opens shows step 14.
        [Fact]
        public void TheMapsTipsStepWaitsForTheGuidedButton()
        {
            GuideUser(2, 13);
            ToTheMap();
            RunUntilVisible("NewbieGuide", 2f);
            Assert.Equal(TSingleton<TableDB>.Singleton.NewbieGuideTable[13].m_GuideContent, GuideText());
            Assert.NotNull(GameObject.Find(Guide + "Tips"));
            // Step 13 shows Tips but no TapBtn, so only the guided button can end it.
            Assert.Null(GameObject.Find(Guide + "TapBtn"));

            ClickGuided("Gold/Add");
            Assert.False(Visible("NewbieGuide"));
            Assert.Equal(14, GuideManager.instance.curGuideCfg.m_ID);
            // The map's own Gold/Add button is still there behind the guide.
            Assert.NotNull(GameObject.Find(Popup + "MainPanel/Gold/Add"));
            RunUntilVisible("ClickGold", 2f);
            // Step 14 shows up to 3 s after the ClickGold window opens.
            RunUntilVisible("NewbieGuide", 3f);
            Assert.Equal(TSingleton<TableDB>.Singleton.NewbieGuideTable[14].m_GuideContent, GuideText());

            ClickGuided("Play");
            Assert.False(Visible("NewbieGuide"));
            // Play ends the guide: no step is running, GuideId is back to 0, and StartLevel opens.
            Assert.Null(GuideManager.instance.curGuideCfg);
            Assert.Equal(0, PlayerData.instance.GuideId);
            RunUntilVisible("StartLevel", 2f);
        }

        [Fact]
        public void TheHammersBoardStepTakesOnlyTheGuidedTap()
        {
            GuideUser(4, 0);
            ToTheMap();
            // Level 4 selects step 22, shown only once a level starts.
            Assert.Equal(22, GuideManager.instance.curGuideCfg.m_ID);
            Assert.False(Visible("NewbieGuide"));
            StartLevelFromTheMap();
            RunUntilVisible("NewbieGuide", 5f);
            GridManager manager = GridManager.Instance();

            ClickGuided("Item0");
            Assert.Equal(23, GuideManager.instance.curGuideCfg.m_ID);
            // After Item0 the item is locked on the board, and cell (5, 4) is lifted to sorting
            // order 17, above the guide.
            Assert.True(manager.itemLock);
            Assert.Equal(17, manager.m_grids[5, 4].getHighestPiece().spriteRender.sortingOrder);

            BasePiece other = manager.m_grids[3, 2].middlePiece;
            // A tap on another cell leaves its piece in place and the step at 23.
            Assert.True(PointerInput.Click(other.getGameObject()));
            PlayerLoop.Run(1f);
            Assert.Same(other, manager.m_grids[3, 2].middlePiece);
            Assert.Equal(23, GuideManager.instance.curGuideCfg.m_ID);

            BasePiece guided = manager.m_grids[5, 4].middlePiece;
            Assert.True(PointerInput.Click(guided.getGameObject()));
            PlayerLoop.Frame();
            Assert.Null(GuideManager.instance.curGuideCfg);
            Assert.False(Visible("NewbieGuide"));
            PlayerLoop.Run(1f);
            RunUntilStill(manager);
            // The guided tap ends the guide, and once the board settles cell (5, 4) holds a
            // different piece.
            Assert.NotSame(guided, manager.m_grids[5, 4].middlePiece);
        }

        // Back on the map, the hammer's tap step returns to step 22, which is finished: the guide
        // ends and the next level plays without it.
        [Fact]
        public void LeavingTheLevelDuringTheTapStepEndsTheGuide()
        {
            GuideUser(4, 0);
            ToTheMap();
            StartLevelFromTheMap();
            RunUntilVisible("NewbieGuide", 5f);
            GridManager manager = GridManager.Instance();
            ClickGuided("Item0");
            Assert.Equal(23, PlayerData.instance.GuideId);
            // GuideId 23 is saved before going back to the map.
            TSingleton<GameRecord>.Singleton.SaveUser(true);

            ToTheMap();

            Assert.Null(GuideManager.instance.curGuideCfg);
            Assert.Equal(0, PlayerData.instance.GuideId);
            // The board's click handler is cleared as the guide ends.
            Assert.Null(manager.clickDeleaget);
        }

        // Level 20 holds chess and clouds besides its conveyor.
        [Fact]
        public void TheConveyorsSwapStepLiftsTheConveyorsUntilTheGuidedSwap()
        {
            GuideUser(20, 0);
            ToTheMap();
            StartLevelFromTheMap();
            RunUntilVisible("NewbieGuide", 5f);
            GridManager manager = GridManager.Instance();
            Assert.Equal(30, GuideManager.instance.curGuideCfg.m_ID);
            SpriteRenderer conveyor = manager.createManager._dicConveyor.Values.First();
            // During step 30 the conveyor is lifted to 16, and the guided swap brings it back to
            // 5.
            Assert.Equal(16, conveyor.sortingOrder);
            BasePiece end = manager.m_grids[8, 1].middlePiece;

            // Dragging cell (4, 1) one step right is the guided swap.
            Drag(4, 1, 1, 0);

            Assert.Null(GuideManager.instance.curGuideCfg);
            Assert.Equal(5, conveyor.sortingOrder);
            RunUntilStill(manager);
            Assert.Equal(19, manager.targetManager.getStep());
            // After the board settles, 19 steps remain and the piece that was at (8, 1) has been
            // carried to (2, 1).
            Assert.Same(end, manager.m_grids[2, 1].middlePiece);
        }

        [Fact]
        public void AFinishedGuideIsNotShownAgainAfterAReload()
        {
            GuideUser(3, 0);
            ToTheMap();
            // Level 3 opens StartLevel by itself, and step 20 shows over its items.
            RunUntilVisible("StartLevel", 2f);
            RunUntilVisible("NewbieGuide", 2f);
            Assert.Equal(TSingleton<TableDB>.Singleton.NewbieGuideTable[20].m_GuideContent, GuideText());

            ClickGuided("Item0");
            Assert.False(Visible("NewbieGuide"));
            Assert.Equal(0, PlayerData.instance.GuideId);
            Assert.NotNull(GameObject.Find(Popup + "StartLevel/Items/Item0"));
            // Saved with the guide finished, then reloaded, so the check below reads the stored
            // state.
            TSingleton<GameRecord>.Singleton.SaveUser(true);

            TSingleton<GameRecord>.Singleton.LoadUser();
            ToTheMap();
            PlayerLoop.Run(2f);
            // After 2 s on the map neither StartLevel nor the guide has come up.
            Assert.False(Visible("StartLevel"));
            Assert.False(Visible("NewbieGuide"));
            Assert.Equal(0, PlayerData.instance.GuideId);
        }
    }
}
