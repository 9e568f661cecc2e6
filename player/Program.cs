// The player example: plays the Unity player's part. It loads the first scene, runs frames and
// reads commands, one a line, from a script file or standard input.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string script = null;
        string launcher = "GameLauncher";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--debug")
            {
                Debug.isDebugBuild = true;
            }
            else if (args[i] == "--launcher" && i + 1 < args.Length)
            {
                launcher = args[++i];
            }
            else if (args[i] == "--save" && i + 1 < args.Length)
            {
                Application.persistentDataPath = args[++i];
            }
            else
            {
                script = args[i];
            }
        }
        Scenes.Launcher = launcher;
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Fill(scene.name);
        SceneManager.LoadScene(Scenes.First);
        PlayerLoop.Frame();
        TextReader input = script == null ? Console.In : new StreamReader(script);
        string line;
        while (!Application.isQuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (script != null)
            {
                Console.WriteLine("> " + line);
            }
            try
            {
                if (!Commands.Run(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        return 0;
    }
}
