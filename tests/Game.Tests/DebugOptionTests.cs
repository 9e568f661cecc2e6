/*
 * Calls SROptions members directly on a launched map and checks their effects on the map counters,
 * PlayerData, the user record and a running level. The user record is serialized in the field
 * initializer and loaded back in Dispose. This keeps the options' changes from reaching later
 * tests.
 */
using System;
using System.Linq;
using ClientCore;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // SRDebugger's options, called as its panel calls them: on the map, then in the level that the
    // level option opens.
    public class DebugOptionTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this snapshot is taken before every test.
        /// </summary>
        private readonly string user = GameRecord.User.Format();

        public void Dispose()
        {
            TSingleton<GameRecord>.Singleton.LoadUserFromJson(user);
        }

        [Fact]
        public void TheOptionsChangeStaminaLinePowerGuideLevelAndTargets()
        {
            NewUser("DebugOptionTests", 10);
            // Below the maximum, where a life added is not cut off.
            GameRecord.User.stamina = 3;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            Launch();
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
            SROptions options = SROptions.Current;
            MainPanelControl panel = MainPanelControl.instance;

            int stamina = Stamina.instance.stamina;
            options.UseStamina();
            // One life used lowers the counter by one, e.g. 3 to 2. AddStamina then brings it back
            // to 3.
            Assert.Equal((stamina - 1).ToString(), panel.PhysicaCount.text);
            options.AddStamina();
            Assert.Equal(stamina.ToString(), panel.PhysicaCount.text);

            int linePower = LinePower.instance.linePower;
            options.AddAP();
            Assert.Equal((linePower + 1).ToString(), panel.LinepowerCount.text);

            PlayerData.instance.IsFinishGuide = false;
            options.CloseGuide();
            Assert.True(PlayerData.instance.IsFinishGuide);

            // Setting level to 11 writes it to the user record, sets LoadTestLevel one below it,
            // and opens StartLevel for that level.
            options.level = 11;
            RunUntilVisible("StartLevel", 2f);
            Assert.Equal(11, GameRecord.User.level);
            Assert.Equal(10, PlayerData.instance.LoadTestLevel);
            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
            Assert.Equal(11, GridManager.Instance().level.levelId);

            options.CompleteTarget();
            // After CompleteTarget, every target's current value must equal its target value.
            Assert.All(GridManager.Instance().targetManager.targetsDic.Values, t => Assert.Equal(t.targetVal, t.curVal));
        }
    }
}
