using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// A special piece a match will make: the cell it appears in, the match shape that makes it
    /// and the colour of the matched pieces.
    /// </summary>
    public class MatchSpecialType
    {
        public Vector2 position;
        public string type;
        public string color;
    }
}
