using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Audio clips from Resources by folder and name; an empty folder takes the name as the path.
    /// </summary>
    public class RAudio : TSingleton<RAudio>
    {
        private RAudio()
        {
        }

        public AudioClip Load(string path, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            return Resources.Load<AudioClip>(RPrefab.Combine(path, name));
        }
    }
}
