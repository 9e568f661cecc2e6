/*
 * Drives a level's pause window through the settings menu of GamePanel and checks what Continue
 * and Quit leave behind, plus the NoTarget box that a chocolate goal no longer reachable brings
 * up. Each test starts a level with Play and then advances frames with PlayerLoop, so windows have
 * time to open or close before the asserts.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The level's pause window (from the settings menu of GamePanel) and NoTarget.
    public class PauseTests
    {
        public PauseTests()
        {
            // xUnit builds a new instance for every test, so each test starts from this user
            // again.
            NewUser("PauseTests", 2);
        }

        /// <summary>
        /// The pause item sits inside the settings menu, so the menu has to be opened first;
        /// GamePause gets up to a second to show.
        /// </summary>
        private static void Pause()
        {
            Click("GamePanel/Setting");
            Click("GamePanel/Setting/Menu/Pause");
            RunUntilVisible("GamePause", 1f);
        }

        [Fact]
        public void ContinueResumesTheLevel()
        {
            GridManager manager = Play(2);
            Pause();
            // The background mask is up while paused, and Continue must hide it again.
            Assert.True(GamePanelControl.instance.bgMask.gameObject.activeSelf);

            Click("GamePause/Continue");
            PlayerLoop.Run(0.5f);

            Assert.False(Visible("GamePause"));
            Assert.False(GamePanelControl.instance.bgMask.gameObject.activeSelf);
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            // A false touchLock means the board takes input again after resuming.
            Assert.False(manager.touchLock);
        }

        [Fact]
        public void QuitEndsTheLevelAsALoss()
        {
            Play(2);
            Pause();
            // Lives are read before Quit so the test can show that quitting takes none.
            int lives = Stamina.instance.stamina;

            Click("GamePause/Quit");
            RunUntilVisible("MainPanel", 15f);

            Assert.Equal(Global.MAIN_SCENE_NAME, SceneManager.GetActiveScene().name);
            Assert.Equal(2, GameRecord.User.level);
            Assert.Equal(lives, Stamina.instance.stamina);
        }

        [Fact]
        public void QuitCannotBePressedOnceTheTargetsAreDone()
        {
            GridManager manager = Play(2);
            TargetManager targets = manager.targetManager;
            // Crushes every middle piece whose colour is one of the level's targets, skipping null
            // grids and empty cells, until isFinishTarget holds.
            foreach (Grid grid in manager.m_grids)
            {
                if (grid != null && grid.middlePiece != null && targets.targetsDic.ContainsKey(grid.middlePiece.pieceColor))
                {
                    targets.CrushPiece(grid.middlePiece);
                }
            }
            Assert.True(targets.isFinishTarget);
            Pause();

            // The button is pressed through PointerInput directly; with the targets done, both the
            // window and the scene must stay as they are.
            PointerInput.Click(GameObject.Find(Popup + "GamePause/Quit"));
            PlayerLoop.Run(0.5f);

            Assert.True(Visible("GamePause"));
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AChocolateGoalThatCanNoLongerBeMetLeadsToGameFail()
        {
            GridManager manager = Play(21);
            foreach (Grid grid in manager.m_grids)
            {
                // Removing every blackchoc and jellymachine piece leaves the goal with no source,
                // so the direct call to HaveChocAndJellymachine should bring up NoTarget.
                if (grid != null && grid.middlePiece != null && (grid.middlePiece.pieceColor == "blackchoc" || grid.middlePiece.pieceColor == "jellymachine"))
                {
                    grid.middlePiece = null;
                }
            }

            manager.chocManager.HaveChocAndJellymachine();
            Assert.True(Visible("NoTarget"));
            // Ok on NoTarget must hand over to the GameFail window.
            Click("NoTarget/Ok");
            PlayerLoop.Run(0.5f);

            Assert.False(Visible("NoTarget"));
            Assert.True(Visible("GameFail"));
        }
    }
}
