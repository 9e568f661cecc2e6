using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// A group of hidden items under the board: count items of one type, each covering the cells from
    /// one corner to the other.
    /// </summary>
    [Serializable]
    public class EditorModelHiddenItem
    {
        public int count;
        public int type;
        public EditorModelHiddenArea[] list = new EditorModelHiddenArea[0];
    }
}
