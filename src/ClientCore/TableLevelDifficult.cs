/*
 * Holds one difficulty row with a name and a number, both parsed after the row index in MapData.
 */
namespace ClientCore
{
    public class TableLevelDifficult : TableInterface
    {
        public int m_ID;
        public string m_Name;
        public int m_Num;
        public TableLevelDifficult()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_Name);
            s.Parse(ref m_Num);
        }
    }
}
