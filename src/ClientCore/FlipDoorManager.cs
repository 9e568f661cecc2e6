using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// The flip doors of the level: turns them all over once a move.
    /// </summary>
    public class FlipDoorManager
    {
        public List<FlipDoor> getDoors()
        {
            List<FlipDoor> doors = new List<FlipDoor>();
            GridManager manager = GridManager.Instance();
            if (manager.m_grids == null)
            {
                return doors;
            }
            for (int i = 0; i < manager.m_grids.GetLength(0); i++)
            {
                for (int j = 0; j < manager.m_grids.GetLength(1); j++)
                {
                    Grid grid = manager.m_grids[i, j];
                    FlipDoor door = grid != null ? grid.underPiece as FlipDoor : null;
                    if (door != null && door.name == "flipdoor")
                    {
                        doors.Add(door);
                    }
                }
            }
            return doors;
        }

        /// <summary>
        /// Flips every door; GridManager.IsDoor is true until all have finished. Returns whether
        /// the board has any door.
        /// </summary>
        public bool flipDoors()
        {
            List<FlipDoor> doors = getDoors();
            for (int i = 0; i < doors.Count; i++)
            {
                doors[i].Flip();
            }
            return doors.Count > 0;
        }
    }
}
