using System;
using System.IO;
using UnityEngine;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// Reads levels: Resources/Levels/&lt;name&gt;.txt holds the JSON of an EditorModelLevel.
    /// </summary>
    public static class EditorFileManager
    {
        /// <summary>
        /// Null when the level has no file or its text is not a level. With weeklyCache, a weekly
        /// level saved under persistentDataPath/Levels is read before the shipped one.
        /// </summary>
        public static EditorModelLevel getLevelByName(string name, bool weeklyCache = false)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (weeklyCache)
            {
                string cached = Path.Combine(PathUtils.WeeklyCachePath, name + ".txt");
                if (File.Exists(cached))
                {
                    EditorModelLevel level = getLevelByStr(File.ReadAllText(cached));
                    if (level != null)
                    {
                        return level;
                    }
                }
            }
            TextAsset asset = Resources.Load<TextAsset>(PathUtils.LevelsResourcePath + name);
            if (asset == null)
            {
                return null;
            }
            return getLevelByStr(asset.text);
        }

        public static EditorModelLevel getLevelByStr(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                return JsonUtility.FromJson<EditorModelLevel>(json);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Level json error: " + e.Message);
                return null;
            }
        }
    }
}
