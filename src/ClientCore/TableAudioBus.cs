namespace ClientCore
{
    public class TableAudioBus : TableInterface
    {
        public int m_ID;
        public float[] m_busTable;
        public TableAudioBus()
        {
        }

        /// <summary>
        /// m_busTable holds one volume per audio bus, for example 1|0.5|0.8.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_busTable);
        }
    }
}
