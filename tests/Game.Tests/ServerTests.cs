/*
 * Sends the game's own requests to a GameServer.Server started by TestGame.StartServer and checks
 * how the client handles the answers. The constructor gives persistentDataPath a new temporary
 * folder, starts the server and launches the game. Dispose restores the user, stops the server,
 * clears GAME_SERVER_URL and has ServerConfig run Init again, so later tests no longer use this
 * server's address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using ClientCore;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The game's own server requests against the server stand-in, started on a free loopback port
    // that GAME_SERVER_URL points the game at.
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// Two login ids used as separate accounts; the tests only need them to differ.
        /// </summary>
        private const string Alice = "100000000000002";
        private const string Bob = "100000000000003";

        private readonly GameServer.Server server;
        /// <summary>
        /// Read before the constructor body runs, so Dispose can put this user back.
        /// </summary>
        private readonly string user = GameRecord.User.Format();

        public ServerTests()
        {
            // A fresh folder with a new Guid for each test keeps files saved in one test from
            // being read in another.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ServerTests_" + Guid.NewGuid().ToString("N"));
            server = TestGame.StartServer();
            TestGame.Launch();
            PlayerLoop.Run(5f);
        }

        // The other tests play with the user as it was: a level logged in here would unlock its
        // tutorials in their levels.
        public void Dispose()
        {
            TSingleton<GameRecord>.Singleton.LoadUserFromJson(user);
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            ServerConfig.instance.Init();
        }

        [Fact]
        public void LoginGetsTheSavedUserBack()
        {
            GameRecord.User.level = 7;
            PlayerData.instance.IsFinishGuide = true;
            // Saves level 7 under Alice and then drops the local level to 1, so only the login
            // answer can bring back 7, both in the user and on the map label.
            new SaveDataRequest(new ReqSaveData { loginId = Alice, loginType = 1, data = GameRecord.User.Format() }).Send();
            PlayerLoop.Run(2f);
            GameRecord.User.level = 1;

            new LoginRequest(new ReqLoginInfo { loginId = Alice, loginType = 1 }).Send();
            TestGame.RunUntilVisible("MainPanel", 5f);
            Assert.Equal(7, GameRecord.User.level);
            Assert.Equal("7", MainPanelControl.instance.CurrentLevelCout.text);
        }

        [Fact]
        public void ALifeSentByOneFriendIsTakenOnceByTheOther()
        {
            LoginGame.instance.loginUserId = Alice;
            // As Alice, sends a life to Bob; the login id is then switched to Bob to check for
            // gifts.
            LifeManager.instance.SendMessage(GameRequestType.SendLife, new List<string> { Bob });
            PlayerLoop.Run(2f);

            LoginGame.instance.loginUserId = Bob;
            List<string> senders = new List<string>();
            // The handler records each sender that the check reports. It is taken off before the
            // asserts, and RemoveSender drops Alice from LifeManager again.
            Action<string, GameRequestType> added = (id, type) => senders.Add(id);
            LifeManager.instance.EventAddSender += added;
            new CheckLifeRequest(GameRequestType.CheckGiveLife).Send();
            PlayerLoop.Run(2f);
            LifeManager.instance.EventAddSender -= added;
            LifeManager.instance.RemoveSender(Alice);
            Assert.Equal(new[] { Alice }, senders);

            int stamina = Stamina.instance.stamina;
            new TakeLifeRequest(Alice).Send();
            PlayerLoop.Run(2f);
            Assert.Equal(stamina + 1, Stamina.instance.stamina);
            // Taking the same gift a second time must add nothing, so one send gives one life.
            new TakeLifeRequest(Alice).Send();
            PlayerLoop.Run(2f);
            Assert.Equal(stamina + 1, Stamina.instance.stamina);
        }

        [Fact]
        public void AnErrorPageForAnAnswerFailsTheLogin()
        {
            // The server is stopped to free its port. An HttpListener then listens on the same
            // scheme, host and port as the login URL and answers the first request with an HTML
            // error page.
            server.Stop();
            using (HttpListener gateway = new HttpListener())
            {
                gateway.Prefixes.Add(new Uri(ServerConfig.instance.GetUrl("login")).GetLeftPart(UriPartial.Authority) + "/");
                gateway.Start();
                gateway.GetContextAsync().ContinueWith(t =>
                {
                    byte[] page = Encoding.UTF8.GetBytes("<html><body>502 Bad Gateway</body></html>");
                    t.Result.Response.OutputStream.Write(page, 0, page.Length);
                    t.Result.Response.Close();
                });
                WBeginGame window = TSingleton<UIManager>.Singleton.GetWindow<WBeginGame>("BeginGame");
                // isLoging is set by hand, and the failed login must reset it to false.
                window.isLoging = true;
                new LoginRequest(new ReqLoginInfo { loginId = Alice, loginType = 1 }).Send();
                PlayerLoop.Run(2f);

                Assert.False(window.isLoging);
            }
        }

        [Fact]
        public void ARequestSignedWithAnotherKeyIsRefused()
        {
            string key = BaseGameRequest.APP_KEY;
            // The request is signed with a key the server does not share, so the login must fail
            // without reaching MainPanel; the key is put back after the run.
            BaseGameRequest.APP_KEY = "another key";
            WBeginGame window = TSingleton<UIManager>.Singleton.GetWindow<WBeginGame>("BeginGame");
            window.isLoging = true;
            new LoginRequest(new ReqLoginInfo { loginId = Alice, loginType = 1 }).Send();
            PlayerLoop.Run(2f);
            BaseGameRequest.APP_KEY = key;

            Assert.False(window.isLoging);
            Assert.False(TestGame.Visible("MainPanel"));
        }
    }
}
