using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Shared booster state of the current level and the food event flags. Reached only through
    /// TSingleton&lt;ItemManager&gt;.
    /// </summary>
    public class ItemManager : TSingleton<ItemManager>
    {
        /// <summary>
        /// Rainbow energy of the game panel's bar, in bar fills: at 1 or more a rainbow is made and
        /// one fill is spent.
        /// </summary>
        public float rainbowCount;
        /// <summary>
        /// Bombs set off in the current chain; the panel turns them into rainbow energy.
        /// </summary>
        public int useBombCount;
        /// <summary>
        /// Set once the level's targets are done, so finishing bombs no longer fill the bar.
        /// </summary>
        public bool isRainbowOver;
        /// <summary>
        /// Whether a pre-level booster is picked in the start window.
        /// </summary>
        public bool isSelect;
        /// <summary>
        /// Which booster the BuyBomb window sells: 1 bomb, 2 rainbow, 3 dynamite, 4 hammer, 5 swap.
        /// </summary>
        public int buybomb;
        public bool isShowFoodGift;
        public bool isShowFoodActive;
        /// <summary>
        /// Start-window slots of the boosters picked for the next level: 0 bomb, 1 rainbow,
        /// 2 dynamite.
        /// </summary>
        public List<int> _itemId = new List<int>();
        /// <summary>
        /// One column index per collect piece on the board when it was built.
        /// </summary>
        public List<int> _collectCount = new List<int>();

        private Dictionary<int, int> _usedItems = new Dictionary<int, int>();

        private ItemManager()
        {
        }

        /// <summary>
        /// Records that an in-level tool (item id from the goods table's m_ItemID) finished its
        /// work count times. The tool itself (Eraser, Switch) has already taken the item from the
        /// saved stock, so the stock is not touched again here.
        /// </summary>
        public void useItem(int itemId, int count)
        {
            int used;
            _usedItems.TryGetValue(itemId, out used);
            _usedItems[itemId] = used + count;
            Debug.Log("useItem " + itemId + " x" + count + ", used " + _usedItems[itemId] + " in all");
        }
    }
}
