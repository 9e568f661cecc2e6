/*
 * Holds one reward-image row of six strings for the gold, hammer, bomb, rainbow, salute and
 * infinite-strength rewards, parsed after the row index in declaration order.
 */
namespace ClientCore
{
    public class TableRewardImage : TableInterface
    {
        public int m_ID;
        public string m_RewardGold;
        public string m_RewardHammer;
        public string m_RewardBomb;
        public string m_RewardRainbow;
        public string m_RewardSalute;
        public string m_RewardInfiniteStrength;
        public TableRewardImage()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_RewardGold);
            s.Parse(ref m_RewardHammer);
            s.Parse(ref m_RewardBomb);
            s.Parse(ref m_RewardRainbow);
            s.Parse(ref m_RewardSalute);
            s.Parse(ref m_RewardInfiniteStrength);
        }
    }
}
