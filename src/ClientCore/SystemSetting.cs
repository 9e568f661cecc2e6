/*
 * Holds the music and sound-effect switches in a serializable record that goes to and from JSON
 * through Format and Parse. Parse swaps in a whole new record, and each setter changes one field
 * and then asks GameRecord to save the system record at once.
 */
using System;
using UnityEngine;

namespace ClientCore
{
    //系统设置: the music and sound effect switches
    public class SystemSetting : ISettingInterface
    {
        [Serializable]
        public class SystemData
        {
            public bool musicOn = true;
            public bool effectMusicOn = true;

            public void Clear()
            {
                musicOn = true;
                effectMusicOn = true;
            }
        }

        /// <summary>
        /// Both switches start on, so a new player who has no saved record hears music and effects.
        /// </summary>
        SystemData systemData = new SystemData();

        public SystemSetting()
        {
        }

        public void Clear()
        {
            systemData.Clear();
        }

        public string Format()
        {
            return JsonUtility.ToJson(systemData);
        }

        /// <summary>
        /// An empty string, or one that is not a record, resets to defaults.
        /// </summary>
        public void Parse(string s)
        {
            SystemData d = null;
            if (!string.IsNullOrEmpty(s))
            {
                d = JsonUtility.FromJson<SystemData>(s);
                if (d == null)
                {
                    ToolsFunctions.LogError("load system data error!");
                }
            }
            // A null result from FromJson is logged, and then the record is reset rather than left
            // as it was, so both switches come back on.
            if (d == null)
            {
                Clear();
                return;
            }
            systemData = d;
        }

        public bool IsMusicOn()
        {
            return systemData.musicOn;
        }

        /// <summary>
        /// Saved at once, so the switch holds on the next launch.
        /// </summary>
        public void SetMusicToggle(bool on)
        {
            // The field is set before SaveSystem runs, so the save is made after the new value is
            // in place.
            systemData.musicOn = on;
            TSingleton<GameRecord>.Singleton.SaveSystem();
        }

        public bool IsEffectMusicOn()
        {
            return systemData.effectMusicOn;
        }

        public void SetEffectMusicToggle(bool on)
        {
            systemData.effectMusicOn = on;
            TSingleton<GameRecord>.Singleton.SaveSystem();
        }
    }
}
