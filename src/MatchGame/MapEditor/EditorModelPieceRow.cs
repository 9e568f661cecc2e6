using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// The piece ids of one board row, a column per x; 0 is an empty cell.
    /// </summary>
    [Serializable]
    public class EditorModelPieceRow
    {
        public int[] col = new int[0];
    }
}
