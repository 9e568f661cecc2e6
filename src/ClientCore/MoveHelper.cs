using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Move hints: shows a swap that would match when the player has rested, and reshuffles the
    /// board when no swap can match.
    /// </summary>
    public static class MoveHelper
    {
        private static readonly List<GameObject> s_hintPieces = new List<GameObject>();
        private static readonly List<GameObject> s_hintEffects = new List<GameObject>();

        /// <summary>
        /// Seconds the pieces take to move to their places when the board is reshuffled.
        /// </summary>
        public const float REFRESH_MOVE_TIME = 0.4f;
        private const int REFRESH_TRIES = 200;

        /// <summary>
        /// Stops a shown hint: the hinted pieces go back to their size and the hint effects to the
        /// pool.
        /// </summary>
        public static void resetPiece()
        {
            for (int i = 0; i < s_hintPieces.Count; i++)
            {
                GameObject piece = s_hintPieces[i];
                if (piece != null)
                {
                    LeanTween.cancel(piece);
                    piece.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            s_hintPieces.Clear();
            for (int i = 0; i < s_hintEffects.Count; i++)
            {
                if (s_hintEffects[i] != null)
                {
                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(s_hintEffects[i], PREFAB_TYPE.EFFECT);
                }
            }
            s_hintEffects.Clear();
        }

        /// <summary>
        /// On each rest: clears the last hint and, when no swap can match while moves are left,
        /// reshuffles the board in MainState_Refresh, which goes back to idle once the pieces are
        /// in place.
        /// </summary>
        public static void onIdleStateEnter()
        {
            resetPiece();
            GridManager manager = GridManager.Instance();
            if (manager.targetManager.isFinishTarget || manager.targetManager.getStep() <= 0)
            {
                return;
            }
            if (findMove(readColors(), readMovable()) != null)
            {
                return;
            }
            if (!refreshAllPiece())
            {
                return;
            }
            MainState_Refresh refresh = MainState_Refresh.Instance();
            refresh.onUpdate = delegate(LogicMain main)
            {
                if (MainState_CheckAndCrush.isBoardSettled())
                {
                    main.GetFSM().ChangeState(MainState_Idle.Instance());
                }
            };
            manager.getMain().GetFSM().ChangeState(refresh);
        }

        /// <summary>
        /// Pulses the pieces of one swap that would match: the piece to move and the pieces it
        /// would line up with.
        /// </summary>
        public static void showMoveHint()
        {
            resetPiece();
            List<Point> cells = findMove(readColors(), readMovable());
            if (cells == null)
            {
                return;
            }
            GridManager manager = GridManager.Instance();
            for (int i = 0; i < cells.Count; i++)
            {
                BasePiece piece = manager.m_grids[cells[i].x, cells[i].y].getHighestPiece();
                if (piece != null && piece.getGameObject() != null)
                {
                    s_hintPieces.Add(piece.getGameObject());
                    Common.scaleGameObjectMoveHelper(piece.getGameObject(), new Vector3(1.2f, 1.2f, 1f), 0.5f);
                }
            }
        }

        /// <summary>
        /// Reshuffles the normal pieces among their cells so that nothing matches at once and at
        /// least one swap does; each piece slides to its new cell. Obstacles, covered pieces and
        /// specials stay where they are. False when no such order was found.
        /// </summary>
        public static bool refreshAllPiece()
        {
            resetPiece();
            GridManager manager = GridManager.Instance();
            Level level = manager.level;
            List<BasePiece> pieces = new List<BasePiece>();
            List<Point> cells = new List<Point>();
            for (int y = 0; y < level.getRow(); y++)
            {
                for (int x = 0; x < level.getColumn(); x++)
                {
                    if (isShuffleable(x, y))
                    {
                        pieces.Add(manager.m_grids[x, y].middlePiece);
                        cells.Add(new Point(x, y));
                    }
                }
            }
            if (pieces.Count == 0)
            {
                return false;
            }

            string[,] colors = readColors();
            bool[,] movable = readMovable();
            int[] order = new int[pieces.Count];
            bool found = false;
            for (int tries = 0; tries < REFRESH_TRIES && !found; tries++)
            {
                for (int i = 0; i < order.Length; i++)
                {
                    order[i] = i;
                }
                for (int i = order.Length - 1; i > 0; i--)
                {
                    int j = ToolsFunctions.GetRandom(0, i + 1);
                    int t = order[i];
                    order[i] = order[j];
                    order[j] = t;
                }
                for (int i = 0; i < cells.Count; i++)
                {
                    colors[cells[i].x, cells[i].y] = pieces[order[i]].pieceColor;
                }
                found = !hasMatch(colors) && findMove(colors, movable) != null;
            }
            if (!found)
            {
                return false;
            }

            for (int i = 0; i < cells.Count; i++)
            {
                BasePiece piece = pieces[order[i]];
                Point cell = cells[i];
                manager.m_grids[cell.x, cell.y].middlePiece = piece;
                piece.x = cell.x;
                piece.y = cell.y;
                piece.refreshComponent();
                Vector3 target = Common.getPiecePosition(cell.x, cell.y);
                target.z = piece.getGameObject().transform.position.z;
                LeanTween.move(piece.getGameObject(), target, REFRESH_MOVE_TIME).setEase(LeanTweenType.easeInOutQuad);
            }
            return true;
        }

        /// <summary>
        /// The matching colour of each cell (null where nothing matches), as ConnectedGraphs reads
        /// it.
        /// </summary>
        private static string[,] readColors()
        {
            Level level = GridManager.Instance().level;
            string[,] colors = new string[level.getColumn(), level.getRow()];
            for (int x = 0; x < level.getColumn(); x++)
            {
                for (int y = 0; y < level.getRow(); y++)
                {
                    colors[x, y] = ConnectedGraphs.matchColor(x, y);
                }
            }
            return colors;
        }

        /// <summary>
        /// Cells whose highest piece a player may swap.
        /// </summary>
        private static bool[,] readMovable()
        {
            GridManager manager = GridManager.Instance();
            Level level = manager.level;
            bool[,] movable = new bool[level.getColumn(), level.getRow()];
            for (int x = 0; x < level.getColumn(); x++)
            {
                for (int y = 0; y < level.getRow(); y++)
                {
                    if (!level.isValid(x, y))
                    {
                        continue;
                    }
                    BasePiece piece = manager.m_grids[x, y].getHighestPiece();
                    movable[x, y] = piece != null && piece.moveable && !piece.isCrushing && !Common.isObstacleNoChange(piece.name);
                }
            }
            return movable;
        }

        private static bool isShuffleable(int x, int y)
        {
            GridManager manager = GridManager.Instance();
            if (!manager.level.isValid(x, y))
            {
                return false;
            }
            Grid grid = manager.m_grids[x, y];
            BasePiece piece = grid.middlePiece;
            return grid.topPiece == null && piece != null && piece.name == "normal" && piece.moveable
                && !piece.isCrushing && !piece.isDroping && Common.isStringAColor(piece.pieceColor);
        }

        /// <summary>
        /// One swap that makes a line: the moved cell first, then the cells it lines up with. A
        /// movable special next to any movable piece counts as a move by itself. Null when there
        /// is none.
        /// </summary>
        private static List<Point> findMove(string[,] colors, bool[,] movable)
        {
            GridManager manager = GridManager.Instance();
            int column = colors.GetLength(0);
            int row = colors.GetLength(1);
            for (int y = 0; y < row; y++)
            {
                for (int x = 0; x < column; x++)
                {
                    if (!movable[x, y])
                    {
                        continue;
                    }
                    for (int d = 0; d < 2; d++)
                    {
                        int tx = x + (d == 0 ? 1 : 0);
                        int ty = y + (d == 0 ? 0 : 1);
                        if (tx >= column || ty >= row || !movable[tx, ty])
                        {
                            continue;
                        }
                        BasePiece a = manager.m_grids[x, y].getHighestPiece();
                        BasePiece b = manager.m_grids[tx, ty].getHighestPiece();
                        if (isSpecial(a) || isSpecial(b))
                        {
                            return new List<Point> { new Point(x, y), new Point(tx, ty) };
                        }
                        swap(colors, x, y, tx, ty);
                        List<Point> line = lineAt(colors, tx, ty);
                        Point moved = new Point(x, y);
                        Point landing = new Point(tx, ty);
                        if (line == null)
                        {
                            line = lineAt(colors, x, y);
                            moved = new Point(tx, ty);
                            landing = new Point(x, y);
                        }
                        swap(colors, x, y, tx, ty);
                        if (line != null)
                        {
                            // The moved piece, then the pieces it would line up with (the cell it
                            // lands in holds the other swapped piece now).
                            List<Point> result = new List<Point> { moved };
                            for (int i = 0; i < line.Count; i++)
                            {
                                if (!line[i].Equals(landing))
                                {
                                    result.Add(line[i]);
                                }
                            }
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        private static bool isSpecial(BasePiece piece)
        {
            return piece != null && (piece.pieceColor == "bomb" || Common.isStringASpecial(piece.name) || Common.isStringASpecial(piece.pieceColor));
        }

        private static void swap(string[,] colors, int x1, int y1, int x2, int y2)
        {
            string t = colors[x1, y1];
            colors[x1, y1] = colors[x2, y2];
            colors[x2, y2] = t;
        }

        /// <summary>
        /// True when any line of three stands in colors.
        /// </summary>
        private static bool hasMatch(string[,] colors)
        {
            for (int x = 0; x < colors.GetLength(0); x++)
            {
                for (int y = 0; y < colors.GetLength(1); y++)
                {
                    if (lineAt(colors, x, y) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The longer line of three or more through (x, y) in colors, or null.
        /// </summary>
        private static List<Point> lineAt(string[,] colors, int x, int y)
        {
            string color = colors[x, y];
            if (color == null)
            {
                return null;
            }
            List<Point> best = null;
            for (int axis = 0; axis < 2; axis++)
            {
                int dx = axis == 0 ? 1 : 0;
                int dy = axis == 0 ? 0 : 1;
                List<Point> line = new List<Point> { new Point(x, y) };
                for (int s = -1; s <= 1; s += 2)
                {
                    int cx = x + s * dx;
                    int cy = y + s * dy;
                    while (cx >= 0 && cy >= 0 && cx < colors.GetLength(0) && cy < colors.GetLength(1) && colors[cx, cy] == color)
                    {
                        line.Add(new Point(cx, cy));
                        cx += s * dx;
                        cy += s * dy;
                    }
                }
                if (line.Count >= 3 && (best == null || line.Count > best.Count))
                {
                    best = line;
                }
            }
            return best;
        }
    }
}
