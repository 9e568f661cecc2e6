/*
 * Holds one obstacle row with a path, name, layer, hit points, type, a preload value, two effect
 * values and a food award item id, all parsed after the row index.
 */
namespace ClientCore
{
    public class TableObstacle : TableInterface
    {
        public int m_FoodAwardItemID;
        public int m_ID;
        public int m_ObstacleEffect;
        public int m_ObstacleHP;
        public int m_ObstacleLayer;
        public int m_ObstacleMatchEffect;
        public string m_ObstacleName;
        public string m_ObstaclePath;
        public int m_ObstaclePreload;
        public int m_ObstacleType;
        public TableObstacle()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            // The parse order differs from the alphabetical field declarations: path and name come
            // first, and the food award item id comes last.
            s.Parse(ref m_ObstaclePath);
            s.Parse(ref m_ObstacleName);
            s.Parse(ref m_ObstacleLayer);
            s.Parse(ref m_ObstacleHP);
            s.Parse(ref m_ObstacleType);
            s.Parse(ref m_ObstaclePreload);
            s.Parse(ref m_ObstacleEffect);
            s.Parse(ref m_ObstacleMatchEffect);
            s.Parse(ref m_FoodAwardItemID);
        }
    }
}
