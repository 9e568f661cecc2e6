/*
 * Holds one piece-effect row: a description, name, type, holders string and two preload values,
 * all parsed after the row index.
 */
namespace ClientCore
{
    public class TablePieceEffect : TableInterface
    {
        public int m_ID;
        public string m_PieceEffectDescription;
        public string m_PieceEffectHolders;
        public string m_PieceEffectName;
        public int m_PieceEffectType;
        public int m_Preload;
        public int m_PreloadCount;
        public TablePieceEffect()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            // The description is read before the name, and the holders after the type, unlike the
            // declaration order.
            s.Parse(ref m_PieceEffectDescription);
            s.Parse(ref m_PieceEffectName);
            s.Parse(ref m_PieceEffectType);
            s.Parse(ref m_PieceEffectHolders);
            s.Parse(ref m_Preload);
            s.Parse(ref m_PreloadCount);
        }
    }
}
