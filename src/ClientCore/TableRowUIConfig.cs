/*
 * Holds one UI-config row with a name, path, an int array of scene types, preload and
 * loaded-display values, and a layer, all parsed after the row index.
 */
namespace ClientCore
{
    public class TableRowUIConfig : TableInterface
    {
        public int m_ID;
        public int m_IsPreLoad;
        public int m_LoadedDisplay;
        public string m_Name;
        public string m_Path;
        public int[] m_SceneType;
        public int layer;
        public TableRowUIConfig()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_Name);
            s.Parse(ref m_Path);
            // Here m_SceneType is an int array, whereas TableRowSceneConfig parses its m_SceneType
            // as a single int.
            s.Parse(ref m_SceneType);
            s.Parse(ref m_IsPreLoad);
            s.Parse(ref m_LoadedDisplay);
            s.Parse(ref layer);
        }
    }
}
