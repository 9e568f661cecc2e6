/*
 * Integer grid coordinates used both as cells and as offsets. The + and - operators return new
 * Points and leave both operands unchanged, while Equals and GetHashCode go by x and y, so
 * separate instances of one cell match as keys as long as neither field changes.
 */
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// A board cell or a one-step direction, in grid units. Mutable, compared by value.
    /// </summary>
    public class Point
    {
        public int x;
        public int y;

        public Point(int _x, int _y)
        {
            x = _x;
            y = _y;
        }

        public Vector2 vector2
        {
            get { return new Vector2(x, y); }
        }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.x + b.x, a.y + b.y);
        }

        public static Point operator -(Point a, Point b)
        {
            return new Point(a.x - b.x, a.y - b.y);
        }

        public override bool Equals(object obj)
        {
            Point other = obj as Point;
            return other != null && other.x == x && other.y == y;
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so (1,2) hashes to 397 ^ 2 = 399 and (2,1) to 794 ^
            // 1 = 795, which keeps swapped coordinates apart.
            return x * 397 ^ y;
        }

        public override string ToString()
        {
            return "(" + x + "," + y + ")";
        }
    }
}
