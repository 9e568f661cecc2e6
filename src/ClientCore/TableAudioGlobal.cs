/*
 * An AudioGlobal row: its id, then one whole-number cell into m_Millisecond, which an empty cell
 * sets to 0.
 */
namespace ClientCore
{
    public class TableAudioGlobal : TableInterface
    {
        public int m_ID;
        public int m_Millisecond;
        public TableAudioGlobal()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_Millisecond);
        }
    }
}
