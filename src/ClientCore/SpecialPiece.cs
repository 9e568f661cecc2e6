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
        /// The special a match shape makes (the matching issue writes shapes and their specials).
        /// </summary>
        private static string getSpecialNameByShape(string shape, string colour)
        {
            throw new NotImplementedException("SpecialPiece: special for match shape " + shape);
        }

        /// <summary>
        /// Score for making a special from a match of the given shape and size.
        /// </summary>
        public static int getSpecialComposeScore(string shape, int count)
        {
            throw new NotImplementedException("SpecialPiece.getSpecialComposeScore");
        }
    }
}
