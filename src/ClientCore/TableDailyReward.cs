namespace ClientCore
{
    public class TableDailyReward : TableInterface
    {
        public int m_ID;
        public int m_GoldAward;
        public int m_ChuiZiAward;
        public int m_ZhaDanAward;
        public int m_CaiHongAward;
        public int m_ZhaYaoAward;
        public int m_InfiniteStrength;
        public TableDailyReward()
        {
        }

        /// <summary>
        /// Gold, then the hammer, bomb, rainbow and salute counts, then the minutes of infinite
        /// stamina.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_GoldAward);
            s.Parse(ref m_ChuiZiAward);
            s.Parse(ref m_ZhaDanAward);
            s.Parse(ref m_CaiHongAward);
            s.Parse(ref m_ZhaYaoAward);
            s.Parse(ref m_InfiniteStrength);
        }
    }
}
