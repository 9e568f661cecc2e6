using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// A boss level's boss (its id as text), its hit points and the goals that hurt it.
    /// </summary>
    [Serializable]
    public class EditorModelBossTarget
    {
        public string boss = string.Empty;
        public int hp;
        public EditorModelPieceItem[] target = new EditorModelPieceItem[0];
    }
}
