/*
 * Base class for table rows: subclasses map their fields in MapData and call MapIndex first, which
 * records the row index that GetIndex returns.
 */
namespace ClientCore
{
    public abstract class TableInterface
    {
        private int m_Index;
        public abstract void MapData(ISerializer s);

        public TableInterface()
        {
            // This virtual call runs the subclass's MapData before the subclass's own constructor
            // body.
            MapData(TableRow.g_ClearSerializer);
        }

        public int GetIndex()
        {
            return m_Index;
        }

        public int MapIndex(ISerializer s)
        {
            s.Parse(ref m_Index);
            s.SetCurrentID(m_Index);
            return m_Index;
        }
    }
}
