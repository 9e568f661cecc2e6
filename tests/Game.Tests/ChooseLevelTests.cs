/*
 * Loads the chooser scene with a fresh user, checks the list of level buttons, clicks the first
 * one and follows it through StartLevel into the game scene. The field snapshots the user record
 * when xUnit builds the instance, and Dispose puts it back after the test and destroys every
 * ClientApp object, so later test classes see the same user and no leftover app.
 */
using System;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The level chooser in ClientApp's "Editor" scene, as the player fills it with --launcher
    // ChooseLevel: the levels found in StreamingAssets, and a pick that plays one.
    public class ChooseLevelTests : IDisposable
    {
        private readonly string user = GameRecord.User.Format();

        public void Dispose()
        {
            foreach (ClientApp app in UnityEngine.Object.FindObjectsOfType<ClientApp>())
            {
                UnityEngine.Object.DestroyImmediate(app.gameObject);
            }
            TSingleton<GameRecord>.Singleton.LoadUserFromJson(user);
        }

        [Fact]
        public void APickedLevelStartsInTheGameScene()
        {
            NewUser("ChooseLevelTests", 10);
            // Launcher objects left by earlier tests and open windows are removed first, so none
            // of them carries over into the chooser scene.
            foreach (GameLauncher launcher in UnityEngine.Object.FindObjectsOfType<GameLauncher>())
            {
                UnityEngine.Object.DestroyImmediate(launcher.gameObject);
            }
            TSingleton<UIManager>.Singleton.DestroyWindows();
            SceneManager.LoadScene(Scenes.Chooser);
            PlayerLoop.Run(1f);

            // Levels 1 to 36, then the first gap at 37 ends the list.
            ChooseLevel chooser = UnityEngine.Object.FindObjectOfType<ChooseLevel>();
            Assert.Equal(36, chooser.content.childCount);
            Transform first = chooser.content.GetChild(0);
            Assert.Equal("1", first.Find("Text").GetComponent<Text>().text);

            Assert.True(PointerInput.Click(first.gameObject));
            RunUntilVisible("StartLevel", 2f);
            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Assert.Equal(1, GridManager.Instance().level.levelId);
            Assert.Equal(10, PlayerData.instance.LoadTestLevel);
        }
    }
}
