/*
 * Represents one goods row with a description, item id, count, price and sale values, and several
 * item and store ids; MapData fills every field from the serializer, index first.
 */
namespace ClientCore
{
    public class TableGoods : TableInterface
    {
        public int m_ID;
        public string m_Desc;
        public int m_Type;
        public int m_ItemID;
        public int m_Count;
        public int m_Send;
        public int m_StatisticsId;
        public float m_Price;
        public float m_Sale;
        public string m_SpecialImage;
        public int m_ZhadanItem;
        public int m_CaihongItem;
        public int m_ZhayaoItem;
        public int m_ChuiziItem;
        public int m_ShowType;
        public int m_IAPId;

        public TableGoods()
        {
        }

        public override void MapData(ISerializer s)
        {
            // The index comes first, so the serializer has the current row id while the fifteen
            // remaining fields are parsed in the listed order.
            m_ID = MapIndex(s);
            s.Parse(ref m_Desc);
            s.Parse(ref m_Type);
            s.Parse(ref m_ItemID);
            s.Parse(ref m_Count);
            s.Parse(ref m_Send);
            s.Parse(ref m_StatisticsId);
            // Price and sale are floats, unlike the other numeric fields here.
            s.Parse(ref m_Price);
            s.Parse(ref m_Sale);
            s.Parse(ref m_SpecialImage);
            s.Parse(ref m_ZhadanItem);
            s.Parse(ref m_CaihongItem);
            s.Parse(ref m_ZhayaoItem);
            s.Parse(ref m_ChuiziItem);
            s.Parse(ref m_ShowType);
            s.Parse(ref m_IAPId);
        }
    }
}
