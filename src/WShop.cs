/*
 * Builds a shop window with two views of gold packs and gift packs, read from GoodsTable. The
 * first view shows only goods with show type 1 among ids 2001–2006 and 3001–3006. The second view
 * shows consecutive ids starting at 2001 and 3001, one per slot. OnCreated fills every slot once,
 * and each OnShow returns to the first view and decides whether a reward-video slot takes the
 * place of the first gold slot. Watching a video stores a two-minute cooldown in PlayerData, which
 * Update polls to re-enable the button. Close picks an animation for the open view, then reopens
 * MainPanel in MainScene after 0.7 seconds.
 */
using ClientCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WShop : BaseWindow {

    /// <summary>
    /// First-view gift slots. The length must equal the number of gifts 3001–3006 with show type 1,
    /// or InitFirstGift logs an error and leaves every slot unfilled.
    /// </summary>
    public ShopItems[] _firstGift;

    public ShopItems[] _firstGold;

    /// <summary>
    /// Second-view slots, filled with goods 2001 upward by index, so the array length decides which
    /// ids are read.
    /// </summary>
    public ShopItems[] _GoldItems;

    public ShopItems[] _GiftItems;

    /// <summary>
    /// Shown in place of _firstGold[0] when a reward video is available.
    /// </summary>
    public GameObject watchVideo;

    public Text watchCount;
    public Button watchButton;

    /// <summary>
    /// Index 0 is the usable button look and index 1 is the disabled look.
    /// </summary>
    public Sprite[] _videoSprite;

    public GameObject FirstObj;

    public GameObject SecondObj;

    private List<int> _giftlist; //所有的礼包列表

    private List<int> _goldlist; //所有的金币列表

    /// <summary>
    /// True while the first view is open, so that Close can pick animator state 1 or 4.
    /// </summary>
    private bool isFirstClose;
    protected override void OnCreated() {
        base.OnCreated();
        // Kept hidden until OnShow confirms that a video can be shown.
        watchVideo.gameObject.SetActive(false);
        InitFirstGift();
        InitFirstGolf();
        InitSecondGold();
        InitSecondGift();
    }

    protected override void OnShow(params object[] param)
    {
        // The main panel's gold marker is cleared only when a main panel instance exists.
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.GoldRed.gameObject.SetActive(false);
        }
        // Every show starts on the first view, whichever view was open last.
        InitFirst();
        if (AdManager.instance.HasVideo("YOUR_AD_SCENE_ID"))
        {
            _firstGold[0].gameObject.SetActive(false);
            watchVideo.gameObject.SetActive(true);
            // The reward shown is the gold award of activity row 15, the same amount Watch adds.
            watchCount.text = TSingleton<TableDB>.Singleton.ActivityTable[15].m_GoldAward.ToString();
            // The button is usable only once the cooldown has passed and watches remain.
            if (PlayerData.instance.IsWatchVideo && PlayerData.instance.WatchVideoCount > 0)
            {
                watchButton.GetComponent<Image>().sprite = _videoSprite[0];
                watchButton.enabled = true;
            }
            else
            {
                watchButton.GetComponent<Image>().sprite = _videoSprite[1];
                watchButton.enabled = false;
            }
            // With no watches left, the first gold slot comes back even though a video is
            // available.
            if (PlayerData.instance.WatchVideoCount <= 0)
            {
                _firstGold[0].gameObject.SetActive(true);
                watchVideo.gameObject.SetActive(false);
            }
        }
        else
        {
            _firstGold[0].gameObject.SetActive(true);
            watchVideo.gameObject.SetActive(false);
        }
    }

    private void InitFirst()
    {

        isFirstClose = true;
        FirstObj.SetActive(true);
        SecondObj.SetActive(false);
    }

    //初始化礼包
    private void InitFirstGift() {
        _giftlist = new List<int>();
        //把showType等与1的放到giftlist里
        for (int i = 0; i < 6; i++)
        {
            // For example, if only 3001, 3003 and 3004 have show type 1, _giftlist is [3001, 3003,
            // 3004] and _firstGift must hold exactly three slots.
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[i + 3001];
            if (goods.m_ShowType == 1)
            {
                _giftlist.Add(i + 3001);
            }
        }

        // On a count mismatch the method returns before filling any slot.
        if (_firstGift.Length != _giftlist.Count) {
            Debug.LogError("第一个界面礼包显示数量不正确！");
            return;
        }

        for (int i = 0; i < _firstGift.Length; i++) {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[_giftlist[i]];
            _firstGift[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(goods.m_SpecialImage);
            _firstGift[i].ItemImage.SetNativeSize();
            _firstGift[i].ItemCount.text = goods.m_Count.ToString();
            _firstGift[i].ItemPrice.text = "$ " + goods.m_Price;
            _firstGift[i].GiftName.text = goods.m_Desc;
            _firstGift[i].GoodsId = _giftlist[i];
            //道具部分
            _firstGift[i].SmallBombImage.gameObject.SetActive(false);
            _firstGift[i].RainbowImage.gameObject.SetActive(false);
            _firstGift[i].MiddleBombImage.gameObject.SetActive(false);
            _firstGift[i].HammerImage.gameObject.SetActive(false);

            if (goods.m_ZhadanItem > 0)
            {
                _firstGift[i].SmallBombImage.gameObject.SetActive(true);
                _firstGift[i].SmallBombCount.text = goods.m_ZhadanItem.ToString();
            }

            if (goods.m_CaihongItem > 0)
            {
                _firstGift[i].RainbowImage.gameObject.SetActive(true);
                _firstGift[i].RainbowCount.text = goods.m_CaihongItem.ToString();
            }

            if (goods.m_ZhayaoItem > 0)
            {
                _firstGift[i].MiddleBombImage.gameObject.SetActive(true);
                _firstGift[i].MiddleBombText.text = goods.m_ZhayaoItem.ToString();
            }
            if (goods.m_ChuiziItem > 0)
            {
                _firstGift[i].HammerImage.gameObject.SetActive(true);
                _firstGift[i].HammerCount.text = goods.m_ChuiziItem.ToString();
            }
            _firstGift[i].GiftOnClick();
        }
    }
    //初始化金币
    private void InitFirstGolf() {
        _goldlist = new List<int>();
        //把showType等与1的放到goldlist里
        for (int i = 0; i < 6; i++)
        {
            // Same filter as the gifts, over gold ids 2001–2006.
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[i + 2001];
            if (goods.m_ShowType == 1)
            {
                _goldlist.Add(i + 2001);
            }
        }

        // A mismatch leaves every first-view gold slot unfilled.
        if (_firstGold.Length != _goldlist.Count) {
            Debug.LogError("第一个界面金币显示数量不正确！");
            return;
        }
        for (int i = 0; i < _firstGold.Length; i++) {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[_goldlist[i]];
            _firstGold[i].GoodsId = _goldlist[i];
            _firstGold[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(goods.m_SpecialImage);
            _firstGold[i].ItemImage.SetNativeSize();
            _firstGold[i].ItemCount.text = goods.m_Count.ToString();
            _firstGold[i].ItemPrice.text = "$ " + goods.m_Price;
            _firstGold[i].GoldOnClick();
        }
    }

    public void InitSecond()
    {
        isFirstClose = false;
        FirstObj.SetActive(false);
        SecondObj.SetActive(true);
        // Animator state 3 plays the switch to the second view.
        GetComponent<Animator>().SetInteger("state", 3);
    }

    //初始化金币
    private void InitSecondGold() {
        for (int i = 0; i < _GoldItems.Length; i++) {
            // Unlike the first view there is no show-type filter: with four slots, goods 2001–2004
            // are shown.
            _GoldItems[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[i + 2001].m_SpecialImage);
            _GoldItems[i].ItemImage.SetNativeSize();
            _GoldItems[i].ItemCount.text = TSingleton<TableDB>.Singleton.GoodsTable[i + 2001].m_Count.ToString();
            _GoldItems[i].ItemPrice.text = "$ " + TSingleton<TableDB>.Singleton.GoodsTable[i + 2001].m_Price;
            _GoldItems[i].GoodsId = i + 2001;
            _GoldItems[i].GoldOnClick();

        }
    }
    //初始化礼包
    private void InitSecondGift() {
        for (int i = 0; i < _GiftItems.Length; i++) {
            // Slot i always maps to goods 3001 + i.
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[i + 3001];
            _GiftItems[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(goods.m_SpecialImage);
            _GiftItems[i].ItemImage.SetNativeSize();
            _GiftItems[i].ItemCount.text = goods.m_Count.ToString();
            _GiftItems[i].ItemPrice.text = "$ " + goods.m_Price;
            _GiftItems[i].GiftName.text = goods.m_Desc;
            _GiftItems[i].GoodsId = i + 3001;

            //道具部分
            _GiftItems[i].SmallBombImage.gameObject.SetActive(false);
            _GiftItems[i].RainbowImage.gameObject.SetActive(false);
            _GiftItems[i].MiddleBombImage.gameObject.SetActive(false);
            _GiftItems[i].HammerImage.gameObject.SetActive(false);

            if (goods.m_ZhadanItem > 0)
            {
                _GiftItems[i].SmallBombImage.gameObject.SetActive(true);
                _GiftItems[i].SmallBombCount.text = goods.m_ZhadanItem.ToString();
            }

            if (goods.m_CaihongItem > 0)
            {
                _GiftItems[i].RainbowImage.gameObject.SetActive(true);
                _GiftItems[i].RainbowCount.text = goods.m_CaihongItem.ToString();
            }

            if (goods.m_ZhayaoItem > 0)
            {
                _GiftItems[i].MiddleBombImage.gameObject.SetActive(true);
                _GiftItems[i].MiddleBombText.text = goods.m_ZhayaoItem.ToString();
            }
            if (goods.m_ChuiziItem > 0)
            {
                _GiftItems[i].HammerImage.gameObject.SetActive(true);
                _GiftItems[i].HammerCount.text = goods.m_ChuiziItem.ToString();
            }
            _GiftItems[i].GiftOnClick();
        }
    }

    public void Close()
    {
        if (isFirstClose)
        {
            // State 1 closes the first view and state 4 closes the second.
            GetComponent<Animator>().SetInteger("state", 1);
        }
        else
        {
            GetComponent<Animator>().SetInteger("state", 4);
        }
        StartCoroutine(waitForClose());
    }

    IEnumerator waitForClose()
    {
        // Waits 0.7 seconds so the closing animation can play before the main panel reopens.
        yield return new WaitForSeconds(0.7f);
        // Outside MainScene, no window is reopened.
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", new object[0], UILayer.Popup, null);
        }
    }

    public void Watch()
    {
        AdShowCallback adShowCallback = new AdShowCallback();
        // The reward and the cooldown apply only when the ad reports a rewarded view.
        adShowCallback.onRewardSuccess = (str) =>
        {
            // The cooldown end is stored as a string two minutes ahead, and WatchVideoTime parses
            // it back.
            PlayerData.instance.WatchVideoTime = System.DateTime.Now.AddMinutes(2).ToString();
            PlayerData.instance.IsWatchVideo = false;
            // Each rewarded view uses one watch.
            PlayerData.instance.WatchVideoCount -= 1;
            watchButton.GetComponent<Image>().sprite = _videoSprite[1];

            // Adds the same gold award that watchCount displays.
            GameRecord.User.silver += TSingleton<TableDB>.Singleton.ActivityTable[15].m_GoldAward;
            watchButton.enabled = false;
        };
        AdManager.instance.ShowAd("YOUR_AD_SCENE_ID", adShowCallback);

    }

    private void Update()
    {
        // Polling runs only during the cooldown and stops once WatchVideoTime sets IsWatchVideo
        // back to true.
        if (!PlayerData.instance.IsWatchVideo)
        {
            WatchVideoTime();
        }
    }

    private void WatchVideoTime()
    {
        // A span of zero or more means the cooldown end is still in the future, or is now.
        var timeSpan = System.DateTime.Parse(PlayerData.instance.WatchVideoTime) - System.DateTime.Now;
        if (timeSpan.TotalSeconds >= 0)
        {
            watchButton.enabled = false;
            PlayerData.instance.IsWatchVideo = false;
        }
        else
        {
            // After the cooldown the button comes back only if watches remain.
            watchButton.enabled = PlayerData.instance.WatchVideoCount > 0;
            PlayerData.instance.IsWatchVideo = true;
        }
    }

}
