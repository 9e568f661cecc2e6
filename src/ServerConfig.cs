using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the game server is. The address comes from the environment variable GAME_SERVER_URL,
/// else from the "server" line of the text asset Config/Server, else the local default. Each
/// command is sent to address + "/" + its route: the line named after the command in that asset,
/// or the command itself.
/// </summary>
public class ServerConfig
{
    public const string DEFAULT_URL = "http://127.0.0.1:8080";
    private const string CONFIG_PATH = "Config/Server";
    private const string URL_ENV = "GAME_SERVER_URL";

    private static ServerConfig _instance;

    public static ServerConfig instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ServerConfig();
            }
            return _instance;
        }
    }

    private bool _isInit = false;
    private string _serverUrl = DEFAULT_URL;
    private Dictionary<string, string> _routes = new Dictionary<string, string>();

    private ServerConfig()
    {
    }

    /// <summary>
    /// Lines of the asset are "name=value"; empty lines and lines starting with # are skipped.
    /// </summary>
    public void Init()
    {
        _isInit = true;
        _serverUrl = DEFAULT_URL;
        _routes.Clear();

        TextAsset asset = Resources.Load<TextAsset>(CONFIG_PATH);
        if (asset != null)
        {
            string[] lines = asset.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || eq <= 0)
                {
                    continue;
                }
                string name = line.Substring(0, eq).Trim().ToLower();
                string value = line.Substring(eq + 1).Trim();
                if (name == "server")
                {
                    if (value.Length > 0)
                    {
                        _serverUrl = value;
                    }
                }
                else
                {
                    _routes[name] = value;
                }
            }
        }

        string env = Environment.GetEnvironmentVariable(URL_ENV);
        if (!string.IsNullOrEmpty(env))
        {
            _serverUrl = env.Trim();
        }
        _serverUrl = _serverUrl.TrimEnd('/');
        Debug.Log("server:" + _serverUrl);
    }

    public string GetUrl(string cmd)
    {
        if (!_isInit)
        {
            Init();
        }
        string route;
        if (!_routes.TryGetValue(cmd.ToLower(), out route) || string.IsNullOrEmpty(route))
        {
            route = cmd;
        }
        return _serverUrl + "/" + route.TrimStart('/');
    }
}
