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
    // The newbie guide of a new player's first level: story 1 on the map sets guide step 1, the
    // game scene shows it over the board, and only the guided swap is taken.
    public class GuideTests : IDisposable
    {
        public GuideTests()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GuideTests_" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            // Other tests play without the guide.
            if (GuideManager.instance.curGuideCfg != null)
            {
                GuideManager.instance.CompleteGuide(GuideManager.instance.curGuideCfg.m_ID);
                NewbieGuideControl.instance.Hide();
            }
        }

        // A fresh save begins, plays story 1 on the map, starts level 1 and runs until the guide
        // shows over the board.
        private static GridManager FirstLevel()
        {
            TSingleton<GameRecord>.Singleton.LoadUser();
            // A new save's guide state, which clearing the user keeps from the last one.
            PlayerData.instance.GuideId = -2;
            PlayerData.instance.IsFinishGuide = false;
            TSingleton<UIManager>.Singleton.DestroyWindows();
            TestGame.Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            PlayerLoop.Run(5f);
            RunUntilVisible("MainPanel", 5f);
            Assert.Equal(1, PlayerData.instance.GuideId);

            StartLevelFromTheMap();
            RunUntilVisible("NewbieGuide", 5f);
            GridManager manager = GridManager.Instance();
            Assert.False(manager.touchLock);
            return manager;
        }

        private static string GuideText()
        {
            return TSingleton<UIManager>.Singleton.GetWindow("NewbieGuide").transform.Find("Dialog/Text").GetComponent<Text>().text;
        }

        [Fact]
        public void AFreshPlayersFirstLevelShowsTheGuideOverTheSwap()
        {
            GridManager manager = FirstLevel();
            TableNewbieGuide step = GuideManager.instance.curGuideCfg;

            Assert.Equal(1, step.m_ID);
            Assert.Equal(step.m_GuideContent, GuideText());
            Assert.True(manager.createManager.guide.gameObject.activeSelf);
            Assert.False(GamePanelControl.instance.SettingButton.GetComponent<Button>().enabled);
            // The guided cells are lifted above the guide's shade.
            Assert.Equal(17, manager.m_grids[7, 1].getHighestPiece().spriteRender.sortingOrder);
            Assert.Equal(15, manager.m_grids[7, 2].getGameObject().transform.Find("di").GetComponent<SpriteRenderer>().sortingOrder);
            Assert.NotEqual(17, manager.m_grids[2, 1].getHighestPiece().spriteRender.sortingOrder);
        }

        [Fact]
        public void ADragOtherThanTheGuidedOneIsRefused()
        {
            GridManager manager = FirstLevel();
            BasePiece piece = manager.m_grids[4, 4].middlePiece;
            int steps = manager.targetManager.getStep();

            // Right from (4, 4) would line up three purples, but it is not the guided swap.
            Drag(4, 4, 1, 0);
            PlayerLoop.Run(2f);

            Assert.Same(piece, manager.m_grids[4, 4].middlePiece);
            Assert.Equal(steps, manager.targetManager.getStep());
            Assert.Equal(1, GuideManager.instance.curGuideCfg.m_ID);
            Assert.True(Visible("NewbieGuide"));
        }

        [Fact]
        public void TheGuidedDragSwapsEndsTheStepAndTheGoalStepsTapEndsTheGuide()
        {
            GridManager manager = FirstLevel();
            int steps = manager.targetManager.getStep();
            Assert.Equal("yellow", manager.m_grids[7, 1].middlePiece.pieceColor);

            Drag(7, 1, 0, 1);
            Assert.Null(manager.dragDelegate);
            Assert.False(Visible("NewbieGuide"));
            RunUntilStill(manager);

            Assert.Equal(steps - 1, manager.targetManager.getStep());
            Assert.True(manager.targetManager.GetTargetNum("red").leftValue <= 17);
            // Step 1 is done; its next row shows the goals over the guide.
            RunUntilVisible("NewbieGuide", 5f);
            Assert.Equal(2, PlayerData.instance.GuideId);
            Assert.Equal(TSingleton<TableDB>.Singleton.NewbieGuideTable[2].m_GuideContent, GuideText());
            Assert.NotNull(GameObject.Find("[GlobalUI_Root]/GlobalCanavs/Guide/NewbieGuide/Targets"));

            Assert.True(PointerInput.Click(GameObject.Find("[GlobalUI_Root]/GlobalCanavs/Guide/NewbieGuide/TapBtn")));
            PlayerLoop.Frame();

            Assert.False(Visible("NewbieGuide"));
            Assert.Null(GuideManager.instance.curGuideCfg);
            Assert.Equal(0, PlayerData.instance.GuideId);
            Assert.False(manager.createManager.guide.gameObject.activeSelf);
            Assert.NotNull(GameObject.Find(Popup + "GamePanel/Targets"));
        }
    }
}
