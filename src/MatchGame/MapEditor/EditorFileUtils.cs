using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace MatchGame.MapEditor
{
    public static class EditorFileUtils
    {
        /// <summary>
        /// The names, without extension, of the files in path that end with ext. Numbered names come
        /// first in number order ("2" before "10"), then the others by name. A missing folder gives an
        /// empty list.
        /// </summary>
        public static ArrayList getDirecotryInfo(string path, string ext)
        {
            ArrayList result = new ArrayList();
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return result;
            }
            List<string> names = new List<string>();
            foreach (string file in Directory.GetFiles(path))
            {
                if (string.IsNullOrEmpty(ext) || file.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                {
                    names.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            names.Sort(CompareNames);
            foreach (string name in names)
            {
                result.Add(name);
            }
            return result;
        }

        private static int CompareNames(string a, string b)
        {
            int na, nb;
            bool isNumA = int.TryParse(a, out na);
            bool isNumB = int.TryParse(b, out nb);
            if (isNumA && isNumB)
            {
                return na.CompareTo(nb);
            }
            if (isNumA != isNumB)
            {
                return isNumA ? -1 : 1;
            }
            return string.CompareOrdinal(a, b);
        }
    }
}
