/*
 * Holds one scene-config row; MapData reads the scene type before the scene name, the reverse of
 * their declaration order.
 */
namespace ClientCore
{
    public class TableRowSceneConfig : TableInterface
    {
        public int m_ID;
        public string m_SceneName;
        public int m_SceneType;
        public TableRowSceneConfig()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_SceneType);
            s.Parse(ref m_SceneName);
        }
    }
}
