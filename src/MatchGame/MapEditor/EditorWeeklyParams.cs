using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// Extra settings of a weekly match level. Nothing reads one yet.
    /// </summary>
    [Serializable]
    public class EditorWeeklyParams
    {
    }
}
