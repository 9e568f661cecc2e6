using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// One conveyor belt: its cells in the order the pieces move along them.
    /// </summary>
    [Serializable]
    public class EditorModelConveyorItem
    {
        public EditorModelPosition[] list = new EditorModelPosition[0];
    }
}
