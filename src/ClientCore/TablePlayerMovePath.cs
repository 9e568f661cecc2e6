/*
 * Holds one move-path row with a path name, a float move time and a note, each parsed after the
 * row index.
 */
namespace ClientCore
{
    public class TablePlayerMovePath : TableInterface
    {
        public int m_ID;
        public string m_PathName;
        public float m_MoveTime;
        public string m_Note;
        public TablePlayerMovePath()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_PathName);
            s.Parse(ref m_MoveTime);
            s.Parse(ref m_Note);
        }
    }
}
