using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// Records each swap the player makes (the cell and the direction) and can play a recorded list
    /// back, one swap each time the board has rested in idle (MainState_Idle calls PlayOperation).
    /// </summary>
    public class OperationLogger
    {
        private readonly List<Point[]> m_operations = new List<Point[]>();
        private readonly Queue<Point[]> m_replay = new Queue<Point[]>();

        OperationLogger() { }

        /// <summary>
        /// The swaps logged so far, each as { cell, direction }.
        /// </summary>
        public List<Point[]> operations
        {
            get { return m_operations; }
        }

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
            m_replay.Clear();
        }

        /// <summary>
        /// Queues swaps, each { cell, direction }, to be played back by PlayOperation.
        /// </summary>
        public void Replay(IEnumerable<Point[]> operations)
        {
            m_replay.Clear();
            foreach (Point[] op in operations)
            {
                m_replay.Enqueue(op);
            }
        }

        /// <summary>
        /// Plays the next queued swap, if any, as if the player had dragged it.
        /// </summary>
        public void PlayOperation()
        {
            if (m_replay.Count == 0)
            {
                return;
            }
            GridManager manager = GridManager.Instance();
            if (manager.touchLock || manager.main == null)
            {
                return;
            }
            Point[] op = m_replay.Dequeue();
            manager.exchangePiece(op[0].x, op[0].y, op[1]);
        }
    }
}
