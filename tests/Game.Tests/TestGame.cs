using ClientCore;
using UnityEngine;
using UnityEngine.SceneManagement;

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
    }
}
