// The player example: plays the Unity player's part. It loads the first scene, runs frames and
// reads commands, one a line, from a script file or standard input.
using System;
using System.IO;
using System.Net;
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
        GameServer.Server server = StartServer();
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Fill(scene.name);
        SceneManager.LoadScene(Scenes.FirstScene);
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
        if (server != null)
        {
            server.Stop();
        }
        return 0;
    }

    // The game's server stand-in, on the address the game sends to, unless that is not this
    // machine or something else holds the port.
    private static GameServer.Server StartServer()
    {
        Uri url = new Uri(ServerConfig.instance.GetUrl("login"));
        if (!url.IsLoopback)
        {
            return null;
        }
        GameServer.Server server = new GameServer.Server(url, BaseGameRequest.APP_KEY);
        try
        {
            server.Start();
            return server;
        }
        catch (HttpListenerException e)
        {
            Console.WriteLine("server: " + url.Authority + " is taken (" + e.Message + "); the game sends to it as it is");
            return null;
        }
    }
}
