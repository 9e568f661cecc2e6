using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Prefabs from Resources, by folder and name; instances are named after their prefab.
    /// </summary>
    public class RPrefab : TSingleton<RPrefab>
    {
        private RPrefab()
        {
        }

        public static RPrefab instance
        {
            get { return TSingleton<RPrefab>.Singleton; }
        }

        /// <summary>
        /// "Prefabs/Objects" and "lock" give "Prefabs/Objects/lock"; an empty folder gives the name.
        /// </summary>
        public static string Combine(string folder, string name)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return name;
            }
            return folder.TrimEnd('/') + "/" + name;
        }

        public GameObject Load(string path, string name)
        {
            return Resources.Load<GameObject>(Combine(path, name));
        }

        /// <summary>
        /// Null for a null prefab.
        /// </summary>
        public GameObject Instantiate(GameObject prefab, Transform parent)
        {
            if (prefab == null)
            {
                return null;
            }
            GameObject go = Object.Instantiate(prefab, parent, false);
            go.name = prefab.name;
            return go;
        }

        public GameObject Instantiate(string folder, string name, Transform parent = null)
        {
            GameObject prefab = Load(folder, name);
            if (prefab == null)
            {
                Debug.LogError("RPrefab: no prefab " + Combine(folder, name));
                return null;
            }
            GameObject go = Instantiate(prefab, parent);
            go.name = name;
            return go;
        }
    }
}
