using System.Collections.Generic;
using UnityEngine;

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
        /// Moves the piece of from down into the blank cell to (through a portal when viaPortal);
        /// true when a piece set off. The piece belongs to to at once, so the piece above may
        /// follow it down in the same frame. Only a moveable middle piece with nothing on top
        /// falls, and a piece slides sideways only into a cell that nothing can fill from above.
        /// </summary>
        public static bool DropPieceTo(Grid from, Grid to, bool viaPortal)
        {
            BasePiece piece = from.middlePiece;
            if (piece == null || from.topPiece != null || !piece.moveable || piece.isCrushing || piece.isMoving)
            {
                return false;
            }
            if (to.getHighestPiece() != null || to.isDroping)
            {
                return false;
            }
            if (!viaPortal && to.x != from.x && canBeFedFromAbove(to))
            {
                return false;
            }
            if (!piece.isDroping)
            {
                if (LeanTween.isTweening(piece.getGameObject()))
                {
                    return false;
                }
                piece.StartDrop();
                piece.dropSpeed = Constants.pieceDropSpeed;
            }

            from.middlePiece = null;
            to.middlePiece = piece;
            piece.dropFromGrid = from;
            piece.x = to.x;
            piece.y = to.y;
            piece.refreshComponent();

            Vector3 target = Common.getPiecePosition(to.x, to.y);
            piece.targetPosX = target.x;
            piece.targetPosY = target.y;
            if (viaPortal)
            {
                // The piece falls out of sight below the entry and comes out above the exit.
                Vector3 entry = Common.getPiecePosition(from.x, from.y);
                piece.disappearPosX = entry.x;
                piece.disappearPosY = entry.y - Constants.gap;
                piece.shownPos = target + new Vector3(0, Constants.gap, piece.getGameObject().transform.position.z);
                piece.dropDirection = new Vector2(0, -1);
            }
            else
            {
                Vector3 position = piece.getGameObject().transform.position;
                Vector2 direction = new Vector2(target.x - position.x, target.y - position.y);
                piece.dropDirection = direction.sqrMagnitude > 0 ? direction.normalized : new Vector2(0, -1);
            }
            return true;
        }

        /// <summary>
        /// True when a piece can still come straight down into grid: the cell above is on the
        /// board and holds nothing fixed.
        /// </summary>
        private static bool canBeFedFromAbove(Grid grid)
        {
            GridManager manager = GridManager.Instance();
            if (grid.isPort || grid.isPortalOut)
            {
                return true;
            }
            if (!manager.level.isValid(grid.x, grid.y + 1))
            {
                return false;
            }
            Grid above = manager.m_grids[grid.x, grid.y + 1];
            BasePiece piece = above.getHighestPiece();
            if (piece == null)
            {
                return canBeFedFromAbove(above);
            }
            return piece.moveable && above.topPiece == null;
        }

        /// <summary>
        /// One frame of the fall, run by LogicMain each tick while dropping is not locked: falling
        /// pieces move and land or fall on, still pieces above a blank cell set off, and each
        /// blank entry cell gets a new piece from the level's generator, which falls in from one
        /// cell above.
        /// </summary>
        public static void Update(float deltaTime)
        {
            GridManager manager = GridManager.Instance();
            Level level = manager.level;
            if (manager.m_grids == null || level == null || manager.dropLock)
            {
                return;
            }
            int column = level.getColumn();
            int row = level.getRow();

            List<BasePiece> falling = new List<BasePiece>();
            for (int y = 0; y < row; y++)
            {
                for (int x = 0; x < column; x++)
                {
                    Grid grid = manager.m_grids[x, y];
                    if (grid != null && grid.middlePiece != null && grid.middlePiece.isDroping)
                    {
                        falling.Add(grid.middlePiece);
                    }
                }
            }
            for (int i = 0; i < falling.Count; i++)
            {
                BasePiece piece = falling[i];
                if (piece.getGameObject() == null || !piece.isDroping)
                {
                    continue;
                }
                piece.UpdatePosition(deltaTime);
                piece.CheckGridChanged();
            }

            for (int y = 0; y < row; y++)
            {
                for (int x = 0; x < column; x++)
                {
                    if (!level.isValid(x, y))
                    {
                        continue;
                    }
                    Grid grid = manager.m_grids[x, y];
                    BasePiece piece = grid.middlePiece;
                    if (piece != null && !piece.isDroping && grid.topPiece == null && piece.moveable && !piece.isCrushing)
                    {
                        grid.checkDrop();
                    }
                }
            }

            for (int i = 0; i < s_entryGrids.Count; i++)
            {
                Grid grid = s_entryGrids[i];
                if (grid.getHighestPiece() != null || grid.isDroping || grid.isPortalOut && isPortalFeeding(grid))
                {
                    continue;
                }
                BasePiece piece = level.pieceGenerator.GenerateElementPrototype(grid);
                if (piece == null)
                {
                    continue;
                }
                grid.middlePiece = piece;
                Vector3 target = Common.getPiecePosition(grid.x, grid.y);
                piece.getGameObject().transform.position = Common.getPiecePosition(grid.x, grid.y + 1) + new Vector3(0, 0, piece.getGameObject().transform.position.z);
                piece.targetPosX = target.x;
                piece.targetPosY = target.y;
                piece.dropDirection = new Vector2(0, -1);
                piece.dropFromGrid = null;
                piece.dropSpeed = Constants.pieceDropSpeed;
                piece.StartDrop();
            }
        }

        /// <summary>
        /// True while the portal that leads into grid has a piece that can still come through.
        /// </summary>
        private static bool isPortalFeeding(Grid grid)
        {
            GridManager manager = GridManager.Instance();
            if (grid.portalType == null)
            {
                return false;
            }
            Grid entry = manager.m_grids[(int)grid.portalType.portal_in.x, (int)grid.portalType.portal_in.y];
            BasePiece piece = entry.getHighestPiece();
            return piece != null && piece.moveable && entry.topPiece == null;
        }

        /// <summary>
        /// The config name of the next piece to come in at grid: a type 3 port hands out its listed
        /// pieces in turn while it has any, then a collectible when the collect manager releases
        /// one, otherwise a random colour of the level.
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
            if (GridManager.Instance().collectManager.getCollectType() == 1)
            {
                return "collect";
            }
            return GridManager.Instance().pieceControl.getRandomType();
        }
    }
}
