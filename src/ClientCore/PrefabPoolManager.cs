using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Pools of board pieces, effects and texture animations. A spawned object is active, named
    /// after its prefab and placed by the caller; a despawned one is kept inactive under the pool's
    /// persistent root until it is spawned again or the map is cleared.
    /// </summary>
    public class PrefabPoolManager : TSingleton<PrefabPoolManager>
    {
        private static readonly string[] s_folders = { "Prefabs/Objects", "Prefabs/Effects", "Prefabs/Textures" };

        private GameObject m_root;
        private readonly Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, Stack<GameObject>> m_free = new Dictionary<string, Stack<GameObject>>();
        // Every object this pool made, live or free, with its pool key.
        private readonly Dictionary<GameObject, string> m_keys = new Dictionary<GameObject, string>();
        private readonly HashSet<GameObject> m_despawned = new HashSet<GameObject>();

        private PrefabPoolManager()
        {
        }

        public void Init()
        {
            if (m_root == null)
            {
                m_root = new GameObject("[PrefabPool]");
                Object.DontDestroyOnLoad(m_root);
            }
        }

        /// <summary>
        /// An object from the pool, or a new one; when the pool is empty, count objects are made and
        /// the rest kept free. Null when there is no such prefab.
        /// </summary>
        public GameObject SpawnObject(string name, PREFAB_TYPE type, int count = 1)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string key = Key(name, type);
            Stack<GameObject> free = Free(key);
            while (free.Count > 0)
            {
                GameObject pooled = free.Pop();
                m_despawned.Remove(pooled);
                if (pooled != null)
                {
                    Reset(pooled, key);
                    pooled.SetActive(true);
                    return pooled;
                }
                m_keys.Remove(pooled);
            }
            GameObject go = Create(name, type, key);
            if (go == null)
            {
                return null;
            }
            for (int i = 1; i < count; i++)
            {
                Keep(Create(name, type, key), key);
            }
            return go;
        }

        /// <summary>
        /// Puts an object back in its pool; one the pool did not make is destroyed.
        /// </summary>
        public void DespawnObject(GameObject go, PREFAB_TYPE type)
        {
            if (go == null || m_despawned.Contains(go))
            {
                return;
            }
            string key;
            if (!m_keys.TryGetValue(go, out key))
            {
                Object.Destroy(go);
                return;
            }
            Keep(go, key);
        }

        public void PreLoadEffect(string name, int count)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            string key = Key(name, PREFAB_TYPE.EFFECT);
            for (int i = Free(key).Count; i < count; i++)
            {
                GameObject go = Create(name, PREFAB_TYPE.EFFECT, key);
                if (go == null)
                {
                    return;
                }
                Keep(go, key);
            }
        }

        /// <summary>
        /// Destroys the free objects and forgets the live ones, on leaving a scene.
        /// </summary>
        public void ClearMap()
        {
            foreach (Stack<GameObject> free in m_free.Values)
            {
                foreach (GameObject go in free)
                {
                    if (go != null)
                    {
                        Object.Destroy(go);
                    }
                }
            }
            m_free.Clear();
            m_keys.Clear();
            m_despawned.Clear();
        }

        private static string Key(string name, PREFAB_TYPE type)
        {
            return (int)type + "/" + name;
        }

        private Stack<GameObject> Free(string key)
        {
            Stack<GameObject> free;
            if (!m_free.TryGetValue(key, out free))
            {
                free = new Stack<GameObject>();
                m_free.Add(key, free);
            }
            return free;
        }

        private GameObject Prefab(string name, PREFAB_TYPE type, string key)
        {
            GameObject prefab;
            if (!m_prefabs.TryGetValue(key, out prefab) || prefab == null)
            {
                prefab = Resources.Load<GameObject>(RPrefab.Combine(s_folders[(int)type], name));
                m_prefabs[key] = prefab;
            }
            return prefab;
        }

        private GameObject Create(string name, PREFAB_TYPE type, string key)
        {
            GameObject prefab = Prefab(name, type, key);
            if (prefab == null)
            {
                Debug.LogError("PrefabPoolManager: no prefab " + RPrefab.Combine(s_folders[(int)type], name));
                return null;
            }
            GameObject go = Object.Instantiate(prefab);
            go.name = name;
            m_keys[go] = key;
            return go;
        }

        private void Keep(GameObject go, string key)
        {
            Init();
            go.SetActive(false);
            go.transform.SetParent(m_root.transform, false);
            Free(key).Push(go);
            m_despawned.Add(go);
        }

        // A reused object gets its prefab's name, rotation and scale back.
        private void Reset(GameObject go, string key)
        {
            GameObject prefab;
            m_prefabs.TryGetValue(key, out prefab);
            go.transform.SetParent(null, false);
            go.name = key.Substring(key.IndexOf('/') + 1);
            if (prefab != null)
            {
                go.transform.localRotation = prefab.transform.localRotation;
                go.transform.localScale = prefab.transform.localScale;
            }
        }
    }
}
