/*
 * A Loading row: its id and one text cell, in which TableSerializer turns each written \n into a
 * line break.
 */
namespace ClientCore
{
    public class TableLoading : TableInterface
    {
        public int m_ID;
        public string m_Text;
        public TableLoading()
        {
        }

        /// <summary>
        /// One loading-screen tip a row.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_Text);
        }
    }
}
