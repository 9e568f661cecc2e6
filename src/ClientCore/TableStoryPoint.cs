namespace ClientCore
{
    public class TableStoryPoint : TableInterface
    {
        public int m_ID;
        public string m_StoryName;
        public int m_Chapter;
        public int m_UseLinePower;
        public int[] m_UnlockId;
        public int[] m_PremisId;
        public int[] m_DialogId;
        public string[] m_AniName;
        public int m_RewardId;
        public int m_SingleProgress;
        public string m_NewMenu;
        public TableStoryPoint()
        {
        }

        /// <summary>
        /// m_UnlockId lists the points this one opens (0 for none), m_PremisId the points that must
        /// be finished first, m_DialogId the characters that appear and m_AniName the cutscenes.
        /// m_SingleProgress is this point's percent of its chapter.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_StoryName);
            s.Parse(ref m_Chapter);
            s.Parse(ref m_UseLinePower);
            s.Parse(ref m_UnlockId);
            s.Parse(ref m_PremisId);
            s.Parse(ref m_DialogId);
            s.Parse(ref m_AniName);
            s.Parse(ref m_RewardId);
            s.Parse(ref m_SingleProgress);
            s.Parse(ref m_NewMenu);
        }
    }
}
