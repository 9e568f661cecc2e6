// The player example: the commands it reads (wait, click, press, drag, pinch, key, type, screen, option, quit).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Commands
{
    // Runs one command; false to stop.
    public static bool Run(string line)
    {
        // Splitting on null separators breaks the line at any whitespace and drops empty words;
        // Program skips blank and "#" lines first, so words[0] exists, and a missing argument
        // throws an exception that Program prints before going on to the next line.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // The number is handed straight to PlayerLoop.Run, which runs the game on before
                // the next command.
                PlayerLoop.Run(Number(words[1]));
                return true;
            case "click":
                // Two numbers are a world point on the board; one word is a hierarchy path for
                // Find.
                if (words.Length == 3)
                {
                    Tap(new Vector3(Number(words[1]), Number(words[2]), 0f));
                    return true;
                }
                if (!PointerInput.Click(Find(words[1])))
                {
                    Console.WriteLine("! nothing took the click on " + words[1]);
                }
                PlayerLoop.Frame();
                return true;
            case "press":
                // The pointer stays down on the same object while PlayerLoop.Run takes the number
                // in words[2]; only then comes the release.
                GameObject target = Find(words[1]);
                PointerInput.Press(target);
                PlayerLoop.Run(Number(words[2]));
                PointerInput.Release(target);
                PlayerLoop.Frame();
                return true;
            case "drag":
                // The second pair is an offset from the first point in world units, not an end
                // point: "drag 1 2 0 1" drags from (1, 2) to (1, 3).
                Drag(new Vector3(Number(words[1]), Number(words[2]), 0f), new Vector3(Number(words[3]), Number(words[4]), 0f));
                return true;
            case "pinch":
                Pinch(Number(words[1]));
                return true;
            case "key":
                // Enum.Parse here is case-sensitive, so the word must match a KeyCode name
                // exactly, such as "Escape".
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                PlayerLoop.Frame();
                return true;
            case "type":
                // The text is everything after the first place the path appears in the line,
                // trimmed at both ends, so inner spaces survive: "type Name hello  world" sets
                // "hello  world".
                Find(words[1]).GetComponent<UnityEngine.UI.InputField>().text = line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim();
                PlayerLoop.Frame();
                return true;
            case "screen":
                Console.Write(ScreenText.Describe());
                return true;
            case "option":
                Option(words[1], words.Length > 2 ? words[2] : null);
                PlayerLoop.Frame();
                return true;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static float Number(string s)
    {
        // Invariant culture makes "1.5" parse the same under any machine locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // The active object whose hierarchy path ends with the given path (the last one opened wins).
    public static GameObject Find(string path)
    {
        GameObject found = null;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            string full = ScreenText.PathOf(t);
            // The "/" before the suffix stops "Button" from matching "OkButton"; a later match
            // replaces an earlier one.
            if (full == path || full.EndsWith("/" + path))
            {
                found = t.gameObject;
            }
        }
        if (found == null)
        {
            throw new ArgumentException("no active object " + path);
        }
        return found;
    }

    // A tap on the board: the piece under a world point, through the camera and the colliders.
    private static void Tap(Vector3 world)
    {
        // The world point goes to screen space through the main camera, then the hit test finds
        // the object there.
        GameObject hit = PointerInput.HitWorld(Camera.main.WorldToScreenPoint(world));
        if (hit == null || !PointerInput.Click(hit))
        {
            Console.WriteLine("! nothing to tap at " + world.x + "," + world.y);
        }
        PlayerLoop.Frame();
    }

    private static void Drag(Vector3 world, Vector3 delta)
    {
        Camera camera = Camera.main;
        Vector3 from = camera.WorldToScreenPoint(world);
        // Both ends are converted and subtracted, so the screen offset follows the camera's zoom.
        Vector3 to = camera.WorldToScreenPoint(world + delta);
        if (!PointerInput.Drag(from, to - from))
        {
            Console.WriteLine("! nothing to drag at " + world.x + "," + world.y);
        }
        PlayerLoop.Frame();
    }

    // Two fingers at the middle of the screen, 200 pixels apart, move apart to the distance times
    // the factor (below 1: together) in one frame.
    private static void Pinch(float factor)
    {
        Vector2 middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // With factor 1.5 the move is 50, so the fingers end 300 pixels apart, each delta 50
        // outward; with 0.5 they end 100 apart.
        Vector2 move = new Vector2(100f * (factor - 1f), 0f);
        Input.SetTouches(new Touch { position = middle - new Vector2(100f, 0f) - move, deltaPosition = Vector2.zero - move },
                         new Touch { position = middle + new Vector2(100f, 0f) + move, deltaPosition = move });
        PlayerLoop.Frame();
    }

    // Plays the part of SRDebugger's options panel (with --debug).
    private static void Option(string name, string argument)
    {
        // Program sets isDebugBuild from --debug.
        if (!Debug.isDebugBuild)
        {
            throw new InvalidOperationException("the options panel needs --debug");
        }
        SROptions options = SROptions.Current;
        PropertyInfo property = typeof(SROptions).GetProperty(name);
        // A property comes first: with no argument its value is printed, otherwise the text is
        // converted to the property's type, e.g. "true" for a bool.
        if (property != null)
        {
            if (argument == null)
            {
                Console.WriteLine(name + " = " + property.GetValue(options));
                return;
            }
            property.SetValue(options, Convert.ChangeType(argument, property.PropertyType, CultureInfo.InvariantCulture));
            return;
        }
        // Only a public method with no parameters is found and called.
        MethodInfo method = typeof(SROptions).GetMethod(name, Type.EmptyTypes);
        if (method == null)
        {
            throw new ArgumentException("no option " + name);
        }
        method.Invoke(options, null);
    }
}
