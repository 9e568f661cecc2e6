// Stand-in for the Unity engine: GameObject, its components, activation and the scene registry.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        private bool m_ActiveSelf = true;
        private string m_Tag = "Untagged";
        private int m_Layer;
        internal bool m_IsAsset;
        internal bool m_InScene;
        internal bool m_DontDestroyOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        private GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = new Transform();
            AttachComponent(m_Transform);
            if (!asset)
            {
                m_InScene = true;
                PlayerLoop.RegisterObject(this);
            }
        }

        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name, true);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_InScene)
                {
                    return false;
                }
                for (Transform t = m_Transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted in this stub, unlike Unity, which throws when the tag is not
            // defined in the project's tag list.
            set { m_Tag = value; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any integer is stored here, unlike Unity, which logs an error and rejects a layer
            // outside the range 0 to 31.
            set { m_Layer = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                Activate();
            }
            else if (was && !now)
            {
                Deactivate();
            }
        }

        // Awake and OnEnable down the tree, as when an object becomes active in the hierarchy.
        internal void Activate()
        {
            if (!m_ActiveSelf || m_Destroyed)
            {
                return;
            }
            foreach (Component c in m_Components.ToArray())
            {
                c.OnBecameActive();
            }
            foreach (Transform child in m_Transform.ChildrenSnapshot())
            {
                child.gameObject.Activate();
            }
        }

        // OnDisable down the tree (children that were inactive themselves had it already).
        internal void Deactivate()
        {
            foreach (Component c in m_Components.ToArray())
            {
                c.OnBecameInactive();
            }
            foreach (Transform child in m_Transform.ChildrenSnapshot())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.Deactivate();
                }
            }
        }

        // A copy made by Instantiate enters the scene: registered, then woken if active.
        internal void EnterScene()
        {
            MarkInScene(this);
            if (activeInHierarchy)
            {
                Activate();
            }
        }

        private static void MarkInScene(GameObject go)
        {
            go.m_IsAsset = false;
            if (!go.m_InScene)
            {
                go.m_InScene = true;
                PlayerLoop.RegisterObject(go);
                foreach (Component c in go.m_Components)
                {
                    PlayerLoop.RegisterComponent(c);
                }
            }
            foreach (Transform child in go.m_Transform.ChildrenSnapshot())
            {
                MarkInScene(child.gameObject);
            }
        }

        internal GameObject CloneTree(Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(name, true);
            copy.m_ActiveSelf = m_ActiveSelf;
            copy.m_Tag = m_Tag;
            copy.m_Layer = m_Layer;
            map[this] = copy;
            copy.m_Components.Clear();
            foreach (Component c in m_Components)
            {
                Component componentCopy = c.CloneComponent();
                componentCopy.m_GameObject = copy;
                copy.m_Components.Add(componentCopy);
                if (c == m_Transform)
                {
                    copy.m_Transform = (Transform)componentCopy;
                }
                map[c] = componentCopy;
            }
            copy.m_Transform.ResetHierarchy();
            foreach (Transform child in m_Transform.ChildrenSnapshot())
            {
                GameObject childCopy = child.gameObject.CloneTree(map);
                childCopy.m_Transform.SetParent(copy.m_Transform, false);
            }
            return copy;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_InScene)
            {
                PlayerLoop.RegisterComponent(c);
            }
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.TakeOver(m_Transform);
                    int index = m_Components.IndexOf(m_Transform);
                    m_Transform.m_Destroyed = true;
                    m_Components[index] = rt;
                    rt.m_GameObject = this;
                    m_Transform = rt;
                    if (m_InScene)
                    {
                        PlayerLoop.RegisterComponent(rt);
                    }
                }
                return m_Transform;
            }
            // No [DisallowMultipleComponent] check is made in this stub, so a second copy is
            // added, where Unity refuses it and logs an error.
            Component component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            if (activeInHierarchy)
            {
                component.OnBecameActive();
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal void RemoveComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                c.OnBecameInactive();
            }
            c.SendDestroy();
            m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        internal void DestroyTree()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Deactivate();
            }
            DestroyRecursive();
            m_Transform.SetParent(null, false);
        }

        private void DestroyRecursive()
        {
            foreach (Transform child in m_Transform.ChildrenSnapshot())
            {
                child.gameObject.DestroyRecursive();
            }
            foreach (Component c in m_Components.ToArray())
            {
                c.SendDestroy();
                c.m_Destroyed = true;
            }
            m_Destroyed = true;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.m_ActiveSelf)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.m_Transform.ChildrenSnapshot())
            {
                CollectInChildren(child.gameObject, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too in this stub, unlike Unity, which skips inactive
            // objects unless includeInactive is passed.
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour))
                {
                    continue;
                }
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = FindMessageMethod(t, methodName, value);
                    if (m != null)
                    {
                        received = true;
                        PlayerLoop.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                        break;
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static MethodInfo FindMessageMethod(Type t, string methodName, object value)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != methodName)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                {
                    return m;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in PlayerLoop.LiveObjects())
                {
                    if (go.m_Transform.parent == null && go.name == rootName && go.activeInHierarchy)
                    {
                        if (slash < 0)
                        {
                            return go;
                        }
                        Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                // A tag that is not defined just yields null in this stub, unlike Unity, which
                // throws for an undefined tag.
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
