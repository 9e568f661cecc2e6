using System.Collections.Generic;
using MatchGame.MapEditor;

namespace ClientCore
{
    /// <summary>
    /// Keeps a port from pouring out a ready-made shape: after MaxSameInRow pieces of one colour in a
    /// row from the same port, the next is another of the level's colours. Other pieces (obstacles,
    /// tap pieces) pass through as the drop manager picks them. Met while a board is in play.
    /// </summary>
    public class GenerateConditionShape : IGenerateCondition
    {
        public const int MaxSameInRow = 2;

        public GenerateConditionShape()
        {
        }

        public int priority
        {
            get;
            set;
        }

        public bool Setup()
        {
            return true;
        }

        public bool IsConditionMet()
        {
            return GridManager.instance != null && GridManager.instance.level != null;
        }

        public BasePiece GenerateElementPrototype(Grid grid)
        {
            string type = PieceDropManager.getDropPieceType(grid);
            if (Common.isStringAColor(type))
            {
                if (type == grid.lastPiece && grid.lastPieceSameCount >= MaxSameInRow)
                {
                    List<string> others = getLevelColors(GridManager.instance.level);
                    others.Remove(type);
                    if (others.Count > 0)
                    {
                        type = others[ToolsFunctions.GetRandom(0, others.Count)];
                    }
                }
                if (type == grid.lastPiece)
                {
                    grid.lastPieceSameCount++;
                }
                else
                {
                    grid.lastPiece = type;
                    grid.lastPieceSameCount = 1;
                }
            }
            return PieceCreater.createPieceByConfigName(type, grid.x, grid.y);
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// The basic colours (ids 1 to 6) the level drops, by their piece_setting; every normal colour
        /// when the level sets none.
        /// </summary>
        private static List<string> getLevelColors(Level level)
        {
            List<string> colors = new List<string>();
            EditorModelPieceSetting[] settings = level.getRawConfig().piece_setting;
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
            if (colors.Count == 0)
            {
                foreach (string color in Constants.normal_colors)
                {
                    colors.Add(color);
                }
            }
            return colors;
        }
    }
}
