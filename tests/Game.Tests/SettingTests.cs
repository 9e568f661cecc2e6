/*
 * Exercises the map's small windows: the music toggle and sign-in in the settings, the Escape quit
 * box, the update reward and NoLevel. Each test gets a fresh user from the constructor and reaches
 * the map with ToTheMap, which launches, waits out start-up and clicks through BeginGame. Tests
 * that change shared state, such as the music, the sign-in or the quit flag, set it back in
 * finally blocks.
 */
using System.Reflection;
using ClientCore;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The map's small windows: the settings' music toggle and sign-in, the quit box of Escape, the
    // update reward and NoLevel past the last level.
    public class SettingTests
    {
        public SettingTests()
        {
            NewUser("SettingTests", 1);
        }

        private static void ToTheMap()
        {
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        [Fact]
        public void TheMusicToggleStopsTheMusicAndIsKeptAfterAReload()
        {
            // Music is switched on first so the toggle has something to stop, and finally switches
            // it back on for later tests.
            PlayerData.instance.IsMusicOpen = true;
            try
            {
                ToTheMap();
                Assert.True(SoundManager.instance.music.isPlaying);
                Click("MainPanel/Setting");
                RunUntilVisible("GameSetting", 1f);

                Click("GameSetting/Music");

                Assert.False(SoundManager.instance.music.isPlaying);
                // The setting is read straight from PlayerPrefs under systemSetting to show the
                // toggle was saved. A second trip to the map must keep the music off.
                SystemSetting saved = new SystemSetting();
                saved.Parse(PlayerPrefs.GetString("systemSetting"));
                Assert.False(saved.IsMusicOn());
                ToTheMap();
                Assert.False(SoundManager.instance.music.isPlaying);
            }
            finally
            {
                PlayerData.instance.IsMusicOpen = true;
            }
        }

        [Fact]
        public void SigningInShowsSignOutAndShareAndSigningOutClosesTheSettings()
        {
            ToTheMap();
            Click("MainPanel/Setting");
            RunUntilVisible("GameSetting", 1f);
            Assert.NotNull(GameObject.Find(Popup + "GameSetting/Login"));
            try
            {
                Click("GameSetting/Login");
                // Signing in changes the open window at once: Login disappears and Share appears.
                Assert.True(LoginGame.instance.isFBLogin());
                Assert.Null(GameObject.Find(Popup + "GameSetting/Login"));
                Assert.NotNull(GameObject.Find(Popup + "GameSetting/Share"));

                Click("GameSetting/Logout");
                PlayerLoop.Run(0.5f);
                Assert.False(LoginGame.instance.isFBLogin());
                Assert.False(Visible("GameSetting"));
            }
            finally
            {
                // Signs out even when an assert fails, so the sign-in does not carry over into
                // other tests.
                LoginGame.instance.OnClickFBLoginOut();
            }
        }

        [Fact]
        public void TheQuitBoxQuitsOnYesOnly()
        {
            ToTheMap();
            // The quit box shows one frame after Escape; Continue closes it without asking the
            // application to quit.
            Input.PressKey(KeyCode.Escape);
            PlayerLoop.Frame();
            Assert.True(Visible("MessageBox"));

            Click("MessageBox/Continue");
            PlayerLoop.Run(0.5f);
            Assert.False(Visible("MessageBox"));
            Assert.False(Application.isQuitRequested);

            Input.PressKey(KeyCode.Escape);
            PlayerLoop.Frame();
            try
            {
                Click("MessageBox/Sure");
                Assert.True(Application.isQuitRequested);
            }
            finally
            {
                // Sure sets the quit flag, and it is reset by reflection on the private static
                // s_QuitRequested field, so later tests do not see a quit request.
                typeof(Application).GetField("s_QuitRequested", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            }
        }

        [Fact]
        public void TheUpdateRewardIsGivenOnce()
        {
            // An older LastRunVersion makes the map treat this run as an update and show
            // UpdateGame.
            PlayerPrefs.SetString("LastRunVersion", "0.9.0");
            ToTheMap();
            RunUntilVisible("UpdateGame", 1f);
            int silver = GameRecord.User.silver;

            Click("UpdateGame/GetReward");
            PlayerLoop.Run(0.5f);
            Assert.False(Visible("UpdateGame"));
            Assert.Equal(silver + 500, GameRecord.User.silver);

            // Entering the hall scene again must neither show the window again nor pay the reward
            // a second time.
            TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)SceneType.HALL, GameRecord.User.level);
            RunUntilVisible("MainPanel", 15f);
            PlayerLoop.Run(1f);
            Assert.False(Visible("UpdateGame"));
            Assert.Equal(silver + 500, GameRecord.User.silver);
        }

        [Fact]
        public void PastTheLastLevelStartShowsNoLevel()
        {
            ToTheMap();
            // One more than the row count of LevelGoldTable puts the user past the last level, so
            // Start shows NoLevel instead of StartLevel.
            GameRecord.User.level = TSingleton<TableDB>.Singleton.LevelGoldTable.RowCount() + 1;

            Click("MainPanel/Level/Start");
            Assert.True(Visible("NoLevel"));
            Assert.False(Visible("StartLevel"));

            Click("NoLevel/Close");
            PlayerLoop.Run(0.5f);
            Assert.False(Visible("NoLevel"));
            // Closing NoLevel must also clear the map's mask.
            Assert.False(MainPanelControl.instance.MaskImage.gameObject.activeSelf);
        }
    }
}
