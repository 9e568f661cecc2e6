/*
 * Represents one item row with its name, explanation, type, parameter, time limits, quantity cap,
 * lock level, images, and dress skin, slot and attachment names.
 */
namespace ClientCore
{
    public class TableItem : TableInterface
    {
        /// <summary>
        /// The fields are declared alphabetically, but MapData parses them in a different order, so
        /// the declaration order says nothing about the data order.
        /// </summary>
        public string m_AttachmentName;
        public string m_DressObtainDesc;
        public int m_DressType;
        public string m_HomelandImage;
        public int m_ID;
        public string m_ItemExplain;
        public string m_ItemImage;
        public int m_ItemLockedLevel;
        public int m_ItemMaxQuantity;
        public string m_ItemName;
        public int m_ItemParameter;
        public int m_ItemTimeLimit;
        public int m_ItemTimeLimitID;
        public int m_ItemType;
        public string m_SkinName;
        public string m_SlotName;
        public TableItem()
        {
        }

        public override void MapData(ISerializer s)
        {
            // The index is parsed before anything else and is also copied into m_ID.
            m_ID = MapIndex(s);
            s.Parse(ref m_ItemName);
            s.Parse(ref m_ItemExplain);
            s.Parse(ref m_ItemType);
            s.Parse(ref m_ItemParameter);
            s.Parse(ref m_ItemTimeLimit);
            s.Parse(ref m_ItemTimeLimitID);
            s.Parse(ref m_ItemMaxQuantity);
            s.Parse(ref m_ItemLockedLevel);
            s.Parse(ref m_ItemImage);
            s.Parse(ref m_HomelandImage);
            s.Parse(ref m_DressObtainDesc);
            s.Parse(ref m_DressType);
            s.Parse(ref m_SkinName);
            s.Parse(ref m_SlotName);
            s.Parse(ref m_AttachmentName);
        }
    }
}
