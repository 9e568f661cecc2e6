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
        /// <summary>
        /// Shapes: a line of three, of four, of five or more, and lines that cross (L, T or +).
        /// </summary>
        public const string SHAPE_3 = "3";
        public const string SHAPE_4 = "4";
        public const string SHAPE_5 = "5";
        public const string SHAPE_CROSS = "cross";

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
        /// Finds the group through (x, y): every line of three or more of the cell's colour through
        /// it, and, unless single, the lines through the cells of those lines in turn. Empty when
        /// no line of three runs through the cell.
        /// </summary>
        public void Rebuild(int x, int y, bool single)
        {
            m_graph.Clear();
            m_crossPosition = new Vector2(-1, -1);
            shape = string.Empty;

            string color = matchColor(x, y);
            if (color == null)
            {
                return;
            }

            int longest = 0;
            int lines = 0;
            List<Point> open = new List<Point>();
            HashSet<int> seen = new HashSet<int>();
            HashSet<int> lineStarts = new HashSet<int>();
            List<Point> found = new List<Point>();
            open.Add(new Point(x, y));
            seen.Add(key(x, y));
            found.Add(new Point(x, y));
            while (open.Count > 0)
            {
                Point cell = open[0];
                open.RemoveAt(0);
                for (int axis = 0; axis < 2; axis++)
                {
                    List<Point> line = lineThrough(cell.x, cell.y, axis, color);
                    if (line.Count < 3)
                    {
                        continue;
                    }
                    // Each line is counted once, by its first cell and its axis.
                    if (lineStarts.Add(key(line[0].x, line[0].y) * 2 + axis))
                    {
                        lines++;
                        longest = Mathf.Max(longest, line.Count);
                        if (lines > 1 && m_crossPosition.x == -1)
                        {
                            m_crossPosition = new Vector2(cell.x, cell.y);
                        }
                    }
                    for (int i = 0; i < line.Count; i++)
                    {
                        if (seen.Add(key(line[i].x, line[i].y)))
                        {
                            found.Add(line[i]);
                            if (!single)
                            {
                                open.Add(line[i]);
                            }
                        }
                    }
                }
                if (single)
                {
                    break;
                }
            }

            if (lines == 0)
            {
                return;
            }
            // The start cell first, then the others in the order they were found.
            for (int i = 0; i < found.Count; i++)
            {
                m_graph.Add(found[i].vector2);
            }
            if (lines > 1)
            {
                shape = longest >= 5 ? SHAPE_5 : SHAPE_CROSS;
            }
            else if (longest >= 5)
            {
                shape = SHAPE_5;
            }
            else if (longest == 4)
            {
                shape = SHAPE_4;
            }
            else
            {
                shape = SHAPE_3;
            }
        }

        /// <summary>
        /// The colour a cell matches with: a normal colour on a piece that is still, not crushing,
        /// and under no cover other than one that lets its colour count (a lock). Null otherwise.
        /// </summary>
        public static string matchColor(int x, int y)
        {
            GridManager manager = GridManager.Instance();
            if (manager.level == null || !manager.level.isValid(x, y))
            {
                return null;
            }
            Grid grid = manager.m_grids[x, y];
            BasePiece piece = grid.middlePiece;
            if (piece == null || !(piece is NormalPiece) || piece.isCrushing || piece.isDroping || !Common.isStringAColor(piece.pieceColor))
            {
                return null;
            }
            if (grid.topPiece != null && !Common.isStringAObstacleNeedCompute(grid.topPiece.name))
            {
                return null;
            }
            return piece.pieceColor;
        }

        /// <summary>
        /// The run of cells of colour through (x, y) along x (axis 0) or y (axis 1), lowest first.
        /// </summary>
        private static List<Point> lineThrough(int x, int y, int axis, string color)
        {
            int dx = axis == 0 ? 1 : 0;
            int dy = axis == 0 ? 0 : 1;
            int sx = x;
            int sy = y;
            while (matchColor(sx - dx, sy - dy) == color)
            {
                sx -= dx;
                sy -= dy;
            }
            List<Point> line = new List<Point>();
            while (matchColor(sx, sy) == color)
            {
                line.Add(new Point(sx, sy));
                sx += dx;
                sy += dy;
            }
            return line;
        }

        private static int key(int x, int y)
        {
            return y * 100 + x;
        }
    }
}
