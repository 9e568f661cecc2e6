using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// How much of one piece the level drops. bombCount is a digital bomb's "min,max" countdown range.
    /// </summary>
    [Serializable]
    public class EditorModelPieceSetting
    {
        public int piece;
        public int count;
        public string bombCount = string.Empty;
    }
}
