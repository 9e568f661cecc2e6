using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// The cells one hidden item covers, corner to corner.
    /// </summary>
    [Serializable]
    public class EditorModelHiddenArea
    {
        public EditorModelPosition from = new EditorModelPosition();
        public EditorModelPosition to = new EditorModelPosition();
    }
}
