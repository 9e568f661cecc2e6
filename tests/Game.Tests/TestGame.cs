using System.Net;
using System.Net.Sockets;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Starts the game as the player does: the first scene, filled by the player's Scenes. One
    // launcher at a time and no window left from an earlier test: a launcher kept from an earlier
    // test would tick the scenes again. The random generator starts from the same seed each time.
    internal static class TestGame
    {
        static TestGame()
        {
            SceneManager.sceneLoaded += (scene, mode) => Scenes.Fill(scene.name);
        }

        public static void Launch()
        {
            foreach (GameLauncher launcher in Object.FindObjectsOfType<GameLauncher>())
            {
                Object.DestroyImmediate(launcher.gameObject);
            }
            TSingleton<UIManager>.Singleton.DestroyWindows();
            Random.InitState(1);
            SceneManager.LoadScene(Scenes.First);
        }

        // Starts the game, enters the game scene with the level and waits until the board is still
        // and takes touches.
        public static GridManager Play(int level)
        {
            Launch();
            PlayerLoop.Run(5f);
            LogicMain last = GridManager.Instance().main;
            TSingleton<ClientCore.Scene>.Singleton.EnterScene(3, level);
            GridManager manager = GridManager.Instance();
            for (int i = 0; i < 40 && (manager.main == last || !manager.main.boardCreated || manager.touchLock); i++)
            {
                PlayerLoop.Run(0.5f);
            }
            Assert.NotSame(last, manager.main);
            Assert.Equal(level, manager.level.levelId);
            Assert.False(manager.touchLock);
            return manager;
        }

        public static void Drag(int x, int y, int dx, int dy)
        {
            Camera camera = Camera.main;
            Vector3 from = camera.WorldToScreenPoint(Common.getPiecePosition(x, y));
            Vector3 to = camera.WorldToScreenPoint(Common.getPiecePosition(x + dx, y + dy));
            Assert.True(PointerInput.Drag(new Vector2(from.x, from.y), new Vector2(to.x - from.x, to.y - from.y)));
        }

        public static void RunUntilStill(GridManager manager)
        {
            PlayerLoop.Run(0.5f);
            for (int i = 0; i < 40 && manager.touchLock; i++)
            {
                PlayerLoop.Run(0.5f);
            }
            Assert.False(manager.touchLock);
        }

        public static bool Visible(string window)
        {
            BaseWindow w = TSingleton<UIManager>.Singleton.GetWindow(window);
            return w != null && w.visible;
        }

        public static void RunUntilVisible(string window, float seconds)
        {
            for (float t = 0f; t < seconds && !Visible(window); t += 0.25f)
            {
                PlayerLoop.Run(0.25f);
            }
            Assert.True(Visible(window), window + " is not shown");
        }

        public const string Popup = "[GlobalUI_Root]/GlobalCanavs/Popup/";

        // A saved user at the level with 500 silver and the newbie guide done, in a folder of its
        // own. The user section is written only from the map or a level.
        public static void NewUser(string name, int level)
        {
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name + "_" + System.Guid.NewGuid().ToString("N"));
            string scene = SceneManager.GetActiveScene().name;
            if (scene != Global.MAIN_SCENE_NAME && scene != "GameScene")
            {
                SceneManager.LoadScene(Global.MAIN_SCENE_NAME);
            }
            TSingleton<GameRecord>.Singleton.LoadUser();
            GameRecord.User.level = level;
            GameRecord.User.silver = 500;
            GameRecord.User.GuideID = 1;
            GameRecord.User.IsFinishGuide = 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        // The map panel shows: the first time a test class asks, the game starts and begins; later
        // it goes back to the map as a level's end does.
        public static void ToTheMap(ref bool begun)
        {
            if (!begun)
            {
                TSingleton<UIManager>.Singleton.DestroyWindows();
                Launch();
                PlayerLoop.Run(5f);
                Click("BeginGame/BeginButton");
                begun = true;
            }
            else
            {
                TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)SceneType.HALL, GameRecord.User.level);
            }
            RunUntilVisible("MainPanel", 15f);
        }

        // The server stand-in on a free loopback port, with GAME_SERVER_URL pointing the game at it.
        public static GameServer.Server StartServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
            ServerConfig.instance.Init();
            GameServer.Server server = new GameServer.Server(new System.Uri(ServerConfig.instance.GetUrl("login")), BaseGameRequest.APP_KEY);
            server.Start();
            return server;
        }

        // Clicks a window's object by its path under the popup layer.
        public static void Click(string path)
        {
            GameObject target = GameObject.Find(Popup + path);
            Assert.NotNull(target);
            Assert.True(PointerInput.Click(target));
            PlayerLoop.Frame();
        }

        // Opens StartLevel from the map panel and starts the level; returns once the board is
        // built and GamePanel shows.
        public static void StartLevelFromTheMap()
        {
            Click("MainPanel/Level/Start");
            RunUntilVisible("StartLevel", 2f);
            Click("StartLevel/Start");
            RunUntilVisible("GamePanel", 15f);
            GridManager manager = GridManager.Instance();
            for (int i = 0; i < 20 && manager.touchLock; i++)
            {
                PlayerLoop.Run(0.5f);
            }
        }

        // What the board does when it comes to rest after a move.
        public static void BoardAtRest()
        {
            GridManager.Instance().getMain().GetFSM().ChangeState(MainState_Idle.Instance());
            PlayerLoop.Frame();
        }
    }
}
