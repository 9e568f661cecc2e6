using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// One layer of the board: a row per y.
    /// </summary>
    [Serializable]
    public class EditorModelPieceLayer
    {
        public EditorModelPieceRow[] row = new EditorModelPieceRow[0];
    }
}
