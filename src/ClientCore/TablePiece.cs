/*
 * Holds one piece row with a prefab, name, layer, type, preload value, an int array of effects, a
 * match effect, a forms string and a food award item id.
 */
namespace ClientCore
{
    public class TablePiece : TableInterface
    {
        public int m_FoodAwardItemID;
        public int m_ID;
        public int[] m_PieceEffect;
        public string m_PieceForms;
        public int m_PieceLayer;
        public int m_PieceMatchEffect;
        public string m_PieceName;
        public string m_PiecePrefab;
        public int m_PiecePreload;
        public int m_PieceType;
        public TablePiece()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            // The fields are declared alphabetically but parsed in this sequence, starting with
            // the prefab right after the index.
            s.Parse(ref m_PiecePrefab);
            s.Parse(ref m_PieceName);
            s.Parse(ref m_PieceLayer);
            s.Parse(ref m_PieceType);
            s.Parse(ref m_PiecePreload);
            s.Parse(ref m_PieceEffect);
            s.Parse(ref m_PieceMatchEffect);
            s.Parse(ref m_PieceForms);
            s.Parse(ref m_FoodAwardItemID);
        }
    }
}
