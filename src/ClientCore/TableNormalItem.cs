/*
 * Represents one normal-item row; its fields and MapData sequence are identical to TableItems:
 * index, names, animation positions, unlock content, buy price, and picture and model names.
 */
namespace ClientCore
{
    public class TableNormalItem : TableInterface
    {
        public int m_ID;
        public string m_ItemName;
        public string m_ItemAniName;
        public string[] m_ItemAniPos;
        public int[] m_UnlockContent;
        public int m_BuyPrice;
        public string m_PictureName;
        public string m_ModleName;
        public TableNormalItem()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_ItemName);
            s.Parse(ref m_ItemAniName);
            s.Parse(ref m_ItemAniPos);
            // m_UnlockContent is an int array read in a single Parse call.
            s.Parse(ref m_UnlockContent);
            s.Parse(ref m_BuyPrice);
            s.Parse(ref m_PictureName);
            s.Parse(ref m_ModleName);
        }
    }
}
