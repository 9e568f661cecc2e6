using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// Levels read outside a match (the start window's goals), each read once and kept.
    /// </summary>
    public class LevelManager : TSingleton<LevelManager>
    {
        private Dictionary<int, Level> m_Levels = new Dictionary<int, Level>();

        private LevelManager()
        {
        }

        public void Init()
        {
            m_Levels.Clear();
        }

        public Level GetTarget(int level)
        {
            Level found;
            if (!m_Levels.TryGetValue(level, out found))
            {
                found = new Level(level);
                m_Levels[level] = found;
            }
            return found;
        }
    }
}
