// Stand-in for the Unity engine: scenes. There are no scene files: loading a scene destroys the
// roots that are not DontDestroyOnLoad, makes it the active scene and raises sceneLoaded, where the
// player adds what the scene holds.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }
    }

    public static class SceneManager
    {
        private static Scene s_Active = new Scene { m_Name = "" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
                {
                    go.DestroyTree();
                }
            }
            s_Active = new Scene { m_Name = sceneName };
            if (sceneLoaded != null)
            {
                sceneLoaded(s_Active, LoadSceneMode.Single);
            }
        }

        // The load happens at the start of a later frame, once allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Action step = null;
            step = delegate
            {
                if (!op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    return;
                }
                PlayerLoop.s_FrameStartActions.Remove(step);
                LoadScene(sceneName);
                op.progress = 1f;
                op.isDone = true;
            };
            PlayerLoop.s_FrameStartActions.Add(step);
            return op;
        }
    }
}
