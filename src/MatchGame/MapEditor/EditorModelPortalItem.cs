using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// A portal: pieces that leave the entry cell come out of the exit cell.
    /// </summary>
    [Serializable]
    public class EditorModelPortalItem
    {
        public int in_x;
        public int in_y;
        public int out_x;
        public int out_y;
        public bool isHidden;
    }
}
