using System;
using UnityEngine;

/// <summary>
/// Compares versions of the game. Init notes whether this install was updated since the last run
/// (PlayerData.IsUpdateVersion, for the update reward); CheckVersion tells whether a newer version
/// than the running one is published, the latest being the first line of the text asset
/// Config/Version.
/// </summary>
public class VersionManager
{
    private const string LAST_VERSION_KEY = "LastRunVersion";
    private const string LATEST_VERSION_PATH = "Config/Version";

    private static VersionManager _instance;

    public static VersionManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VersionManager();
            }
            return _instance;
        }
    }

    private VersionManager()
    {
    }

    /// <summary>
    /// A first install is not an update: the flag is set only when an older version ran before.
    /// </summary>
    public void Init()
    {
        string current = Application.version;
        if (PlayerPrefs.HasKey(LAST_VERSION_KEY))
        {
            string last = PlayerPrefs.GetString(LAST_VERSION_KEY);
            if (Compare(last, current) < 0)
            {
                PlayerData.instance.IsUpdateVersion = true;
            }
        }
        if (PlayerPrefs.GetString(LAST_VERSION_KEY) != current)
        {
            PlayerPrefs.SetString(LAST_VERSION_KEY, current);
        }
    }

    /// <summary>
    /// Answers before returning: true if the published version is newer than the running one.
    /// Without a published version the answer is false.
    /// </summary>
    public void CheckVersion(Action<bool> callback)
    {
        string latest = null;
        TextAsset asset = Resources.Load<TextAsset>(LATEST_VERSION_PATH);
        if (asset != null)
        {
            string[] lines = asset.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length > 0 && !line.StartsWith("#"))
                {
                    latest = line;
                    break;
                }
            }
        }
        bool hasNew = !string.IsNullOrEmpty(latest) && Compare(Application.version, latest) < 0;
        if (callback != null)
        {
            callback(hasNew);
        }
    }

    /// <summary>
    /// Compares dotted versions part by part as numbers ("1.10" is after "1.9"); a missing or
    /// non-numeric part counts as 0.
    /// </summary>
    private static int Compare(string a, string b)
    {
        string[] pa = (a ?? string.Empty).Split('.');
        string[] pb = (b ?? string.Empty).Split('.');
        int n = Math.Max(pa.Length, pb.Length);
        for (int i = 0; i < n; i++)
        {
            int va = 0;
            int vb = 0;
            if (i < pa.Length)
            {
                int.TryParse(pa[i].Trim(), out va);
            }
            if (i < pb.Length)
            {
                int.TryParse(pb[i].Trim(), out vb);
            }
            if (va != vb)
            {
                return va < vb ? -1 : 1;
            }
        }
        return 0;
    }
}
