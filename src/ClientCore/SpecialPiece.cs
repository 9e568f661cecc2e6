using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Makes special pieces in place of the piece that was in a cell, and keeps the specials whose
    /// effect is waiting to go off.
    /// </summary>
    public static class SpecialPiece
    {
        private static readonly List<BasePiece> s_delayedPieces = new List<BasePiece>();

        public static List<BasePiece> delayedPieces
        {
            get { return s_delayedPieces; }
        }

        public static void clearDelayedPieces()
        {
            s_delayedPieces.Clear();
        }

        /// <summary>
        /// Puts a new special in the cell's middle layer. With no type, colour is the special's
        /// own config name ("rainbow", "Little", "Small", "Middle", a bonus special); with a type,
        /// it is the match shape that made it and colour the matched colour.
        /// </summary>
        public static BasePiece createSpecialPiece(Vector2 position, string type, string colour)
        {
            int x = (int)position.x;
            int y = (int)position.y;
            string configName = string.IsNullOrEmpty(type) ? colour : getSpecialNameByShape(type, colour);
            BasePiece piece = PieceCreater.createPieceByConfigName(configName, x, y);
            GridManager.Instance().m_grids[x, y].middlePiece = piece;
            return piece;
        }

        /// <summary>
        /// The special a match shape makes: a line of four the little bomb, crossing lines the
        /// small bomb, a line of five the rainbow. A plain three makes none.
        /// </summary>
        private static string getSpecialNameByShape(string shape, string colour)
        {
            switch (shape)
            {
                case ConnectedGraphs.SHAPE_4:
                    return "Little";
                case ConnectedGraphs.SHAPE_CROSS:
                    return "Small";
                case ConnectedGraphs.SHAPE_5:
                    return "rainbow";
            }
            return string.Empty;
        }

        /// <summary>
        /// Score for making a special from a match of the given shape and size: the special's own
        /// score, and a normal piece's score for each piece beyond the shape's least size.
        /// </summary>
        public static int getSpecialComposeScore(string shape, int count)
        {
            int score;
            int least;
            switch (shape)
            {
                case ConnectedGraphs.SHAPE_4:
                    score = Constants.score_special_striped;
                    least = 4;
                    break;
                case ConnectedGraphs.SHAPE_CROSS:
                    score = Constants.score_special_striped;
                    least = 5;
                    break;
                case ConnectedGraphs.SHAPE_5:
                    score = Constants.score_special_bomb;
                    least = 5;
                    break;
                default:
                    return 0;
            }
            return score + Mathf.Max(0, count - least) * Constants.score_normal_piece;
        }
    }
}
