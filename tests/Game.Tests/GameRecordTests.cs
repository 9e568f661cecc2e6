/*
 * Checks that GameRecord's user and system settings survive a write to PlayerPrefs and a read
 * back. Each test instance gets its own temporary folder as persistentDataPath, loads the main
 * scene and loads the user. The tests change values, save or skip saving, make PlayerPrefs read
 * its file again, reload, and compare.
 */
using System;
using System.IO;
using ClientCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The local save: GameRecord's sections written to PlayerPrefs and read back.
    public class GameRecordTests
    {
        private readonly string folder;

        public GameRecordTests()
        {
            // A Guid in the name gives every test instance a folder of its own.
            folder = Path.Combine(Path.GetTempPath(), "GameRecordTests_" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = folder;
            // The user section is written only from the map or a level.
            SceneManager.LoadScene(Global.MAIN_SCENE_NAME);
            TSingleton<GameRecord>.Singleton.LoadUser();
        }

        // PlayerPrefs reads its file again when the folder changes.
        private void ReopenPlayerPrefs()
        {
            Application.persistentDataPath = Path.Combine(folder, "other");
            // HasKey is only there to touch PlayerPrefs while the path points elsewhere, so
            // switching back makes it read the folder's file again.
            PlayerPrefs.HasKey("userSetting");
            Application.persistentDataPath = folder;
        }

        [Fact]
        public void ASavedUserValueIsBackAfterAFreshLoad()
        {
            GameRecord.User.linePower = 37;
            GameRecord.User.stuckCount = 4;
            TSingleton<GameRecord>.Singleton.SaveUser(true);

            // Zeroed in memory, so the checks pass only if LoadUser brings back the saved 37 and
            // 4.
            GameRecord.User.linePower = 0;
            GameRecord.User.stuckCount = 0;
            ReopenPlayerPrefs();
            TSingleton<GameRecord>.Singleton.LoadUser();

            Assert.True(TSingleton<GameRecord>.Singleton.exsitLoaclUser);
            Assert.Equal(37, GameRecord.User.linePower);
            Assert.Equal(4, GameRecord.User.stuckCount);
        }

        [Fact]
        public void AnUnsavedChangeIsLostOnReload()
        {
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            GameRecord.User.linePower = 12;

            TSingleton<GameRecord>.Singleton.LoadUser();

            // The value saved just before, 0, is read back, and the unsaved 12 is gone.
            Assert.Equal(0, GameRecord.User.linePower);
        }

        [Fact]
        public void ASoundSwitchIsSavedAtOnce()
        {
            bool musicOn = GameRecord.System.IsMusicOn();
            GameRecord.System.SetMusicToggle(!musicOn);
            ReopenPlayerPrefs();

            SystemSetting reloaded = new SystemSetting();
            // Parsed from the raw stored string rather than from GameRecord.System. The effect
            // setting is compared to show the music switch left it as it was.
            reloaded.Parse(PlayerPrefs.GetString("systemSetting"));
            Assert.Equal(!musicOn, reloaded.IsMusicOn());
            Assert.Equal(GameRecord.System.IsEffectMusicOn(), reloaded.IsEffectMusicOn());
        }
    }
}
