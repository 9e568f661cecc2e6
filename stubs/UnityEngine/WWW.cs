// Stand-in for the Unity engine: WWW, reading a local file path (the only use here is StreamingAssets).
using System.IO;

namespace UnityEngine
{
    public class WWW : YieldInstruction
    {
        public WWW(string url)
        {
            if (!File.Exists(url))
            {
                error = "Couldn't open file " + url;
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string error { get; private set; }
    }
}
