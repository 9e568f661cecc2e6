namespace ClientCore
{
    public class TableSoundFile : TableInterface
    {
        public int m_ID;
        public string m_SoundName;
        public TableSoundFile()
        {
        }

        /// <summary>
        /// m_SoundName is the clip's name in the audio clip holders.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_SoundName);
        }
    }
}
