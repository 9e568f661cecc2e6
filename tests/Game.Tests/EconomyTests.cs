/*
 * Checks life recovery and the analytics fan-out without the UI. The constructor gives each test a
 * new persistentDataPath and reads the default game config row, from which expected lives are
 * computed. Stamina.Init reads the user record. Update is called by hand after each SystemTime
 * Tick, so recovery is checked at exact moments. RecordingStat records the name of each Event
 * call, so StatManager's dispatch to providers can be compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ClientCore;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Lives through Stamina over the saved user record and the game clock; analytics through StatManager.
    public class EconomyTests
    {
        private readonly TableGameConfig config;

        public EconomyTests()
        {
            // A new folder name for each instance means no record saved by another test is found.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "EconomyTests_" + Guid.NewGuid().ToString("N"));
            TSingleton<TableDB>.Singleton.GameCofnigTable.Load();
            config = TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID];
            // No saved user in the new folder: a new player, with the game clock as the last recovery time.
            TSingleton<GameRecord>.Singleton.LoadUser();
        }

        [Fact]
        public void ASpentLifeComesBackWhenTheRecoverTimeHasPassed()
        {
            GameRecord.User.stamina = config.m_MaxStamina;
            // Init runs after stamina is set on the record, so Stamina starts full.
            Stamina.instance.Init();

            Stamina.instance.DecreaseStamina();
            // Expected lives after one spend. For example, a maximum of 5 and a use of 1 leaves 4.
            int spent = config.m_MaxStamina - config.m_UseStamina;
            Assert.Equal(spent, Stamina.instance.stamina);
            Assert.True(Stamina.instance.isRecovering);

            // One second short of the spacing gives no life back. The next 1000 ms reach the
            // spacing exactly and add one.
            TSingleton<SystemTime>.Singleton.Tick(Stamina.instance.TimerSpacing - 1000);
            Stamina.instance.Update();
            Assert.Equal(spent, Stamina.instance.stamina);

            TSingleton<SystemTime>.Singleton.Tick(1000);
            Stamina.instance.Update();
            Assert.Equal(spent + 1, Stamina.instance.stamina);
        }

        [Fact]
        public void FullStaminaDoesNotRecoverBeyondMax()
        {
            GameRecord.User.stamina = config.m_MaxStamina;
            Stamina.instance.Init();

            // Three whole spacings pass at the maximum, and the count must not go above it.
            TSingleton<SystemTime>.Singleton.Tick(Stamina.instance.TimerSpacing * 3L);
            Stamina.instance.Update();

            Assert.Equal(config.m_MaxStamina, Stamina.instance.stamina);
            Assert.True(Stamina.instance.isFullStamina);
        }

        [Fact]
        public void TimeSpentAtFullStaminaDoesNotCountTowardsTheNextLife()
        {
            GameRecord.User.stamina = config.m_MaxStamina;
            Stamina.instance.Init();
            // Two spacings pass while lives are full. After one spend, Update gives nothing back
            // at once, so the time spent full was not banked toward the next life.
            TSingleton<SystemTime>.Singleton.Tick(Stamina.instance.TimerSpacing * 2L);
            Stamina.instance.Update();

            Stamina.instance.DecreaseStamina();
            Stamina.instance.Update();

            Assert.Equal(config.m_MaxStamina - config.m_UseStamina, Stamina.instance.stamina);
        }

        [Fact]
        public void AnEventReachesEveryAddedProvider()
        {
            RecordingStat first = new RecordingStat();
            RecordingStat second = new RecordingStat();
            // Both providers are added to the same singleton, and one Event must reach each of
            // them.
            StatManager.instance.Add(first);
            StatManager.instance.Add(second);

            StatManager.instance.Event(StatEvent.GameLaunch);

            Assert.Equal(new[] { "GameLaunch" }, first.events.ToArray());
            Assert.Equal(new[] { "GameLaunch" }, second.events.ToArray());
        }

        [Fact]
        public void AFirstEventIsSentOnlyOnce()
        {
            RecordingStat stat = new RecordingStat();
            StatManager.instance.Add(stat);

            StatManager.instance.FirstEvent(StatEvent.FirstClick_Start);
            // The second FirstEvent call with the same event records nothing more.
            StatManager.instance.FirstEvent(StatEvent.FirstClick_Start);

            Assert.Equal(new[] { "FirstClick_Start" }, stat.events.ToArray());
        }

        /// <summary>
        /// An IStat that keeps only event names. The three Event overloads each add the name, and
        /// every other member does nothing.
        /// </summary>
        private class RecordingStat : IStat
        {
            public readonly List<string> events = new List<string>();

            public void Init(string appKey, string appId, string channel) { }
            public void StartLevel(string level) { }
            public void FailLevel(string level) { }
            public void FinishLevel(string level) { }
            public void SetUserLevel(int level) { }
            public void Event(StatEvent eventType) { events.Add(eventType.ToString()); }
            public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes) { events.Add(eventType.ToString()); }
            public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value) { events.Add(eventType.ToString()); }
            public void Buy(string item, int amount, double price) { }
            public void Bonus(double coin, StatBonusSource source) { }
            public void Bonus(string item, int amount, double price, StatBonusSource source) { }
            public void Use(string item, int amount, double price) { }
            public void OnApplicationPause(bool pauseStatus) { }
            public void Pay(double cash, StatPaySource source, string item, int amount, double price) { }
            public void Pay(double cash, StatPaySource source, double coin) { }
            public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value) { }
        }
    }
}
