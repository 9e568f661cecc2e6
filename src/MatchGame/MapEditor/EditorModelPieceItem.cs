using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// A piece id with a count: a level goal, a boss goal or a piece a port hands out.
    /// </summary>
    [Serializable]
    public class EditorModelPieceItem
    {
        public int pet_id;
        public int piece;
        public int count;

        public EditorModelPieceItem()
        {
        }

        public EditorModelPieceItem(int _pet_id, int _piece, int _count)
        {
            pet_id = _pet_id;
            piece = _piece;
            count = _count;
        }
    }
}
