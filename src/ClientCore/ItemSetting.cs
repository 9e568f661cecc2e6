using System;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// The item section of the local record. The boosters the player owns are kept in UserSetting,
    /// so this section holds nothing yet; it still writes and reads its (empty) record.
    /// </summary>
    public class ItemSetting : ISettingInterface
    {
        [Serializable]
        public class ItemData
        {
        }

        ItemData itemData = new ItemData();

        public ItemSetting()
        {
        }

        public void Clear()
        {
            itemData = new ItemData();
        }

        public string Format()
        {
            return JsonUtility.ToJson(itemData);
        }

        public void Parse(string s)
        {
            ItemData d = string.IsNullOrEmpty(s) ? null : JsonUtility.FromJson<ItemData>(s);
            if (d == null)
            {
                Clear();
                return;
            }
            itemData = d;
        }
    }
}
