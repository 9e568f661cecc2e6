// Stand-in for the Unity engine: the base Object with Unity's null rule, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal interface IEngineCloneable
    {
        object CloneRemapped(Func<object, object> remap);
    }

    public class Object
    {
        private static int s_NextId;
        private readonly int m_InstanceId = ++s_NextId;
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneObject(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)CloneObject(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)CloneObject(original, parent, worldPositionStays, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneObject(original, null, false, Tuple.Create(position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)CloneObject(original, parent, false, Tuple.Create(position, rotation));
        }

        public static Object Instantiate(Object original)
        {
            return CloneObject(original, null, false, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return CloneObject(original, parent, false, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return CloneObject(original, null, false, Tuple.Create(position, rotation));
        }

        private static Object CloneObject(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                source = sourceComponent.gameObject;
            }
            if (source == null)
            {
                // Objects that are neither GameObjects nor components get a shallow copy here, so
                // lists, arrays and class instances in their fields stay shared with the original,
                // whereas Unity clones through serialization and gives the copy its own serialized
                // data.
                Object copy = (Object)original.MemberwiseClone();
                copy.ResetIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = source.CloneTree(map);
            root.name = source.name + "(Clone)";
            Func<object, object> remap = delegate (object value) { return Remap(value, map); };
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                Component c = pair.Value as Component;
                if (c != null)
                {
                    RemapFields(c, remap);
                }
            }
            foreach (object copy in map.Values)
            {
                Component c = copy as Component;
                if (c != null)
                {
                    c.OnCloned();
                }
            }
            Transform t = root.transform;
            if (placement != null)
            {
                t.SetParent(parent, false);
                t.position = placement.Item1;
                t.rotation = placement.Item2;
            }
            else if (parent != null)
            {
                t.SetParent(parent, worldPositionStays);
            }
            root.EnterScene();
            if (sourceComponent != null)
            {
                return (Object)map[sourceComponent];
            }
            return root;
        }

        internal void ResetIdentity()
        {
            typeof(Object).GetField("m_InstanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, ++s_NextId);
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            return value;
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_FieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static List<FieldInfo> InstanceFields(Type type)
        {
            List<FieldInfo> fields;
            if (!s_FieldCache.TryGetValue(type, out fields))
            {
                fields = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        fields.Add(f);
                    }
                }
                s_FieldCache[type] = fields;
            }
            return fields;
        }

        private static void RemapFields(object c, Func<object, object> remap)
        {
            foreach (FieldInfo f in InstanceFields(c.GetType()))
            {
                object value = f.GetValue(c);
                // A null field stays null in the copy, whereas Unity's serializer does not keep
                // null for a field of a [Serializable] class and gives the clone a new default
                // instance.
                if (value == null || f.FieldType.IsPrimitive || value is string)
                {
                    continue;
                }
                if (value is Object)
                {
                    f.SetValue(c, remap(value));
                }
                else if (value is IEngineCloneable)
                {
                    f.SetValue(c, ((IEngineCloneable)value).CloneRemapped(remap));
                }
                else if (IsNested(value.GetType()))
                {
                    f.SetValue(c, RemapItem(value, remap));
                }
                else if (value is Array && ((Array)value).Rank == 1)
                {
                    Array array = (Array)value;
                    Type element = array.GetType().GetElementType();
                    if (IsRemapped(element))
                    {
                        Array copy = Array.CreateInstance(element, array.Length);
                        for (int i = 0; i < array.Length; i++)
                        {
                            copy.SetValue(RemapItem(array.GetValue(i), remap), i);
                        }
                        f.SetValue(c, copy);
                    }
                }
                else if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)
                    && IsRemapped(value.GetType().GetGenericArguments()[0]))
                {
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in (IList)value)
                    {
                        copy.Add(RemapItem(item, remap));
                    }
                    f.SetValue(c, copy);
                }
            }
        }

        private static bool IsRemapped(Type element)
        {
            return typeof(Object).IsAssignableFrom(element) || typeof(IEngineCloneable).IsAssignableFrom(element) || IsNested(element);
        }

        // A [Serializable] class of the game held in a field: copied with the component, as Unity does.
        private static bool IsNested(Type type)
        {
            return type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(object).Assembly;
        }

        private static object RemapItem(object item, Func<object, object> remap)
        {
            IEngineCloneable cloneable = item as IEngineCloneable;
            if (cloneable != null)
            {
                return cloneable.CloneRemapped(remap);
            }
            if (item != null && IsNested(item.GetType()))
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
                RemapFields(copy, remap);
                return copy;
            }
            return remap(item);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                go.DestroyTree();
            }
            else if (c != null)
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Only components are searched here and in FindObjectsOfType below, so asking for
            // GameObject finds nothing, while Unity's versions also return active GameObjects.
            foreach (Component c in PlayerLoop.LiveComponents())
            {
                T found = c as T;
                if (found != null && c.gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in PlayerLoop.LiveComponents())
            {
                T t = c as T;
                if (t != null && c.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
