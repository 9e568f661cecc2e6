/*
 * A row of the AudioEvent table that keeps only its id, read through MapIndex.
 */
namespace ClientCore
{
    public class TableAudioEvent : TableInterface
    {
        public int m_ID;
        public TableAudioEvent()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
        }
    }
}
