using System;
using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// Drops pieces into emptied cells and feeds new ones in at the board's entry cells.
    /// </summary>
    public static class PieceDropManager
    {
        private static readonly List<Grid> s_entryGrids = new List<Grid>();

        /// <summary>
        /// The cells new pieces come in at, found by initDropGroup.
        /// </summary>
        public static List<Grid> entryGrids
        {
            get { return s_entryGrids; }
        }

        /// <summary>
        /// Finds the entry cells once every port is marked: the port cells, or, on a board without
        /// ports, the top valid cell of each column.
        /// </summary>
        public static void initDropGroup()
        {
            s_entryGrids.Clear();
            GridManager manager = GridManager.Instance();
            Level level = manager.getLevelConfig();
            for (int x = 0; x < level.getColumn(); x++)
            {
                for (int y = 0; y < level.getRow(); y++)
                {
                    Grid grid = manager.m_grids[x, y];
                    if (grid != null && grid.isPort && level.isValid(x, y))
                    {
                        s_entryGrids.Add(grid);
                    }
                }
            }
            if (s_entryGrids.Count > 0)
            {
                return;
            }
            for (int x = 0; x < level.getColumn(); x++)
            {
                for (int y = level.getRow() - 1; y >= 0; y--)
                {
                    if (level.isValid(x, y))
                    {
                        s_entryGrids.Add(manager.m_grids[x, y]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the highest piece of from down into the blank cell to (through a portal when
        /// viaPortal); true when a piece set off (the drop issue writes it).
        /// </summary>
        public static bool DropPieceTo(Grid from, Grid to, bool viaPortal)
        {
            throw new NotImplementedException("PieceDropManager.DropPieceTo");
        }

        /// <summary>
        /// The config name of the next piece to come in at grid: a type 3 port hands out its listed
        /// pieces in turn while it has any, otherwise a random colour of the level.
        /// </summary>
        public static string getDropPieceType(Grid grid)
        {
            if (grid.isPort && grid.portType != null && grid.portType.type == 3 && grid.tapList.Count > 0)
            {
                int id = grid.tapList[0];
                grid.tapList.RemoveAt(0);
                grid.playTapEffect();
                return Common.getPiecePrefabNameByID(id);
            }
            return GridManager.Instance().pieceControl.getRandomType();
        }
    }
}
