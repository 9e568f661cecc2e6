using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// A local record kept as strings in PlayerPrefs; T is the record class itself.
    /// </summary>
    public class TRecord<T> : TSingleton<T> where T : class
    {
        protected TRecord()
        {
        }

        public void Save(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        /// <summary>
        /// An absent key gives an empty string.
        /// </summary>
        public string Load(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }
    }
}
