using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// The group of same-coloured pieces connected through lines of three or more that runs
    /// through one cell, its shape ("3" for a plain three, which makes no special) and, for a
    /// crossing group, the cell where its lines cross. One is kept per valid cell and rebuilt on
    /// each match search.
    /// </summary>
    public class ConnectedGraphs
    {
        private List<Vector2> m_graph = new List<Vector2>();
        private Vector2 m_crossPosition = new Vector2(-1, -1);

        public string shape = string.Empty;

        public List<Vector2> getGraph()
        {
            return m_graph;
        }

        /// <summary>
        /// (-1, -1) when the group has no crossing.
        /// </summary>
        public Vector2 getCrossPosition()
        {
            return m_crossPosition;
        }

        /// <summary>
        /// Finds the group through (x, y); single limits the search to that cell's own lines (the
        /// matching issue writes the search).
        /// </summary>
        public void Rebuild(int x, int y, bool single)
        {
            m_graph.Clear();
            m_crossPosition = new Vector2(-1, -1);
            shape = string.Empty;
            throw new NotImplementedException("ConnectedGraphs.Rebuild");
        }
    }
}
