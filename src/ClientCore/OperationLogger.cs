using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Records each swap the player makes (the cell and the direction); PlayOperation writes the
    /// record to the log when the board has rested in idle.
    /// </summary>
    public class OperationLogger
    {
        private readonly List<Point[]> m_operations = new List<Point[]>();
        private int m_played;

        OperationLogger() { }

        public void LogOperation(Point selected, Point direction)
        {
            if (selected == null || direction == null)
            {
                return;
            }
            m_operations.Add(new Point[] { new Point(selected.x, selected.y), new Point(direction.x, direction.y) });
        }

        public void Clear()
        {
            m_operations.Clear();
            m_played = 0;
        }

        public void PlayOperation()
        {
            for (; m_played < m_operations.Count; m_played++)
            {
                Point[] op = m_operations[m_played];
                Debug.Log("Operation " + (m_played + 1) + ": (" + op[0].x + "," + op[0].y + ") dir (" + op[1].x + "," + op[1].y + ")");
            }
        }
    }
}
