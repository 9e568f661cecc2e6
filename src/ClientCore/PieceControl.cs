using System.Collections.Generic;
using MatchGame.MapEditor;

namespace ClientCore
{
    /// <summary>
    /// Piece rules shared by the board: the colours the level drops, and what happens when a crush
    /// finishes the level.
    /// </summary>
    public class PieceControl
    {
        private List<string> m_colors;

        /// <summary>
        /// A random colour among the basic colours (piece ids 1 to 6) the level's piece_setting
        /// drops, or among all normal colours when it sets none.
        /// </summary>
        public string getRandomType()
        {
            if (m_colors == null)
            {
                m_colors = getLevelColors(GridManager.Instance().getLevelConfig());
            }
            return m_colors[ToolsFunctions.GetRandom(0, m_colors.Count)];
        }

        /// <summary>
        /// A crush that finished the goals ends the player's control of the board.
        /// </summary>
        public void onEndCrush()
        {
            GridManager.Instance().touchLock = true;
            GridManager.Instance().pieceTouched = null;
        }

        private static List<string> getLevelColors(Level level)
        {
            List<string> colors = new List<string>();
            EditorModelPieceSetting[] settings = level != null && level.getRawConfig() != null ? level.getRawConfig().piece_setting : null;
            if (settings != null)
            {
                for (int i = 0; i < settings.Length; i++)
                {
                    if (settings[i].piece >= 1 && settings[i].piece <= 6 && settings[i].count > 0)
                    {
                        string color = Common.getPiecePrefabNameByID(settings[i].piece);
                        if (Common.isStringAColor(color) && !colors.Contains(color))
                        {
                            colors.Add(color);
                        }
                    }
                }
            }
            if (colors.Count == 0)
            {
                colors.AddRange(Constants.normal_colors);
            }
            return colors;
        }
    }
}
