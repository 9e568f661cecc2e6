/*
 * Drives the in-game item bar. Start reads the level number, maps each goods id in opening_goods
 * to an item id through GoodsTable, fills the slots and clears any selection. A click on a slot
 * while the board is idle and unlocked cancels the current selection and, unless the same slot was
 * clicked again, marks the new slot and starts the tool for its item id. The tool calls back
 * onUseItmeOver once used, which deducts one item through ItemManager and resets the slot visuals.
 * Slot i of items and AnImage matches entry i of opening_item.
 */
using UnityEngine;
using ClientCore;
using ClientCore.MatchGame.Item;
using UnityEngine.UI;

public class GameItemManager : MonoBehaviour
{
    private bool isEnable = true;
    private bool isItemSelect = false;
    /// <summary>
    /// Set to this component in Awake, so other code reaches the bar through it.
    /// </summary>
    public static GameItemManager instance;
    public StartItems[] items;
    public Image[] AnImage;
    /// <summary>
    /// Goods ids, not item ids; Start converts them, and their order fixes which slot shows which
    /// item.
    /// </summary>
    int[] opening_goods = { 1004, 1005 };
    private int[] opening_item;
    private int mLevel;
    /// <summary>
    /// Stays -1 until a slot is clicked; onUseItmeOver and the cancel branch of onItemClick index
    /// items and opening_item with it.
    /// </summary>
    private int select_index = -1;
    
	void Awake () {
        instance = this;
    }

    /// <summary>
    /// Tells the active tool it was cancelled before dropping it. Then releases itemLock and
    /// restores every count label whose add button is hidden.
    /// </summary>
    void cancelUseItem()
    {
        isItemSelect = false;
        GridManager.Instance().itemLock = false;
        if (GridManager.Instance().gameItem != null)
        {
            GridManager.Instance().gameItem.onItemCanceled();
            GridManager.Instance().gameItem = null;
        }

        MoveHelper.resetPiece();

        for (int i = 0; i < items.Length; i++)
        {
            items[i].gouImage.gameObject.SetActive(false);
            items[i].numText.gameObject.SetActive(!items[i].addImage.gameObject.activeSelf);
        }
    }

    public void initItem()
    {
        for (int i = 0; i < opening_item.Length; i++)
        {
            // A slot unlocks once the level number reaches the item's m_ItemLockedLevel; locked
            // slots hide the item image and show their AnImage entry instead.
            if (mLevel >= TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemLockedLevel)
            {
                items[i].itemImage.gameObject.SetActive(true);
                items[i].itemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemImage);
                AnImage[i].gameObject.SetActive(false);
            }
            else
            {
                items[i].itemImage.gameObject.SetActive(false);
                AnImage[i].gameObject.SetActive(true);
            }
        }


        // Slot 0 always shows itemChuiziCount and slot 1 itemSwitchCount. A count above zero shows
        // the number, and zero or less shows the add button.
        items[0].numText.text = GameRecord.User.itemChuiziCount.ToString();
        if (GameRecord.User.itemChuiziCount > 0)
        {
            items[0].numText.gameObject.SetActive(true);
            items[0].addImage.gameObject.SetActive(false);
        }
        else
        {
            items[0].numText.gameObject.SetActive(false);
            items[0].addImage.gameObject.SetActive(true);
        }

        items[1].numText.text = GameRecord.User.itemSwitchCount.ToString();
        if (GameRecord.User.itemSwitchCount > 0)
        {
            items[1].numText.gameObject.SetActive(true);
            items[1].addImage.gameObject.SetActive(false);
        }
        else
        {
            items[1].numText.gameObject.SetActive(false);
            items[1].addImage.gameObject.SetActive(true);
        }
    }

    public void onItemClick(int index)
    {
        // 棋盘闲置状态，才可以点击先道具
        if (GridManager.Instance().main.GetFSM().CurrentState() is MainState_Idle &&
            !GridManager.Instance().dropLock &&
            !GridManager.Instance().touchLock &&
            !GridManager.Instance().targetManager.isFinishTarget)
        {
            // Captured before cancelUseItem clears isItemSelect, so the check below can tell a
            // second click on the same slot from a click on another slot.
            bool wasSelected = isItemSelect;
            if (wasSelected)
            {
                cancelUseItem();
                GamePanelControl.instance.itemsMask.gameObject.SetActive(false);
                // The previously selected slot goes back under propsItems, undoing the reparenting
                // done when it was selected.
                items[select_index].transform.SetParent(GamePanelControl.instance.propsItems.transform);
            }
            
            // Disabled or still-locked slots do nothing more; any earlier selection has already
            // been cancelled above.
            if (isEnable && (TSingleton<TableDB>.Singleton.ItemTable[opening_item[index]].m_ItemLockedLevel <= mLevel))
            {
                if (items[index].numText.text.Length > 0)
                {
                    // 连续点击一样的没有反应
                    if (!wasSelected || select_index != index)
                    {
                        // 显示图片
                        items[index].addImage.gameObject.SetActive(false);
                        items[index].gouImage.gameObject.SetActive(true);
                        items[index].numText.gameObject.SetActive(false);

                        // A second click on the already selected slot only cancels it above; any
                        // other click selects this slot and starts its tool.
                        useItem(index);

                        TableNewbieGuide curGuideCfg = GuideManager.instance.curGuideCfg;
                        // While the guide step with m_ID 22 is active, the mask is not shown and
                        // the slot stays where it is.
                        if (curGuideCfg == null ||
                            curGuideCfg.m_ID != 22)
                        {
                            GamePanelControl.instance.itemsMask.gameObject.SetActive(true);
                            // Reparenting under the panel and moving to last sibling draws the
                            // slot above itemsMask.
                            items[index].transform.SetParent(GamePanelControl.instance.transform);
                            items[index].transform.SetAsLastSibling();
                        }
                    }

                }
                else
                {                       
                    // With an empty count label the slot is only recorded as select_index; no tool
                    // starts and isItemSelect stays false.
                    select_index = index;
                }
            }
        }
    }

    void onUseItmeOver()
    {
        // One unit of the selected item is deducted only here, after the tool reports it was used.
        TSingleton<ItemManager>.Singleton.useItem(opening_item[select_index], 1);          // 道具使用成功后减少道具数量
        isItemSelect = false;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].itemImage.transform.localScale = new Vector3(1, 1, 1);
            items[i].gouImage.gameObject.SetActive(false);
            items[i].numText.gameObject.SetActive(true);
        }
    }

    void useItem(int index)
    {      
        select_index = index;
        isItemSelect = true;
        
        // Item ids 6 and 7 start the Eraser and Switch tools; any other id leaves the slot marked
        // selected with no tool running.
        switch (opening_item[select_index])
        {
            case 6:
                new Eraser(() => { onUseItmeOver(); }).onClickItem();
                break;
            case 7:
                new Switch(() => { onUseItmeOver(); }).onClickItem();
                break;
        }
    }
    void Start()
    {
        // The level config name is read as a number and compared against each item's locked level
        // in initItem and onItemClick.
        mLevel = StringUtils.StringToInt(GridManager.Instance().getLevelConfig().levelname);

        opening_item = new int[opening_goods.Length];
        for(int i = 0; i < opening_goods.Length; ++i)
        {
            opening_item[i] = TSingleton<TableDB>.Singleton.GoodsTable[opening_goods[i]].m_ItemID;
        }

        // opening_item must be filled before initItem, which indexes ItemTable with it;
        // cancelUseItem then starts the bar with nothing selected.
        initItem();

        cancelUseItem();
    }
}
