/*
 * Plays three EffectManager effects on level 1's board and checks that each one's completion
 * callback has run after a fixed span of player loop. Each test gets its own temporary
 * persistentDataPath. Play(1) loads the level, and each callback sets a local flag.
 */
using System;
using System.IO;
using ClientCore;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The board's effects on the player loop: each one played on a level's board calls back
    // its caller when it ends.
    public class EffectTests
    {
        public EffectTests()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "EffectTests_" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void TheHammerCallsBackWhenItHasStruck()
        {
            Play(1);
            bool done = false;

            // Board cell (5, 4) is turned into a world position for the strike. One second of loop
            // must be enough for the callback to run.
            EffectManager.playItemHammerEffect(Common.getPiecePosition(5, 4), () => done = true);
            PlayerLoop.Run(1f);

            Assert.True(done);
        }

        [Fact]
        public void AColouringBombsFlightReachesItsTargetAndCallsBack()
        {
            Play(1);
            bool done = false;

            // The flight runs from cell (2, 1) to cell (8, 7) and gets two seconds.
            EffectManager.playBombFlyingEffect(Common.getPiecePosition(2, 1), Common.getPiecePosition(8, 7), () => done = true, true);
            PlayerLoop.Run(2f);

            Assert.True(done);
        }

        [Fact]
        public void TheRocketCloudCallsBackWhenItHasBlown()
        {
            Play(1);
            bool done = false;

            // The second argument is passed as null, and only the callback is checked.
            EffectManager.playWeeklyRocketCloudEffect(Common.getPiecePosition(5, 4), null, () => done = true);
            PlayerLoop.Run(1f);

            Assert.True(done);
        }
    }
}
