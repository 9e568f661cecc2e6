namespace ClientCore
{
    public class TableCharacters : TableInterface
    {
        public int m_ID;
        public string m_CharacterName;
        public TableCharacters()
        {
        }

        /// <summary>
        /// m_CharacterName is also the character's prefab name under Prefabs/Person/.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_CharacterName);
        }
    }
}
