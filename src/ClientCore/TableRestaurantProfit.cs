/*
 * Holds one restaurant-profit row: plot and time strings, an int array of gold awards, two float
 * probabilities, a plot node and a plot name.
 */
namespace ClientCore
{
    public class TableRestaurantProfit : TableInterface
    {
        public int m_ID;
        public string m_RestaurantPlot;
        public string m_RestaurantTime;
        public int[] m_GoldAward;
        public float m_AccidentProbability;
        public float m_ItemsProbability;
        public int m_PlotNode;
        public string m_PlotName;
        public TableRestaurantProfit()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_RestaurantPlot);
            s.Parse(ref m_RestaurantTime);
            // m_GoldAward is read as an array in one call; the two probabilities that follow it
            // are floats.
            s.Parse(ref m_GoldAward);
            s.Parse(ref m_AccidentProbability);
            s.Parse(ref m_ItemsProbability);
            s.Parse(ref m_PlotNode);
            s.Parse(ref m_PlotName);
        }
    }
}
