using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// A cell where new pieces enter the board. postion is [row, column]; a type 3 port is a tap that
    /// hands out the listed pieces.
    /// </summary>
    [Serializable]
    public class EditorModelPortItem
    {
        public int[] postion = new int[2];
        public int type;
        public EditorModelPieceItem[] pieces = new EditorModelPieceItem[0];
    }
}
