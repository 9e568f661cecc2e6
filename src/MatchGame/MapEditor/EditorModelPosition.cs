/*
 * A board cell's x and y, used by conveyor belts and hidden areas.
 */
using System;

namespace MatchGame.MapEditor
{
    [Serializable]
    public class EditorModelPosition
    {
        public int x;
        public int y;
    }
}
