// Stand-in for the Unity engine: UnityEvent with runtime and persistent listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase : IEngineCloneable
    {
        private sealed class PersistentCall
        {
            public Object target;
            public string method;
            public string argument;
        }

        private List<PersistentCall> m_Persistent = new List<PersistentCall>();

        // The calls a scene or prefab file binds (Unity's persistent listeners).
        internal void AddPersistentListener(Object target, string methodName, string argument)
        {
            m_Persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument });
        }

        protected void InvokePersistent(object dynamicArgument, bool hasDynamic)
        {
            foreach (PersistentCall call in m_Persistent.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                MethodInfo m = FindMethod(call.target.GetType(), call.method, call.argument != null || hasDynamic);
                if (m == null)
                {
                    Debug.LogError("Missing method " + call.method + " on " + call.target.GetType().Name);
                    continue;
                }
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    args = new[] { call.argument != null ? Convert(call.argument, pt) : dynamicArgument };
                }
                try
                {
                    m.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        private static object Convert(string value, Type type)
        {
            if (type == typeof(string))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        object IEngineCloneable.CloneRemapped(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.m_Persistent = new List<PersistentCall>();
            foreach (PersistentCall call in m_Persistent)
            {
                copy.m_Persistent.Add(new PersistentCall { target = (Object)remap(call.target), method = call.method, argument = call.argument });
            }
            copy.ClearRuntime();
            return copy;
        }

        internal abstract void ClearRuntime();
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            // In this stub only the first matching entry is removed, whereas Unity's
            // RemoveListener removes every registered copy of the same listener.
            m_Listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                call();
            }
        }

        internal override void ClearRuntime()
        {
            m_Listeners = new List<UnityAction>();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            // As with the parameterless event, only the first matching entry goes here, while
            // Unity removes every matching copy.
            m_Listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> call in m_Listeners.ToArray())
            {
                call(arg0);
            }
        }

        internal override void ClearRuntime()
        {
            m_Listeners = new List<UnityAction<T0>>();
        }
    }
}
