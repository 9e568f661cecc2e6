using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// A cell where collect pieces leave the board; postion is [row, column].
    /// </summary>
    [Serializable]
    public class EditorModelPocketItem
    {
        public int[] postion = new int[2];
    }
}
