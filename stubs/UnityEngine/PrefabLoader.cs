// Stand-in for the Unity engine: reading prefab files (JSON) into asset GameObjects, and serialized values into fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    // Builds the asset tree of a .prefab file (see DESIGN.md, "Prefab file").
    internal static class PrefabLoader
    {
        private sealed class Node
        {
            public GameObject gameObject;
            public JsonElement json;
            public List<KeyValuePair<Component, JsonElement>> components = new List<KeyValuePair<Component, JsonElement>>();
        }

        private static readonly HashSet<string> s_NodeKeys = new HashSet<string> { "name", "components", "children", "active", "tag", "layer" };

        internal static GameObject Load(string file, string defaultName)
        {
            // Unity's prefab files are YAML that name scripts by asset GUID and objects by file
            // ID; these are JSON, with comments and trailing commas allowed, and they name classes
            // by name and objects by path.
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                SerializedData.Context context = new SerializedData.Context();
                context.source = file;
                List<Node> nodes = new List<Node>();
                GameObject root = Build(doc.RootElement.Clone(), null, "", defaultName, context, nodes);
                context.root = root;
                // Fields are set once the whole tree exists, so references can point anywhere in it.
                foreach (Node node in nodes)
                {
                    Apply(node, context);
                }
                return root;
            }
        }

        private static GameObject Build(JsonElement json, Transform parent, string path, string defaultName, SerializedData.Context context, List<Node> nodes)
        {
            string name = defaultName;
            JsonElement value;
            if (json.TryGetProperty("name", out value) && value.ValueKind == JsonValueKind.String)
            {
                name = value.GetString();
            }
            GameObject go = GameObject.CreateAsset(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (!context.paths.ContainsKey(path))
            {
                context.paths.Add(path, go);
            }
            Node node = new Node { gameObject = go, json = json };
            nodes.Add(node);
            if (json.TryGetProperty("components", out value) && value.ValueKind == JsonValueKind.Array)
            {
                List<Component> listed = new List<Component>();
                foreach (JsonElement entry in value.EnumerateArray())
                {
                    JsonElement typeName;
                    if (!entry.TryGetProperty("type", out typeName))
                    {
                        throw new InvalidDataException(context.source + ": a component of " + name + " has no type");
                    }
                    Type type = SerializedData.FindType(typeName.GetString(), typeof(Component));
                    if (type == null)
                    {
                        throw new InvalidDataException(context.source + ": unknown component type " + typeName.GetString());
                    }
                    // One added before by a RequireComponent is taken rather than doubled.
                    Component component = go.GetComponent(type);
                    if (component == null || listed.Contains(component))
                    {
                        component = go.AddComponent(type);
                    }
                    listed.Add(component);
                    node.components.Add(new KeyValuePair<Component, JsonElement>(component, entry));
                }
            }
            if (json.TryGetProperty("children", out value) && value.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    JsonElement childName;
                    string nodeName = child.TryGetProperty("name", out childName) ? childName.GetString() : "GameObject";
                    Build(child, go.transform, path.Length == 0 ? nodeName : path + "/" + nodeName, nodeName, context, nodes);
                }
            }
            return go;
        }

        private static void Apply(Node node, SerializedData.Context context)
        {
            GameObject go = node.gameObject;
            JsonElement value;
            if (node.json.TryGetProperty("tag", out value))
            {
                go.tag = value.GetString();
            }
            if (node.json.TryGetProperty("layer", out value))
            {
                go.layer = (int)SerializedData.Convert(value, typeof(int), context);
            }
            // Other keys of a node ("localPosition", "localScale", "sizeDelta"...) belong to its transform.
            foreach (JsonProperty property in node.json.EnumerateObject())
            {
                if (!s_NodeKeys.Contains(property.Name))
                {
                    SerializedData.SetMember(go.transform, property.Name, property.Value, context);
                }
            }
            foreach (KeyValuePair<Component, JsonElement> pair in node.components)
            {
                foreach (JsonProperty property in pair.Value.EnumerateObject())
                {
                    if (property.Name != "type")
                    {
                        SerializedData.SetMember(pair.Key, property.Name, property.Value, context);
                    }
                }
            }
            if (node.json.TryGetProperty("active", out value) && value.ValueKind == JsonValueKind.False)
            {
                go.SetActive(false);
            }
        }
    }

    // Serialized values (prefab and controller files) set into the fields and properties of objects.
    internal static class SerializedData
    {
        internal sealed class Context
        {
            public string source;
            public GameObject root;
            public Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();

            public GameObject Find(string path)
            {
                path = path.Trim('/');
                GameObject go;
                if (paths.TryGetValue(path, out go))
                {
                    return go;
                }
                if (root != null)
                {
                    Transform t = root.transform.Find(path);
                    if (t != null)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
        }

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static readonly HashSet<string> s_LoadedAssemblies = new HashSet<string>();

        // A class by its simple or full name, in the game, the engine stand-in or the plug-ins.
        internal static Type FindType(string name, Type required)
        {
            string key = required.FullName + "|" + name;
            Type found;
            if (s_Types.TryGetValue(key, out found))
            {
                return found;
            }
            found = SearchType(name, required);
            if (found == null)
            {
                LoadReferencedAssemblies();
                found = SearchType(name, required);
            }
            if (found != null)
            {
                s_Types[key] = found;
            }
            return found;
        }

        private static Type SearchType(string name, Type required)
        {
            Type best = null;
            int bestRank = int.MaxValue;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || !required.IsAssignableFrom(t))
                    {
                        continue;
                    }
                    string full = t.FullName ?? t.Name;
                    if (t.Name != name && full != name && full.Replace('+', '.') != name)
                    {
                        continue;
                    }
                    // The game's own classes first, then the engine's, then the plug-ins'.
                    string assemblyName = assembly.GetName().Name;
                    // Because classes are matched here by name and not by a script GUID as in
                    // Unity, this rank settles which of several same-named classes a prefab gets.
                    int rank = full == name ? 0 : assemblyName == "UnityEngine" ? 2 : assemblyName == "Plugins" ? 3 : 1;
                    if (rank < bestRank)
                    {
                        best = t;
                        bestRank = rank;
                    }
                }
            }
            return best;
        }

        private static void LoadReferencedAssemblies()
        {
            Queue<Assembly> pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
            {
                Assembly assembly = pending.Dequeue();
                if (assembly.IsDynamic)
                {
                    continue;
                }
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    string referenceName = reference.Name;
                    if (referenceName.StartsWith("System") || referenceName.StartsWith("Microsoft") || referenceName == "netstandard" || referenceName == "mscorlib" || !s_LoadedAssemblies.Add(referenceName))
                    {
                        continue;
                    }
                    try
                    {
                        pending.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // A field or settable property of the object, any visibility, inherited too; the exact name first.
        private static MemberInfo FindMember(Type type, string name)
        {
            // Unity's serializer matches names exactly and fills only public fields and fields
            // marked SerializeField, never properties; here a private field without
            // SerializeField, a settable property or a name differing only in case is also set.
            foreach (bool ignoreCase in new[] { false, true })
            {
                StringComparison cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                for (Type t = type; t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Members))
                    {
                        if (string.Equals(f.Name, name, cmp) && !f.IsInitOnly)
                        {
                            return f;
                        }
                    }
                    foreach (PropertyInfo p in t.GetProperties(Members))
                    {
                        bool settable = p.GetSetMethod(true) != null || typeof(UnityEventBase).IsAssignableFrom(p.PropertyType);
                        if (string.Equals(p.Name, name, cmp) && settable && p.GetIndexParameters().Length == 0)
                        {
                            return p;
                        }
                    }
                }
            }
            return null;
        }

        internal static void SetMember(object target, string name, JsonElement json, Context context)
        {
            MemberInfo member = FindMember(target.GetType(), name);
            // A key with no matching member is an error here, while Unity ignores serialized data
            // that the class has no field for.
            if (member == null)
            {
                throw new InvalidDataException(context.source + ": " + target.GetType().Name + " has no field or property " + name);
            }
            FieldInfo field = member as FieldInfo;
            PropertyInfo property = member as PropertyInfo;
            Type type = field != null ? field.FieldType : property.PropertyType;
            object value;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                object current = field != null ? field.GetValue(target) : (property.GetGetMethod(true) != null ? property.GetValue(target) : null);
                UnityEventBase ev = (UnityEventBase)(current ?? Activator.CreateInstance(type, true));
                AddListeners(ev, json, context);
                value = ev;
            }
            else
            {
                value = Convert(json, type, context);
            }
            if (field != null)
            {
                field.SetValue(target, value);
            }
            else if (property.GetSetMethod(true) != null)
            {
                property.SetValue(target, value);
            }
        }

        // "<path>:<Type>.<Method>" or "<path>:<Type>.<Method>(<argument>)", as persistent calls.
        private static void AddListeners(UnityEventBase ev, JsonElement json, Context context)
        {
            IEnumerable<JsonElement> entries = json.ValueKind == JsonValueKind.Array ? json.EnumerateArray() : (IEnumerable<JsonElement>)new[] { json };
            foreach (JsonElement entry in entries)
            {
                string call = entry.GetString();
                int colon = call.IndexOf(':');
                string path = colon < 0 ? "" : call.Substring(0, colon);
                string rest = call.Substring(colon + 1);
                string argument = null;
                int open = rest.IndexOf('(');
                if (open >= 0)
                {
                    argument = rest.Substring(open + 1, rest.LastIndexOf(')') - open - 1);
                    rest = rest.Substring(0, open);
                }
                int dot = rest.LastIndexOf('.');
                if (dot < 0)
                {
                    throw new InvalidDataException(context.source + ": a call is written <path>:<Type>.<Method>, not " + call);
                }
                string typeName = rest.Substring(0, dot);
                string method = rest.Substring(dot + 1);
                GameObject go = context.Find(path);
                if (go == null)
                {
                    throw new InvalidDataException(context.source + ": no object at path '" + path + "' for " + call);
                }
                Object target;
                if (typeName == "GameObject")
                {
                    target = go;
                }
                else
                {
                    Type type = FindType(typeName, typeof(Component));
                    target = type == null ? null : go.GetComponent(type);
                    if (target == null)
                    {
                        throw new InvalidDataException(context.source + ": no " + typeName + " at path '" + path + "' for " + call);
                    }
                }
                ev.AddPersistentListener(target, method, argument);
            }
        }

        internal static object Convert(JsonElement json, Type type, Context context)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type == typeof(bool))
            {
                return json.ValueKind == JsonValueKind.String ? bool.Parse(json.GetString()) : json.GetBoolean();
            }
            if (type.IsEnum)
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    return Enum.Parse(type, json.GetString(), true);
                }
                return Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double number = json.ValueKind == JsonValueKind.String ? double.Parse(json.GetString(), CultureInfo.InvariantCulture) : json.GetDouble();
                return System.Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ConvertObject(json.GetString(), type, context);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                List<object> items = ConvertItems(json, element, context);
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in ConvertItems(json, type.GetGenericArguments()[0], context))
                {
                    list.Add(item);
                }
                return list;
            }
            if (type == typeof(object))
            {
                return json.ValueKind == JsonValueKind.Number ? (object)json.GetDouble() : json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            return ConvertStruct(json, type, context);
        }

        private static List<object> ConvertItems(JsonElement json, Type element, Context context)
        {
            List<object> items = new List<object>();
            if (json.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in json.EnumerateArray())
                {
                    items.Add(Convert(item, element, context));
                }
            }
            else
            {
                items.Add(Convert(json, element, context));
            }
            return items;
        }

        // "res:<path>" is an asset; for GameObject and component fields any other text is a path in the prefab.
        private static object ConvertObject(string text, Type type, Context context)
        {
            bool inPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (text.StartsWith("res:"))
            {
                return Resources.Load(text.Substring(4), type);
            }
            if (!inPrefab || context == null || context.root == null)
            {
                return Resources.Load(text, type);
            }
            GameObject go = context.Find(text);
            if (go == null)
            {
                throw new InvalidDataException(context.source + ": no object at path '" + text + "'");
            }
            if (type == typeof(GameObject))
            {
                return go;
            }
            Component component = go.GetComponent(type);
            if (component == null)
            {
                throw new InvalidDataException(context.source + ": no " + type.Name + " at path '" + text + "'");
            }
            return component;
        }

        // Vectors and colours as [x, y, z] or {"x": ...}; "#RRGGBB(AA)" for colours; other classes as objects.
        private static object ConvertStruct(JsonElement json, Type type, Context context)
        {
            if (json.ValueKind == JsonValueKind.String && (type == typeof(Color) || type == typeof(Color32)))
            {
                string hex = json.GetString().TrimStart('#');
                byte[] rgba = { 255, 255, 255, 255 };
                for (int i = 0; i < hex.Length / 2 && i < 4; i++)
                {
                    rgba[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
                }
                Color32 c32 = new Color32(rgba[0], rgba[1], rgba[2], rgba[3]);
                return type == typeof(Color32) ? (object)c32 : new Color(rgba[0] / 255f, rgba[1] / 255f, rgba[2] / 255f, rgba[3] / 255f);
            }
            if (json.ValueKind == JsonValueKind.Array)
            {
                int count = json.GetArrayLength();
                foreach (ConstructorInfo ctor in type.GetConstructors())
                {
                    ParameterInfo[] ps = ctor.GetParameters();
                    if (ps.Length != count || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive))
                    {
                        continue;
                    }
                    object[] args = new object[count];
                    for (int i = 0; i < count; i++)
                    {
                        args[i] = Convert(json[i], ps[i].ParameterType, context);
                    }
                    return ctor.Invoke(args);
                }
                // A struct with no such constructor (Vector4) takes the numbers into its fields in order.
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                if (!type.IsValueType || fields.Length < count)
                {
                    throw new InvalidDataException(context.source + ": " + type.Name + " cannot be made from " + count + " numbers");
                }
                object boxed = Activator.CreateInstance(type);
                for (int i = 0; i < count; i++)
                {
                    fields[i].SetValue(boxed, Convert(json[i], fields[i].FieldType, context));
                }
                return boxed;
            }
            object value = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            foreach (JsonProperty property in json.EnumerateObject())
            {
                SetMember(value, property.Name, property.Value, context);
            }
            return value;
        }
    }
}
