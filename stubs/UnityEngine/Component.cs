// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and their messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Enabled;
        internal bool m_Started;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        internal virtual bool IsEnabledSelf
        {
            get { return true; }
        }

        internal virtual void OnCloned()
        {
        }

        internal Component CloneComponent()
        {
            // A shallow copy: every field, serialized or not, is copied, and reference fields such
            // as lists are shared with the original unless OnCloned replaces them; Unity's
            // Instantiate copies only serialized fields, gives serialized lists their own copies
            // and remaps references into the copied hierarchy.
            Component copy = (Component)MemberwiseClone();
            copy.ResetIdentity();
            copy.m_Awoken = false;
            copy.m_Enabled = false;
            copy.m_Started = false;
            return copy;
        }

        internal void OnBecameActive()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                PlayerLoop.SendMessage(this, "Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (IsEnabledSelf && !m_Enabled)
            {
                m_Enabled = true;
                PlayerLoop.SendMessage(this, "OnEnable");
            }
        }

        internal void OnBecameInactive()
        {
            if (m_Enabled)
            {
                m_Enabled = false;
                PlayerLoop.SendMessage(this, "OnDisable");
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
            }
        }

        internal void SendDestroy()
        {
            if (m_Enabled)
            {
                m_Enabled = false;
                PlayerLoop.SendMessage(this, "OnDisable");
            }
            if (m_Awoken)
            {
                PlayerLoop.SendMessage(this, "OnDestroy");
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
        }
    }

    public class Behaviour : Component
    {
        private bool m_EnabledSelf = true;

        public bool enabled
        {
            get { return m_EnabledSelf; }
            set
            {
                if (m_EnabledSelf == value)
                {
                    return;
                }
                m_EnabledSelf = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    OnBecameActive();
                }
                else if (m_Enabled)
                {
                    m_Enabled = false;
                    PlayerLoop.SendMessage(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_EnabledSelf && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal override bool IsEnabledSelf
        {
            get { return m_EnabledSelf; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal List<KeyValuePair<string, float>> m_Invokes = new List<KeyValuePair<string, float>>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                if (co.m_Root == routine)
                {
                    co.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                co.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
            PlayerLoop.RegisterInvoker(this);
        }

        public void CancelInvoke()
        {
            m_Invokes.Clear();
        }

        internal void RunInvokes()
        {
            for (int i = 0; i < m_Invokes.Count; i++)
            {
                KeyValuePair<string, float> pending = m_Invokes[i];
                if (pending.Value <= Time.time + 1e-5f)
                {
                    m_Invokes.RemoveAt(i--);
                    PlayerLoop.SendMessage(this, pending.Key);
                }
            }
        }

        internal override void OnCloned()
        {
            m_Coroutines = new List<Coroutine>();
            m_Invokes = new List<KeyValuePair<string, float>>();
        }
    }
}
