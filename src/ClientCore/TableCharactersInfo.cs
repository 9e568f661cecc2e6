/*
 * A CharactersInfo row: its id, then one string cell, where an empty cell gives an empty string.
 */
namespace ClientCore
{
    public class TableCharactersInfo : TableInterface
    {
        public int m_ID;
        public string m_ResourceName;
        public TableCharactersInfo()
        {
        }

        /// <summary>
        /// m_ResourceName is the portrait sprite's name.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_ResourceName);
        }
    }
}
