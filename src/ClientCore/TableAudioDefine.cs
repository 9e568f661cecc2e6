/*
 * A row of the AudioDefine table that keeps only its id, read through MapIndex.
 */
namespace ClientCore
{
    public class TableAudioDefine : TableInterface
    {
        public int m_ID;
        public TableAudioDefine()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
        }
    }
}
