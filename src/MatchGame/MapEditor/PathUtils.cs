using System;
using System.IO;

namespace MatchGame.MapEditor
{
    public static class PathUtils
    {
        /// <summary>
        /// Resources folder, relative paths for Resources.Load.
        /// </summary>
        public const string LevelsResourcePath = "Levels/";

        /// <summary>
        /// The folder that holds the level files (Resources/Levels beside the game).
        /// </summary>
        public static string LevelsWWWPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources", "Levels"); }
        }

        /// <summary>
        /// Where downloaded weekly levels are kept between runs.
        /// </summary>
        public static string WeeklyCachePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "Levels"); }
        }
    }
}
