/*
 * An AudioFile row: its id through MapIndex, then one string cell holding the audio's name.
 */
namespace ClientCore
{
    public class TableAudioFile : TableInterface
    {
        public int m_ID;
        public string m_audioName;
        public TableAudioFile()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_audioName);
        }
    }
}
