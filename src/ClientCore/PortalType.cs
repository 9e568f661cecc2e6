using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// A portal pair: pieces dropping into portal_in come out at portal_out. A hidden portal has no
    /// visible effect.
    /// </summary>
    public class PortalType
    {
        public Vector2 portal_in;
        public Vector2 portal_out;
        public bool isHidden;
    }
}
