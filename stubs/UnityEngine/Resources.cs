// Stand-in for the Unity engine: Resources, loading assets from the Resources folder beside the game assembly.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static Dictionary<string, string> s_Index;

        // The folder read from; Unity's Assets/Resources.
        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            string prefab = FindFile(path, ".prefab");
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = null;
                // When a GameObject is asked for and no prefab file exists, this stub returns an
                // empty cached object named after the file, where Unity's Resources.Load returns
                // null.
                if (prefab != null)
                {
                    go = (GameObject)Cached("file:" + prefab, delegate { return PrefabLoader.Load(prefab, LastPart(path)); });
                }
                else if (type == typeof(GameObject))
                {
                    // Missing art: an empty asset named after the file.
                    go = (GameObject)Cached("missing:" + path.ToLowerInvariant() + "|GameObject", delegate { return GameObject.CreateAsset(LastPart(path)); });
                }
                if (go != null)
                {
                    return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            if (type.IsAssignableFrom(typeof(RuntimeAnimatorController)))
            {
                string controller = FindFile(path, ".controller");
                if (controller != null)
                {
                    return Cached("file:" + controller, delegate { return RuntimeAnimatorController.Read(controller, LastPart(path)); });
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in s_TextExtensions)
                {
                    string textFile = FindFile(path, ext);
                    if (textFile != null)
                    {
                        return Cached("file:" + textFile, delegate { return new TextAsset(File.ReadAllBytes(textFile), LastPart(path)); });
                    }
                }
            }
            // For any other concrete type with no file, this stub falls through to a cached blank
            // object of that type, built even through a non-public constructor, where Unity
            // returns null for a path with no asset.
            if (type == typeof(Object) || type == typeof(TextAsset) || type == typeof(RuntimeAnimatorController) || type.IsAbstract)
            {
                return null;
            }
            // Missing art (a sprite, clip, material, font...): a blank object of the asked type.
            return Cached("missing:" + path.ToLowerInvariant() + "|" + type.FullName, delegate
            {
                Object placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = LastPart(path);
                return placeholder;
            });
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Loaded assets stay cached: a later load gives the same object, as the files do not change.
            AsyncOperation op = new AsyncOperation();
            // The operation is already done when returned, where Unity's completes over later
            // frames.
            op.progress = 1f;
            op.isDone = true;
            return op;
        }

        private static Object Cached(string key, Func<Object> load)
        {
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found != null)
            {
                return found;
            }
            found = load();
            s_Loaded[key] = found;
            return found;
        }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        // The file for a Resources path and extension; the exact spelling first, then any case, as Unity.
        private static string FindFile(string path, string extension)
        {
            string exact = Path.Combine(Root, path + extension);
            if (File.Exists(exact))
            {
                return exact;
            }
            if (s_Index == null)
            {
                s_Index = new Dictionary<string, string>();
                if (Directory.Exists(Root))
                {
                    foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
                    {
                        string relative = Path.GetRelativePath(Root, file).Replace('\\', '/').ToLowerInvariant();
                        if (!s_Index.ContainsKey(relative))
                        {
                            s_Index.Add(relative, file);
                        }
                    }
                }
            }
            string found;
            return s_Index.TryGetValue((path + extension).ToLowerInvariant(), out found) ? found : null;
        }
    }
}
