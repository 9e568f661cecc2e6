using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// A digital bomb placed with a fixed countdown; postion is [x, y].
    /// </summary>
    [Serializable]
    public class EditorModelDigitalItem
    {
        public int[] postion = new int[2];
        public bool isCreateDigital;
        public int count;
    }
}
