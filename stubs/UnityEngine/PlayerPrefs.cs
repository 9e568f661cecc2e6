// Stand-in for the Unity engine: PlayerPrefs, kept in playerprefs.json in Application.persistentDataPath.
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    // Ints are stored as JSON numbers and strings as JSON strings; a getter finding a value of the
    // other kind answers its default, as Unity does. The file is read on first use and again when
    // persistentDataPath changes, and written after every change.
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";
        private static readonly object s_Lock = new object();
        private static JsonObject s_Data;
        private static string s_LoadedFrom;

        public static bool HasKey(string key)
        {
            // The lock lets any thread use these methods here, while Unity's PlayerPrefs throws
            // when called off the main thread.
            lock (s_Lock)
            {
                return Data().ContainsKey(key);
            }
        }

        public static int GetInt(string key)
        {
            lock (s_Lock)
            {
                JsonNode node;
                int value;
                if (Data().TryGetPropertyValue(key, out node) && node is JsonValue && node.GetValueKind() == JsonValueKind.Number && ((JsonValue)node).TryGetValue(out value))
                {
                    return value;
                }
                return 0;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Data()[key] = JsonValue.Create(value);
                Write();
            }
        }

        public static string GetString(string key)
        {
            lock (s_Lock)
            {
                JsonNode node;
                if (Data().TryGetPropertyValue(key, out node) && node is JsonValue && node.GetValueKind() == JsonValueKind.String)
                {
                    return node.GetValue<string>();
                }
                return string.Empty;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Data()[key] = JsonValue.Create(value ?? string.Empty);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Data().Clear();
                Write();
            }
        }

        private static string FilePath(string folder)
        {
            return Path.Combine(folder, FileName);
        }

        private static JsonObject Data()
        {
            string folder = Application.persistentDataPath;
            if (s_Data == null || s_LoadedFrom != folder)
            {
                s_LoadedFrom = folder;
                s_Data = Read(FilePath(folder));
            }
            return s_Data;
        }

        private static JsonObject Read(string path)
        {
            if (!File.Exists(path))
            {
                return new JsonObject();
            }
            try
            {
                JsonObject data = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
                if (data != null)
                {
                    return data;
                }
            }
            catch (JsonException)
            {
            }
            Debug.LogWarning("PlayerPrefs: " + path + " is not a JSON object, starting empty");
            return new JsonObject();
        }

        // Written to a temporary file first, so an interrupted write leaves the old file whole.
        private static void Write()
        {
            Directory.CreateDirectory(s_LoadedFrom);
            string path = FilePath(s_LoadedFrom);
            string temp = path + ".tmp";
            JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            File.WriteAllText(temp, s_Data.ToJsonString(options));
            File.Move(temp, path, true);
        }
    }
}
