// Stand-in for the Unity engine: the player loop (a stand-in class that drives frames) and Time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    // Not a Unity class: the player and the tests drive the game with it, one 1/60 s frame at a time.
    public static class PlayerLoop
    {
        private const float FrameTime = 1f / 60f;
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<MonoBehaviour> s_Invokers = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static readonly List<Action> s_FrameStartActions = new List<Action>();

        internal static void RegisterObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            s_Components.Add(c);
        }

        internal static void RegisterInvoker(MonoBehaviour mb)
        {
            if (!s_Invokers.Contains(mb))
            {
                s_Invokers.Add(mb);
            }
        }

        internal static GameObject[] LiveObjects()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            return s_Objects.ToArray();
        }

        internal static Component[] LiveComponents()
        {
            s_Components.RemoveAll(c => c.m_Destroyed);
            return s_Components.ToArray();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        // Runs one frame: Start, Update, coroutines and Invoke, LateUpdate, end-of-frame coroutines, destroys.
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts exactly 1/60 s of game time, and time and unscaledTime advance
            // together; Unity measures each frame's real duration and scales deltaTime and time by
            // Time.timeScale.
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.unscaledTime += FrameTime;
            foreach (Action action in s_FrameStartActions.ToArray())
            {
                action();
            }
            Component[] components = LiveComponents();
            foreach (Component c in components)
            {
                if (!c.m_Started && c.m_Enabled && !c.m_Destroyed)
                {
                    c.m_Started = true;
                    SendMessage(c, "Start");
                }
            }
            foreach (Component c in components)
            {
                if (c.m_Started && c.m_Enabled && !c.m_Destroyed)
                {
                    SendMessage(c, "Update");
                }
            }
            StepCoroutines(components, false);
            foreach (MonoBehaviour mb in s_Invokers.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Invokes.Count == 0)
                {
                    s_Invokers.Remove(mb);
                    continue;
                }
                mb.RunInvokes();
            }
            foreach (Component c in components)
            {
                if (c.m_Started && c.m_Enabled && !c.m_Destroyed)
                {
                    SendMessage(c, "LateUpdate");
                }
            }
            StepCoroutines(components, true);
            foreach (KeyValuePair<Object, float> pending in s_Destroys.ToArray())
            {
                if (pending.Value <= Time.time + 1e-5f)
                {
                    s_Destroys.Remove(pending);
                    Object.DestroyNow(pending.Key);
                }
            }
            Input.EndFrame();
        }

        // Runs as many frames as the given game time takes.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Application.s_QuitRequested; i++)
            {
                Frame();
            }
        }

        private static void StepCoroutines(Component[] components, bool endOfFrame)
        {
            foreach (Component c in components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || mb.m_Coroutines.Count == 0)
                {
                    continue;
                }
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                {
                    if (!co.m_Done && co.IsReady(endOfFrame))
                    {
                        co.Step();
                    }
                }
            }
        }

        internal static void SendMessage(Component c, string message)
        {
            MethodInfo m = FindMessage(c.GetType(), message);
            if (m != null)
            {
                Call(c, m, null);
            }
        }

        internal static MethodInfo FindMessage(Type type, string message)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, message);
            MethodInfo found;
            if (!s_Messages.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == 0)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                s_Messages[key] = found;
            }
            return found;
        }

        // Calls a message as Unity does: an exception is logged and the frame goes on. A message that
        // returns IEnumerator (Start) runs as a coroutine.
        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                MonoBehaviour mb = c as MonoBehaviour;
                if (result is System.Collections.IEnumerator && mb != null && mb.gameObject.activeInHierarchy)
                {
                    mb.StartCoroutine((System.Collections.IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
