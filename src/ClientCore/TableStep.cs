namespace ClientCore
{
    public class TableStep : TableInterface
    {
        public int m_ID;
        public int m_PriceCount;
        public string m_ItemsName;
        public string m_ItemsImage;
        public int m_NextId;
        public TableStep()
        {
        }

        /// <summary>
        /// m_ItemsName is the bonus special piece, or "NULL" for none; m_NextId is the offer after
        /// this one is bought.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_PriceCount);
            s.Parse(ref m_ItemsName);
            s.Parse(ref m_ItemsImage);
            s.Parse(ref m_NextId);
        }
    }
}
