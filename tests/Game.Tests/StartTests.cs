/*
 * Checks the player's start with a real save: the test writes a user with level 3, 120 silver and
 * the guide finished into a fresh temp save folder, then launches the game and taps BeginButton.
 * The map panel must then show those saved values.
 */
using System;
using System.IO;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The start as the player runs it: GameLauncher, the begin screen, then the map panel.
    public class StartTests
    {
        [Fact]
        public void BeginLeadsToTheMapPanelWithTheSavedValues()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "StartTests_" + Guid.NewGuid().ToString("N"));
            SceneManager.LoadScene(Global.MAIN_SCENE_NAME);
            TSingleton<GameRecord>.Singleton.LoadUser();
            GameRecord.User.level = 3;
            GameRecord.User.silver = 120;
            PlayerData.instance.IsFinishGuide = true;
            // The user is saved before TestGame.Launch, so the values the panel shows must have
            // been read back from the save.
            TSingleton<GameRecord>.Singleton.SaveUser(true);

            TestGame.Launch();
            PlayerLoop.Run(5f);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.True(PointerInput.Click(GameObject.Find("[GlobalUI_Root]/GlobalCanavs/Popup/BeginGame/BeginButton")));
            PlayerLoop.Run(2f);

            MainPanelControl panel = MainPanelControl.instance;
            Assert.True(panel.visible);
            Assert.Equal("3", panel.CurrentLevelCout.text);
            Assert.Equal("120", panel.GoldCount.text);
            // Stamina is not set here, so the panel is compared with Stamina.instance's own value.
            Assert.Equal(Stamina.instance.stamina.ToString(), panel.PhysicaCount.text);
        }
    }
}
