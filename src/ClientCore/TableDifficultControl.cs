namespace ClientCore
{
    public class TableDifficultControl : TableInterface
    {
        public int m_ID;
        public int m_difficult_n;
        public int m_difficult_s1;
        public int m_difficult_s2;
        public TableDifficultControl()
        {
        }

        /// <summary>
        /// One row a level: after more than m_difficult_n failures in a row the player's ability
        /// rises by m_difficult_s1; a win lowers it by m_difficult_s2.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_difficult_n);
            s.Parse(ref m_difficult_s1);
            s.Parse(ref m_difficult_s2);
        }
    }
}
