using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// A port cell from the level config: where it is, its kind (3 dispenses the listed pieces) and
    /// the piece ids with their counts, read in step.
    /// </summary>
    public class PortType
    {
        public Vector2 position;
        public int type;
        public List<int> pieces = new List<int>();
        public List<int> counts = new List<int>();
    }
}
