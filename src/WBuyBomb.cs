/*
 * Shows a purchase popup for one of five consumable items and sells it for silver.
 * ItemManager.buybomb (1 to 5) selects the item. OnShow fills the icon, price and count from the
 * GoodsTable row that buybomb selects. Buy repeats the same selection, deducts silver, raises the
 * matching user counter, saves the user and opens the TiShiFanKui feedback popup. Every exit runs
 * through one of three coroutines. Each sets the Animator "state" to 1, waits 0.33 seconds and
 * then hands control to StartLevel, the game panel or the Shop, depending on scene and outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ClientCore;
using UnityEngine.SceneManagement;

public class WBuyBomb : BaseWindow {
    public Image bombImage;
    public TextMeshProUGUI priceText;
    public Image TexiaoImage;
    public Text bombCount;

    protected override void OnShow(params object[] param) {
        base.OnShow(param);

        // buybomb maps to goods rows out of numeric order: 1 uses 1003, 2 uses 1001, 3 uses 1002,
        // 4 uses 1004 and 5 uses 1005. Buy uses the same mapping, so a change here must be
        // mirrored there. Any other value leaves the widgets showing whatever they showed before.
        if (TSingleton<ItemManager>.Singleton.buybomb == 1) {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1003].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1003].m_Price.ToString();
            bombCount.text = "×"+ TSingleton<TableDB>.Singleton.GoodsTable[1003].m_Count.ToString();
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 2) {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1001].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1001].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1001].m_Count.ToString();
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 3) {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1002].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1002].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1002].m_Count.ToString();
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 4) {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1004].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1004].m_Count.ToString();
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 5) {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1005].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1005].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1005].m_Count.ToString();
        }
    }

    /// <summary>
    /// Runs every frame but returns at once while the window is hidden, so the spinning image and
    /// the Escape shortcut only act on a visible popup.
    /// </summary>
    void Update() {
        if (!visible) {
            return;
        }
        // The rotation is applied per frame, not per second, so the speed follows the frame rate:
        // at 60 frames per second the image turns 72 degrees each second.
        TexiaoImage.transform.Rotate(Vector3.back * 1.2f);
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Close();
        }
    }
    /// <summary>
    /// Picks the closing path by scene. In MainScene the close also reopens StartLevel; in
    /// GameScene it only clears the game panel mask. In any other scene the call does nothing.
    /// </summary>
    public void Close()
    {
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            StartCoroutine(waitForStart());
        }
        else if (SceneManager.GetActiveScene().name == "GameScene")
        {
            StartCoroutine(waitforClose());
        }
    }
    public void Buy()
    {
        // _curUser is the GameRecord.User object itself, so the changes below apply to it directly
        // and SaveUser then persists them.
        UserSetting _curUser = GameRecord.User;
        if (TSingleton<ItemManager>.Singleton.buybomb == 1)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1003];
            // Silver equal to the price is enough: with 300 silver and a price of 300 the purchase
            // succeeds and leaves 0.
            if (_curUser.silver >= goods.m_Price)
            {
                _curUser.silver -= (int)goods.m_Price;
                _curUser.itemZhaDanCount += goods.m_Count;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                // A coroutine runs synchronously up to its first yield, so the closing animation
                // state is already set when the feedback popup below opens. After 0.33 seconds it
                // reopens StartLevel in MainScene.
                StartCoroutine(waitForStart());
                // TiShiType is set before ShowWindow so the value 2 is in place when TiShiFanKui
                // opens; waitForBuy uses 3 for the case of too little silver.
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new UnityEngine.Object[0], UILayer.Popup, null);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                // Not enough silver: nothing is deducted, and the feedback popup and then the Shop
                // are shown. In MainScene, StartLevel is hidden as well.
                StartCoroutine(waitForBuy());
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    TSingleton<UIManager>.Singleton.HideWindow("StartLevel");
                }
            }
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 2)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1001];
            if (_curUser.silver >= goods.m_Price)
            {
                _curUser.silver -= (int)goods.m_Price;
                _curUser.itemCaihongCount += goods.m_Count;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                StartCoroutine(waitForStart());
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new UnityEngine.Object[0], UILayer.Popup, null);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                StartCoroutine(waitForBuy());
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    TSingleton<UIManager>.Singleton.HideWindow("StartLevel");
                }
            }
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 3)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1002];
            if (_curUser.silver >= goods.m_Price)
            {
                _curUser.silver -= (int)goods.m_Price;
                _curUser.itemZhaYaoCount += goods.m_Count;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                StartCoroutine(waitForStart());
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new UnityEngine.Object[0], UILayer.Popup, null);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                StartCoroutine(waitForBuy());
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    TSingleton<UIManager>.Singleton.HideWindow("StartLevel");
                }
            }
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 4)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1004];
            if (_curUser.silver >= goods.m_Price)
            {
                _curUser.silver -= (int)goods.m_Price;
                _curUser.itemChuiziCount += goods.m_Count;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                // Branches 4 and 5 call initItem after the counter is raised and saved, and close
                // through waitforClose, which never reopens StartLevel.
                GameItemManager.instance.initItem();
                StartCoroutine(waitforClose());
                TSingleton<GoodsManager>.Singleton.TiShiType = 2; 
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new UnityEngine.Object[0], UILayer.Popup, null);
                // The bought item is used straight away through the game panel, after the counter
                // has been raised; branch 5 does the same with UseSwitch.
                GamePanelControl.instance.UseChuiZi();
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                StartCoroutine(waitForBuy());
            }
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 5)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1005];
            if (_curUser.silver >= goods.m_Price)
            {
                _curUser.silver -= (int)goods.m_Price;
                _curUser.itemSwitchCount += goods.m_Count;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                GameItemManager.instance.initItem();
                StartCoroutine(waitforClose());
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new UnityEngine.Object[0], UILayer.Popup, null);
                GamePanelControl.instance.UseSwitch();
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1005].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                StartCoroutine(waitForBuy());
            }
        }
    }
    /// <summary>
    /// Closing path back to level start: switch to the closing animator state and wait 0.33
    /// seconds. Then show StartLevel, but only if the active scene is MainScene, and call
    /// OnDestroy.
    /// </summary>
    IEnumerator waitForStart() {
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0], UILayer.Popup, null);
        }
        OnDestroy();

    }
    /// <summary>
    /// Closing path for the game panel: after the same 0.33-second delay it hides the game panel's
    /// background mask when a game panel instance exists. Unlike waitForStart, it does not call
    /// OnDestroy.
    /// </summary>
    IEnumerator waitforClose()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        if (GamePanelControl.instance != null)
        {
            GamePanelControl.instance.bgMask.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Path for too little silver. It hides MainPanel in MainScene, starts the closing animation
    /// and shows TiShiFanKui with type 3 in the same frame. After 0.33 seconds it clears whichever
    /// background masks exist and opens the Shop.
    /// </summary>
    IEnumerator waitForBuy() {
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            TSingleton<UIManager>.Singleton.HideWindow("MainPanel");
        }
        GetComponent<Animator>().SetInteger("state", 1);
        TSingleton<GoodsManager>.Singleton.TiShiType = 3;
        TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new UnityEngine.Object[0], UILayer.Popup, null);
        yield return new WaitForSeconds(0.33f);
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        }
        if (GamePanelControl.instance != null)
        {
            GamePanelControl.instance.bgMask.gameObject.SetActive(false);
        }
        TSingleton<UIManager>.Singleton.ShowWindow("Shop", new UnityEngine.Object[0], UILayer.Popup, null);
    }
}
