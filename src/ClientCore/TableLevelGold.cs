/*
 * Holds one level-gold row: a base award, five reward amounts, a line power award and m_LevelHard,
 * all ints parsed after the row index.
 */
namespace ClientCore
{
    public class TableLevelGold : TableInterface
    {
        public int m_ID;
        public int m_LevelBaseAward;
        public int m_RewardLittle;
        public int m_RewardSmall;
        public int m_RewardMiddle;
        public int m_RewardLarge;
        public int m_RewardRainbow;
        public int m_LinePowerAwards;
        public int m_LevelHard;
        public TableLevelGold()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            // All eight values are read in declaration order, so the field order here matches the
            // parse order.
            s.Parse(ref m_LevelBaseAward);
            s.Parse(ref m_RewardLittle);
            s.Parse(ref m_RewardSmall);
            s.Parse(ref m_RewardMiddle);
            s.Parse(ref m_RewardLarge);
            s.Parse(ref m_RewardRainbow);
            s.Parse(ref m_LinePowerAwards);
            s.Parse(ref m_LevelHard);
        }
    }
}
