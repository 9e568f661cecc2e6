/*
 * A row of the AudioAction table that keeps only its id, read through MapIndex.
 */
namespace ClientCore
{
    public class TableAudioAction : TableInterface
    {
        public int m_ID;
        public TableAudioAction()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
        }
    }
}
