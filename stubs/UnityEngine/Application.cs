// Stand-in for the Unity engine: Application, Debug, Screen, Input and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        private static string s_PersistentDataPath = Path.GetFullPath("savedata");
        internal static bool s_QuitRequested;

        public static RuntimePlatform platform
        {
            // Fixed to LinuxPlayer, so Android and iPhone code paths never run. Unity reports the
            // platform it is running on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static int targetFrameRate { get; set; }

        public static string version
        {
            // A fixed string. Unity returns the version set for the project.
            get { return "1.0.0"; }
        }

        // Set by the player (a folder for the save); Unity's is read-only.
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath; }
            set { s_PersistentDataPath = Path.GetFullPath(value); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static bool isQuitRequested
        {
            get { return s_QuitRequested; }
        }

        public static void OpenURL(string url)
        {
            // The URL is only printed to the console. Unity opens it in the system's browser or
            // handler.
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only a flag is set for the player to read. Unity's Quit shuts the application down.
            s_QuitRequested = true;
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    internal sealed class Logger : ILogger
    {
        public bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private static readonly Logger s_Logger = new Logger { logEnabled = true };

        // Set by the player's --debug; Unity's is read-only.
        public static bool isDebugBuild { get; set; }

        public static ILogger logger
        {
            get { return s_Logger; }
        }

        private static void Write(string level, object message)
        {
            if (s_Logger.logEnabled)
            {
                Console.WriteLine(level + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write("", string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error: ", string.Format(format, args));
        }

        // Exceptions thrown out of the game's messages and coroutines always reach the error output.
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width
        {
            // Width and height are fixed at 1920 by 1080. Unity reports the real screen or window
            // size.
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode
    {
        None,
        Escape,
        Home
    }

    // Keys and mouse buttons are set by the player and hold for one frame.
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_ButtonsDown = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_ButtonsDown.Contains(button);
        }

        public static void PressKey(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        public static void PressMouseButton(int button, Vector3 position)
        {
            mousePosition = position;
            s_ButtonsDown.Add(button);
        }

        private static Touch[] s_Touches = new Touch[0];

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        // Not Unity's: the fingers on the screen for one frame, set by the player.
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches;
        }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_ButtonsDown.Clear();
            s_Touches = new Touch[0];
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        // The finger's move since the last frame, in pixels.
        public Vector2 deltaPosition { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped. Unity's RangeAttribute keeps them in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        internal readonly Type m_Type1;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }
}
