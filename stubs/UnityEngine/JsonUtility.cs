// Stand-in for the Unity engine: JsonUtility (JSON text of an object's serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    // Unity's serializer rules: public fields and [SerializeField] non-public fields (not static,
    // readonly or [NonSerialized]; properties never), base class fields first. Field types: numbers,
    // bool, string, enums (as their number), [Serializable] classes and structs, the engine's
    // vector and colour structs, and arrays or List<T> of those. Other fields are left out.
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        /// <summary>
        /// Only these six engine structs serialize in this stub, while Unity's JsonUtility also
        /// writes others, such as Rect, Bounds, Vector2Int, Vector3Int, LayerMask and Matrix4x4.
        /// </summary>
        private static readonly Type[] s_EngineStructs =
        {
            typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color), typeof(Color32)
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            Type type = obj.GetType();
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || IsList(type))
            {
                return "{}";
            }
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    WriteObject(writer, obj, type, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            Type type = typeof(T);
            if (type.IsAbstract || type.IsInterface || typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            JsonNode root;
            try
            {
                JsonNodeOptions nodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = false };
                JsonDocumentOptions docOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
                root = JsonNode.Parse(json, nodeOptions, docOptions);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (!(root is JsonObject))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            object result = CreateInstance(type);
            result = ReadObject((JsonObject)root, result, type, 0);
            return (T)result;
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                // The engine's own classes (Object, Component, MonoBehaviour...) hold no serialized fields.
                if (t.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(t))
                {
                    break;
                }
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (IsSupported(f.FieldType, true))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields;
        }

        private static bool IsSupported(Type type, bool allowCollection)
        {
            if (IsPlain(type))
            {
                return true;
            }
            if (allowCollection && type.IsArray && type.GetArrayRank() == 1)
            {
                return IsSupported(type.GetElementType(), false);
            }
            if (allowCollection && IsList(type))
            {
                return IsSupported(type.GetGenericArguments()[0], false);
            }
            return IsComposite(type);
        }

        private static bool IsPlain(Type type)
        {
            return type.IsPrimitive || type == typeof(string) || type.IsEnum;
        }

        private static bool IsComposite(Type type)
        {
            if (Array.Exists(s_EngineStructs, s => s == type))
            {
                return true;
            }
            // Fields that reference engine objects are left out in this stub, while Unity's
            // JsonUtility writes them as an object that holds an instanceID.
            if (type.IsAbstract || type.IsInterface || type.IsArray || type.IsPointer || typeof(Object).IsAssignableFrom(type))
            {
                return false;
            }
            // The framework's own [Serializable] types (Dictionary, List of lists...) are not the game's.
            if (type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
            return Activator.CreateInstance(type, true);
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
        {
            writer.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in SerializedFields(type))
                {
                    writer.WritePropertyName(f.Name);
                    WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
                }
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue(value == null ? string.Empty : (string)value);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteRawValue(FormatReal((float)value, "R"));
            }
            else if (type == typeof(double))
            {
                writer.WriteRawValue(FormatReal((double)value, "R"));
            }
            else if (type.IsEnum)
            {
                writer.WriteRawValue(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, item, element, depth);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                // A null nested class is written as its default instance, as Unity does.
                WriteObject(writer, value ?? CreateInstance(type), type, depth + 1);
            }
        }

        private static string FormatReal(double value, string format)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return "\"" + value.ToString(CultureInfo.InvariantCulture) + "\"";
            }
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0)
            {
                s += ".0";
            }
            return s;
        }

        private static string FormatReal(float value, string format)
        {
            if (float.IsNaN(value) || float.IsInfinity(value))
            {
                return FormatReal((double)value, format);
            }
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0)
            {
                s += ".0";
            }
            return s;
        }

        // Fields missing from the JSON, or holding a value of the wrong kind, keep their value.
        private static object ReadObject(JsonObject node, object target, Type type, int depth)
        {
            if (depth > MaxDepth)
            {
                return target;
            }
            foreach (FieldInfo f in SerializedFields(type))
            {
                JsonNode child;
                if (!node.TryGetPropertyValue(f.Name, out child))
                {
                    continue;
                }
                object current = f.GetValue(target);
                object value;
                if (TryRead(child, f.FieldType, current, depth, out value))
                {
                    f.SetValue(target, value);
                }
            }
            return target;
        }

        private static bool TryRead(JsonNode node, Type type, object current, int depth, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                JsonValue v = node as JsonValue;
                if (v == null)
                {
                    return false;
                }
                if (v.GetValueKind() == JsonValueKind.String)
                {
                    value = v.GetValue<string>();
                }
                else
                {
                    value = v.ToJsonString();
                }
                return true;
            }
            if (type == typeof(bool))
            {
                JsonValue v = node as JsonValue;
                if (v == null)
                {
                    return false;
                }
                JsonValueKind kind = v.GetValueKind();
                if (kind == JsonValueKind.True || kind == JsonValueKind.False)
                {
                    value = kind == JsonValueKind.True;
                    return true;
                }
                if (kind == JsonValueKind.Number)
                {
                    value = v.GetValue<double>() != 0;
                    return true;
                }
                return false;
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                string text;
                if (!TryNumber(node, out text))
                {
                    return false;
                }
                Type numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object converted;
                try
                {
                    if (numeric == typeof(float))
                    {
                        converted = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (numeric == typeof(double))
                    {
                        converted = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        decimal whole = decimal.Truncate(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
                        converted = numeric == typeof(char) ? (object)(char)whole : Convert.ChangeType(whole, numeric, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    return false;
                }
                value = type.IsEnum ? Enum.ToObject(type, converted) : converted;
                return true;
            }
            if (type.IsArray || IsList(type))
            {
                JsonArray array = node as JsonArray;
                if (array == null)
                {
                    return false;
                }
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonNode item in array)
                {
                    object itemValue;
                    if (item == null || !TryRead(item, element, null, depth, out itemValue))
                    {
                        itemValue = element == typeof(string) ? string.Empty : (IsPlain(element) ? Activator.CreateInstance(element) : CreateInstance(element));
                    }
                    list.Add(itemValue);
                }
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(element, list.Count);
                    list.CopyTo(result, 0);
                    value = result;
                }
                else
                {
                    value = list;
                }
                return true;
            }
            JsonObject obj = node as JsonObject;
            if (obj == null)
            {
                return false;
            }
            object target = current ?? CreateInstance(type);
            value = ReadObject(obj, target, type, depth + 1);
            return true;
        }

        // The number's text: a JSON number, or a string or bool holding one.
        private static bool TryNumber(JsonNode node, out string text)
        {
            text = null;
            JsonValue v = node as JsonValue;
            if (v == null)
            {
                return false;
            }
            JsonValueKind kind = v.GetValueKind();
            if (kind == JsonValueKind.Number)
            {
                text = v.ToJsonString();
            }
            else if (kind == JsonValueKind.String)
            {
                text = v.GetValue<string>().Trim();
            }
            else if (kind == JsonValueKind.True || kind == JsonValueKind.False)
            {
                text = kind == JsonValueKind.True ? "1" : "0";
            }
            return text != null;
        }
    }
}
