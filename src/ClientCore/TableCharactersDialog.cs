namespace ClientCore
{
    public class TableCharactersDialog : TableInterface
    {
        public int m_ID;
        public string m_Content;
        public int[] m_Type;
        public int[] m_TypeExpress;
        public int m_Side;
        public TableCharactersDialog()
        {
        }

        /// <summary>
        /// m_Type lists the character ids shown, m_TypeExpress their portrait ids in the same
        /// order; m_Side is the character who speaks.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_Content);
            s.Parse(ref m_Type);
            s.Parse(ref m_TypeExpress);
            s.Parse(ref m_Side);
        }
    }
}
