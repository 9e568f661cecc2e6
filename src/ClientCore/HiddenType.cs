using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// One group of hidden objects: list holds each object's from and to corners in turn, count
    /// how many the goal asks for, type the kind of object.
    /// </summary>
    public class HiddenType
    {
        public int count;
        public int type;
        public List<Point> list = new List<Point>();
    }
}
