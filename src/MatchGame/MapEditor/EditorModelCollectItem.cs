using System;
using ClientCore;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// When one collect piece may be released. -1 in needStep, needScore or isRandom, and 0 in
    /// needPrevious, mean no requirement.
    /// </summary>
    [Serializable]
    public class EditorModelCollectItem
    {
        public int needStep = -1;
        public int needScore = -1;
        public int needPrevious;
        public int isRandom = -1;
        public CombineMode combineMode;
    }
}
