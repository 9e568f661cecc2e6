/*
 * Runs sign-in and life exchanges against a game server started for each test, switching between
 * the signed-in player and two friends on one device. As changes the login id and the friend
 * names, and NextMessage waits past the one-minute check so new messages can show. Rows reads a
 * list of friend rows under the FriendInteraction window. Dispose undoes the shared state: it
 * signs out, clears the friend names, each id's sender and requester records and GoodsManager's
 * pending news, restores the user captured at construction, stops the server and rebuilds the
 * server configuration without GAME_SERVER_URL.
 */
using System;
using System.IO;
using System.Linq;
using ClientCore;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // Sign-in and friends through the game's windows: the Physica window's Request and Give sign
    // in and open FriendInteraction; lives asked for, sent and taken between the signed-in player
    // of facebook.json and a friend, through the server stand-in on a free loopback port.
    public class FriendTests : IDisposable
    {
        /// <summary>
        /// Ids of the signed-in player and the two friends; Dispose clears the life sender and
        /// requester records of each.
        /// </summary>
        private const string Player = "100000000000001";
        private const string Alice = "100000000000002";
        private const string Bob = "100000000000003";
        /// <summary>
        /// Path under Popup to the friend panel; Rows appends a list name ("Scroll" or "Messages")
        /// and "/Content".
        /// </summary>
        private const string Friends = "FriendInteraction/Friend/";

        private readonly GameServer.Server server;
        /// <summary>
        /// The field initializer runs before the constructor body, so this captures the user from
        /// before NewUser replaces it, and Dispose loads it back.
        /// </summary>
        private readonly string user = GameRecord.User.Format();

        public FriendTests()
        {
            server = StartServer();
            // The test starts signed out, so the first OpenFriends goes through sign-in.
            LoginGame.instance.OnClickFBLoginOut();
            NewUser("FriendTests", 10);
        }

        public void Dispose()
        {
            LoginGame.instance.OnClickFBLoginOut();
            LoginGame.instance.FbInfoDic.Clear();
            foreach (string id in new[] { Player, Alice, Bob })
            {
                LifeManager.instance.RemoveSender(id);
                LifeManager.instance.RemoveRequester(id);
            }
            TSingleton<GoodsManager>.Singleton._newsID.Clear();
            TSingleton<GoodsManager>.Singleton._newRequestType.Clear();
            TSingleton<GameRecord>.Singleton.LoadUserFromJson(user);
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            // Init runs again after the variable is cleared, so later tests get a configuration
            // built without it.
            ServerConfig.instance.Init();
        }

        private static void ToTheMap()
        {
            Launch();
            // Waits 5 s after Launch, presses Begin, then waits up to 15 s for the map.
            PlayerLoop.Run(5f);
            Click("BeginGame/BeginButton");
            RunUntilVisible("MainPanel", 15f);
        }

        // Physica's Request or Give, signing in first when needed.
        private static void OpenFriends(string button)
        {
            Click("MainPanel/Physica/Add");
            RunUntilVisible("Physica", 2f);
            Click("Physica/" + button);
            RunUntilVisible("FriendInteraction", 2f);
        }

        private static FBFriendInfo[] Rows(string list)
        {
            // GetComponentsInChildren returns only active rows, so an emptied list gives an empty
            // array.
            return GameObject.Find(Popup + Friends + list + "/Content").GetComponentsInChildren<FBFriendInfo>();
        }

        // Another user of the server on this device: its id, and the player among its friends.
        private static void As(string id)
        {
            LoginGame.instance.loginUserId = id;
            // As the player, the player's own entry is removed from the names. As a friend, the
            // player is named "Test Player", which is the name the friend's message rows are
            // expected to show.
            if (id == Player)
            {
                LoginGame.instance.FbInfoDic.Remove(Player);
            }
            else
            {
                LoginGame.instance.FbInfoDic[Player] = "Test Player";
            }
        }

        // The friends' messages come with the next check, once a minute.
        private static FBFriendInfo NextMessage()
        {
            // 61 s carries the game past the next once-a-minute check. Assert.Single then requires
            // exactly one message row.
            PlayerLoop.Run(61f);
            FBFriendInfo[] rows = Rows("Messages");
            Assert.Single(rows);
            return rows[0];
        }

        private static void Accept(FBFriendInfo row)
        {
            // PointerInput.Click reports whether the click reached the button, and the 1 s run
            // lets the answer go out.
            Assert.True(PointerInput.Click(row.AcceptButton.gameObject));
            PlayerLoop.Run(1f);
        }

        [Fact]
        public void ALifeAskedForIsSentByTheFriendAndTaken()
        {
            ToTheMap();
            OpenFriends("Request");
            Assert.True(FB.IsLoggedIn);
            Assert.Equal(Player, LoginGame.instance.loginUserId);
            Assert.Equal("ASK FOR LIFE", GameObject.Find(Popup + "FriendInteraction/Title").GetComponent<UnityEngine.UI.Text>().text);
            // Both friends are listed, compared after sorting by name so row order does not
            // matter.
            Assert.Equal(new[] { "Alice Baker", "Bob Cook" }, Rows("Scroll").Select(r => r.NameText.text).OrderBy(n => n));
            // In Request mode the panel has no Giving button.
            Assert.Null(GameObject.Find(Popup + Friends + "Giving"));

            Click(Friends + "Request");
            PlayerLoop.Run(1f);

            As(Alice);
            // Alice receives the player's ask. Accepting it sends her life back and removes the
            // row.
            FBFriendInfo asked = NextMessage();
            Assert.Equal("Test Player", asked.NameText.text);
            Assert.Equal("has ask you one life", asked.NewsText.text);
            Accept(asked);
            Assert.Empty(Rows("Messages"));

            As(Player);
            // Stamina is read before the message is taken, so the check below is exactly one more
            // life.
            int lives = Stamina.instance.stamina;
            FBFriendInfo sent = NextMessage();
            Assert.Equal("Alice Baker", sent.NameText.text);
            Assert.Equal("has send you one life", sent.NewsText.text);
            Accept(sent);

            Assert.Equal(lives + 1, Stamina.instance.stamina);
            Assert.Equal((lives + 1).ToString(), MainPanelControl.instance.PhysicaCount.text);
            // Taking Alice's life records her in FBGetId.
            Assert.Contains(Alice, GameRecord.User.FBGetId);
            // One more check brings nothing new, so the taken life is not delivered twice.
            PlayerLoop.Run(61f);
            Assert.Empty(Rows("Messages"));
        }

        // Pending news from friends answered today is skipped, each entry with its own type.
        [Fact]
        public void TheNewsListSkipsTheAnsweredFriendsAndShowsTheRest()
        {
            ToTheMap();
            OpenFriends("Request");
            GoodsManager goods = TSingleton<GoodsManager>.Singleton;
            // _newsID and _newRequestType are read in parallel by index: Alice SendLife, Bob
            // SendLife, Player RequestLife.
            goods._newsID.AddRange(new[] { Alice, Bob, Player });
            goods._newRequestType.AddRange(new[] { GameRequestType.SendLife, GameRequestType.SendLife, GameRequestType.RequestLife });
            // Alice and Bob count as already answered today, so only the player's request is left
            // to show, under the name set on the next line.
            GameRecord.User.FBGetId.AddRange(new[] { Alice, Bob });
            LoginGame.instance.FbInfoDic[Player] = "Test Player";

            FriendsNews.instance.Init();
            // One frame after Init is enough for the rows to be built.
            PlayerLoop.Frame();

            FBFriendInfo asked = Assert.Single(Rows("Messages"));
            Assert.Equal("Test Player", asked.NameText.text);
            Assert.Equal("has ask you one life", asked.NewsText.text);
        }

        [Fact]
        public void GiveSendsALifeToTheChosenFriendsOnlyAndToTenADayAtMost()
        {
            ToTheMap();
            // Nine ids already sent today, so exactly one more send fits under the limit of ten.
            for (int i = 0; i < 9; i++)
            {
                GameRecord.User.FBSendId.Add("friend" + i);
            }
            OpenFriends("Give");
            Assert.Equal("SEND LIFE", GameObject.Find(Popup + "FriendInteraction/Title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Null(GameObject.Find(Popup + Friends + "Request"));

            // Both friends are chosen, one more than the tenth allows.
            Click(Friends + "Giving");
            PlayerLoop.Run(1f);
            // After the first Giving, Bob's row is clicked and Giving is pressed again. The checks
            // below then require that Bob gets nothing and Alice gets one life.
            Assert.True(PointerInput.Click(Rows("Scroll").First(r => r.FBid == Bob).gameObject));
            Click(Friends + "Giving");
            PlayerLoop.Run(1f);

            As(Bob);
            PlayerLoop.Run(61f);
            Assert.Empty(Rows("Messages"));
            As(Alice);
            FBFriendInfo sent = NextMessage();
            Assert.Equal("Test Player", sent.NameText.text);
            Assert.Equal("has send you one life", sent.NewsText.text);
        }

        [Fact]
        public void TheBeginScreensSignInTakesTheSaveKeptOnTheServer()
        {
            Launch();
            PlayerLoop.Run(5f);
            // Signs in with an empty callback, then saves level 7 while signed in and runs 1 s
            // before signing out.
            LoginGame.instance.Login(() => { });
            GameRecord.User.level = 7;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            PlayerLoop.Run(1f);
            LoginGame.instance.OnClickFBLoginOut();

            // Another device: no save of its own.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "FriendTests_" + Guid.NewGuid().ToString("N"));
            TSingleton<GameRecord>.Singleton.LoadUser();
            Launch();
            PlayerLoop.Run(5f);
            Assert.False(TSingleton<GameRecord>.Singleton.exsitLoaclUser);
            Click("BeginGame/FbButton");
            // Signing in from the begin screen brings the map up with the level-7 save held by the
            // server.
            RunUntilVisible("MainPanel", 15f);

            Assert.Equal(Player, LoginGame.instance.loginUserId);
            Assert.Equal(7, GameRecord.User.level);
            Assert.Equal("7", MainPanelControl.instance.CurrentLevelCout.text);
        }
    }
}
