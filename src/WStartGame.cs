/*
 * Runs the pre-level start window: it shows the level's goals and art themed by difficulty, and it
 * offers three starting boosters to toggle before stamina is spent to enter the level. OnInited
 * fills the goals and theming once from the level tables. Each OnShow clears ItemManager's
 * selection list and the three toggle flags, resolves booster item ids from the goods table and
 * redraws the booster counts. A booster button either toggles its index in ItemManager._itemId or,
 * when none are owned, sets ItemManager.buybomb and opens BuyBomb. Closing, starting and buying
 * all set the Animator's state to 1 and wait 0.33 seconds before acting.
 */
using ClientCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WStartGame : BaseWindow {

    public Image bgImage, gradientImage, xuxianImage, levelTargetImage, paperImage, levelNameImage, rewardTipImage;

    /// <summary>
    /// InitState indexes these by m_LevelHard, so each needs an entry for every difficulty value in
    /// use. rewardTipSprite is the exception: index 0 is used for value 1 and index 1 for value 2.
    /// </summary>
    public Sprite[] bgSprite, gradientSprite, xuxianSprite, levelTargetSprite, paperSprite, levelNameSprite, rewardTipSprite, startButtonSprite;

    public Text levelHard;

    public Text levelText;

    public GameObject paperTiao;

    public Image SuperLevelImage;

    public Text SuperlevelText;

    public Text TargetText;

    public Button StartButton;

    /// <summary>
    /// reqTexts and reqImages are parallel arrays: slot i shows the count and piece sprite of
    /// target i.
    /// </summary>
    public Text[] reqTexts;

    public Image[] reqImages;

    /// <summary>
    /// Slots 0, 1 and 2 pair with itemZhaDanCount, itemCaihongCount and itemZhaYaoCount and with
    /// UseZDItem, UseCHItem and UseZYItem. The code addresses only these three slots.
    /// </summary>
    public StartItems[] startItems;

    private static WStartGame _instance;

    /// <summary>
    /// The StartLevel window UIManager created; null until it is first shown.
    /// </summary>
    public static WStartGame instance {
        get {
            // The result is cached only once the lookup returns non-null, so the lookup repeats on
            // every read until the window exists.
            if (_instance == null)
                _instance = TSingleton<UIManager>.Singleton.GetWindow<WStartGame>("StartLevel");

            return _instance;
        }
    }

    /// <summary>
    /// Copied from GameRecord.User.level in OnInited and compared against each item's
    /// m_ItemLockedLevel.
    /// </summary>
    int mlevel;

    /// <summary>
    /// Rebuilt on every OnShow, so index i holds the item id behind goods row opening_goods[i].
    /// initItem and UseItem need it filled first.
    /// </summary>
    int[] opening_item; //解锁的道具
    /// <summary>
    /// The array order sets the slot order: slot 0 is goods row 1003, slot 1 is 1001 and slot 2 is
    /// 1002.
    /// </summary>
    int[] opening_goods = { 1003, 1001, 1002 };//对应道具商品表的id
    /// <summary>
    /// The last slot passed to UseItem; it stays -1 until a booster is pressed.
    /// </summary>
    int select_index = -1;
    int m_refresh_index; //换一组商品


    /// <summary>
    /// Hides every goal image first, so only the slots InitTargets fills become visible.
    /// </summary>
    protected override void OnCreated() {
        base.OnCreated();

        //隐藏所有图片
        for (int i = 0; i < reqImages.Length; i++) {
            reqImages[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// InitTargets reads GameRecord.User.level itself, so it can run before mlevel is set.
    /// InitState looks up its table row with mlevel and must come after the copy.
    /// </summary>
    protected override void OnInited() {
        base.OnInited();

        InitTargets();

        mlevel = GameRecord.User.level;

        InitState();
    }


    //判断道具是否选中
    bool isZDItem = false;
    /// <summary>
    /// Each slot has one flag for whether that booster is selected. The UseXXItem methods read it
    /// to choose between selecting and cancelling.
    /// </summary>
    bool isCHItem = false;
    bool isZYItem = false;

    protected override void OnShow(params object[] param) {

        // Every showing starts with no boosters queued for the level.
        TSingleton<ItemManager>.Singleton._itemId.Clear();

        //隐藏所有图片
        for (int i = 0; i < startItems.Length; i++) {
            // cancelUseItem restores the count text for the slot; the three flags are reset on
            // each pass.
            cancelUseItem(i);
            isZDItem = false;
            isCHItem = false;
            isZYItem = false;
        }

        opening_item = new int[opening_goods.Length]; //默认解锁的道具id
                                                      //获取开局自带背包需要解锁的道具
        for (int i = 0; i < opening_goods.Length; i++) {
            // Maps goods rows to item ids; for example, opening_item[0] becomes
            // GoodsTable[1003].m_ItemID.
            opening_item[i] = TSingleton<TableDB>.Singleton.GoodsTable[opening_goods[i]].m_ItemID;
        }

        //冰棒道具id 3
        for (int i = 0; i < opening_goods.Length; i++) {
            if (opening_goods[i] == 3) {
                m_refresh_index = i;
                break;
            }
        }

        TSingleton<ItemManager>.Singleton.isSelect = false;

        // Relies on opening_item, which is filled just above.
        initItem();


        // While the tutorial is unfinished and the current guide config has scene 2 and guide type
        // 1, that guide step is shown after a 0.5 second delay.
        if (!PlayerData.instance.IsFinishGuide) {
            var newbieTable = TSingleton<TableDB>.Singleton.NewbieGuideTable;
            if (newbieTable.ContainsRow(PlayerData.instance.GuideId)) {
                var guidecfg = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
                if (guidecfg != null) {
                    if (GuideManager.instance.curGuideCfg.m_Scene == 2
                    && GuideManager.instance.curGuideCfg.m_GuideType == 1) {
                        StartCoroutine(GuideManager.instance.WaitShowGuide(0.5f));
                    }
                }
            }
        }



    }

    /// <summary>
    /// Themes the window by m_LevelHard. Values 0 and 1 set the header text and colours, values 1
    /// and 2 show a reward tip, and value 2 swaps the level-name image for the super level banner
    /// and number. The three optional elements are hidden first, so they stay off unless a case
    /// turns them on.
    /// </summary>
    void InitState() {
        rewardTipImage.gameObject.SetActive(false);
        paperTiao.gameObject.SetActive(false);
        SuperLevelImage.gameObject.SetActive(false);

        levelText.text = GameRecord.User.level.ToString();

        // The row is checked for GameRecord.User.level but read with mlevel; the two are equal
        // here because OnInited copies one into the other just before.
        if (TSingleton<TableDB>.Singleton.LevelGoldTable.ContainsRow(GameRecord.User.level)) {

            TableLevelGold levelGold = TSingleton<TableDB>.Singleton.LevelGoldTable[mlevel];

            // Every sprite array is indexed by the same value; for example, m_LevelHard 1 picks
            // element 1 of each.
            bgImage.sprite = bgSprite[levelGold.m_LevelHard];
            #region 处理简单关卡逻辑
            bgImage.type = Image.Type.Tiled;
            gradientImage.sprite = gradientSprite[levelGold.m_LevelHard];
            paperImage.sprite = paperSprite[levelGold.m_LevelHard];
            levelTargetImage.sprite = levelTargetSprite[levelGold.m_LevelHard];
            levelNameImage.sprite = levelNameSprite[levelGold.m_LevelHard];
            levelNameImage.SetNativeSize();
            StartButton.GetComponent<Image>().sprite = startButtonSprite[levelGold.m_LevelHard];

            if (levelGold.m_LevelHard == 0) {
                levelHard.text = "Level";
                // Colours are 0–255 channel values divided by 255; for example, 173f/255 is about
                // 0.678.
                TargetText.color = new Color(173f / 255, 84f / 255, 31f / 255);
                levelHard.color = new Color(255f / 255, 192f / 255, 150f / 255);
                levelHard.GetComponent<Outline>().effectColor = new Color(163f / 255, 15f / 255, 78f / 255);
                levelText.color = new Color(255f / 255, 192f / 255, 150f / 255);
                levelText.GetComponent<Outline>().effectColor = new Color(163f / 255, 15f / 255, 78f / 255);
            }

            if (levelGold.m_LevelHard == 1) {
                levelHard.text = "Hard Level";
                rewardTipImage.gameObject.SetActive(true);
                // The hard tier uses reward tip index 0, and the third tier below uses index 1.
                rewardTipImage.sprite = rewardTipSprite[0];
                TargetText.color = new Color(205f / 255, 42f / 255, 0f / 255);
                levelHard.color = new Color(255f / 255, 194f / 255, 135f / 255);
                levelHard.GetComponent<Outline>().effectColor = new Color(126f / 255, 2f / 255, 2f / 255);
                levelText.color = new Color(255f / 255, 194f / 255, 135f / 255);
                levelText.GetComponent<Outline>().effectColor = new Color(126f / 255, 2f / 255, 2f / 255);
            }
            #endregion

            if (levelGold.m_LevelHard == 2) {
                rewardTipImage.gameObject.SetActive(true);
                rewardTipImage.sprite = rewardTipSprite[1];
                paperTiao.gameObject.SetActive(true);
                levelNameImage.gameObject.SetActive(false);
                SuperLevelImage.gameObject.SetActive(true);
                // The super banner shows the level number on its own text, apart from levelText.
                SuperlevelText.text = GameRecord.User.level.ToString();

                TargetText.color = new Color(194f / 255, 58f / 255, 144f / 255);
            }
        }

    }

    public void Close() {

        StartCoroutine(waitForClose());
    }

    /// <summary>
    /// After the close animation and a 0.33 second wait, the action depends on the scene. In
    /// MainScene it runs OnDestroy, hides the main mask and, when IsFoodActiveOpen is set, sets the
    /// Gourmetfestival window's Animator state to 1. In GameScene it calls
    /// GamePanelControl.CloseGame.
    /// </summary>
    IEnumerator waitForClose() {
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        if (SceneManager.GetActiveScene().name == "MainScene") {
            OnDestroy();
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);

            if (PlayerData.instance.IsFoodActiveOpen) {
                WGourmetfestival window = (WGourmetfestival)TSingleton<UIManager>.Singleton.GetWindow("Gourmetfestival");
                if (window != null) {
                    window.GetComponent<Animator>().SetInteger("state", 1);
                }
            }
        }
        else if (SceneManager.GetActiveScene().name == "GameScene")
            GamePanelControl.instance.CloseGame();

        // Runs in every scene, so closing never leaves boosters queued.
        TSingleton<ItemManager>.Singleton._itemId.Clear();
    }

    public void StartGame() {
        StartCoroutine(waitForStart());
    }

    /// <summary>
    /// Stamina is checked only after the close animation's 0.33 second wait.
    /// </summary>
    IEnumerator waitForStart() {

        GetComponent<Animator>().SetInteger("state", 1);

        yield return new WaitForSeconds(0.33f);

        if (Stamina.instance.enoughStamina) {
            Stamina.instance.DecreaseStamina();
            // _itemId is not cleared on this path, so the selected slots are still in ItemManager
            // when the level scene is entered.
            TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)SceneType.GAME, GameRecord.User.level);
        }
        else {
            // Without enough stamina, the selections are dropped, the Physica window opens and, if
            // IsFoodActiveOpen, Gourmetfestival is destroyed.
            OnDestroy();
            TSingleton<ItemManager>.Singleton._itemId.Clear();
            TSingleton<UIManager>.Singleton.ShowWindow("Physica");

            //体力不足，如果美食节活动中强制关闭活动面板
            if (PlayerData.instance.IsFoodActiveOpen)
                TSingleton<UIManager>.Singleton.DestroyWindow("Gourmetfestival");
        }

        // The main mask is hidden in MainScene on both stamina paths.
        if (SceneManager.GetActiveScene().name == "MainScene") {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        }
    }

    #region 关卡过关条件图片处理
    /// <summary>
    /// Fills up to reqTexts.Length slots from a copy of the level's targets. Targets beyond the
    /// slot count are not shown, and unused slots keep the hidden state from OnCreated. For
    /// example, 2 targets with 3 slots fill slots 0 and 1 only.
    /// </summary>
    void InitTargets() {
        if (TSingleton<TableDB>.Singleton.LevelGoldTable.ContainsRow(GameRecord.User.level)) {
            MatchGame.MapEditor.EditorModelPieceItem[] Targets = TSingleton<LevelManager>.Singleton.GetTarget(GameRecord.User.level).getTargetCopy();

            for (int i = 0; i < reqTexts.Length; i++) {
                if (i < Targets.Length) {
                    // The count is formatted through TargetNum before display.
                    TargetNum targetNum = new TargetNum(Targets[i].count);
                    reqTexts[i].text = targetNum.ToString();
                    reqImages[i].gameObject.SetActive(true);

                    string pieceName = Common.getPiecePrefabNameByID(Targets[i].piece);
                    reqImages[i].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(pieceName);
                }

            }
        }

    }
    #endregion
    /// <summary>
    /// With at least one owned, a press toggles slot 0 between selected and cancelled. With none
    /// owned, it sets buybomb to 1 and opens the purchase window after the animation. UseCHItem and
    /// UseZYItem follow the same pattern for slots 1 and 2, with buybomb 2 and 3.
    /// </summary>
    public void UseZDItem() {
        if (GameRecord.User.itemZhaDanCount > 0) {
            if (isZDItem == false)
                UseItem(0);
            else {
                cancelUseItem(0);
                isZDItem = false;
            }
        }
        else {
            TSingleton<ItemManager>.Singleton.buybomb = 1;
            StartCoroutine(waitForBuy());
        }
    }

    public void UseCHItem() {
        if (GameRecord.User.itemCaihongCount > 0) {
            if (isCHItem == false)
                UseItem(1);
            else {
                cancelUseItem(1);
                isCHItem = false;
            }
        }
        else {
            TSingleton<ItemManager>.Singleton.buybomb = 2;
            StartCoroutine(waitForBuy());
        }
    }

    public void UseZYItem() {
        if (GameRecord.User.itemZhaYaoCount > 0) {
            if (isZYItem == false)
                UseItem(2);
            else {
                cancelUseItem(2);
                isZYItem = false;
            }
        }

        else {
            TSingleton<ItemManager>.Singleton.buybomb = 3;
            StartCoroutine(waitForBuy());
        }

    }

    /// <summary>
    /// The close animation plays only in MainScene, but BuyBomb opens after 0.33 seconds in any
    /// scene.
    /// </summary>
    IEnumerator waitForBuy() {

        if (SceneManager.GetActiveScene().name == "MainScene") {
            GetComponent<Animator>().SetInteger("state", 1);
        }

        yield return new WaitForSeconds(0.33f);

        TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb");
    }



    /// <summary>
    /// Removes the index from _itemId if present, hides the shade and tick, and re-shows the count.
    /// The slot's isZDItem, isCHItem or isZYItem flag is not touched; callers reset it.
    /// </summary>
    void cancelUseItem(int index) {
        TSingleton<ItemManager>.Singleton.isSelect = false;
        if (TSingleton<ItemManager>.Singleton._itemId.Contains(index))
            TSingleton<ItemManager>.Singleton._itemId.Remove(index);
        startItems[index].zhedangImage.gameObject.SetActive(false);
        startItems[index].gouImage.gameObject.SetActive(false);
        startItems[index].numText.gameObject.SetActive(true);
        startItems[index].numText.enabled = true;
    }
    /// <summary>
    /// Selects a slot only when its item's unlock level is at most mlevel and the count text is not
    /// empty. Selecting shows the shade and tick, hides the count, sets ItemManager.isSelect, adds
    /// the index to _itemId and marks the slot's flag. For example, with mlevel 12 and
    /// m_ItemLockedLevel 15, the press does nothing.
    /// </summary>
    void UseItem(int index) {
        select_index = index;

        bool select = TSingleton<ItemManager>.Singleton.isSelect;
        if (index == 0)
            select = isZDItem;
        if (index == 1)
            select = isCHItem;
        if (index == 2)
            select = isZYItem;
        // opening_item must already be filled by OnShow.
        if (TSingleton<TableDB>.Singleton.ItemTable[opening_item[index]].m_ItemLockedLevel <= mlevel) {
            if (startItems[index].numText.text.Length > 0) {
                if (select == false || select_index != index) {
                    startItems[index].zhedangImage.gameObject.SetActive(true);
                    startItems[index].gouImage.gameObject.SetActive(true);
                    startItems[index].numText.gameObject.SetActive(false);
                    startItems[index].numText.enabled = false;
                    TSingleton<ItemManager>.Singleton.isSelect = true;
                    // The flag check above keeps a selected slot from being added a second time.
                    TSingleton<ItemManager>.Singleton._itemId.Add(index);
                    if (index == 0)
                        isZDItem = true;
                    if (index == 1)
                        isCHItem = true;
                    if (index == 2)
                        isZYItem = true;

                }
            }
            else {
                select_index = index;
            }
        }

    }

    #region +++++++++商品展示正片处理+++++++
    /// <summary>
    /// Artwork is loaded only for slots whose unlock level mlevel has reached; locked slots keep
    /// their current sprite. Each slot then shows its owned count, or the add icon when the count
    /// is zero or less, which is the case the UseXXItem methods treat as buying.
    /// </summary>
    public void initItem() {

        for (int i = 0; i < opening_item.Length; i++) {
            if (mlevel >= TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemLockedLevel) {
                startItems[i].itemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemImage);
            }
        }
        startItems[0].numText.text = GameRecord.User.itemZhaDanCount.ToString();
        startItems[1].numText.text = GameRecord.User.itemCaihongCount.ToString();
        startItems[2].numText.text = GameRecord.User.itemZhaYaoCount.ToString();

        //代表炸弹数量
        if (GameRecord.User.itemZhaDanCount > 0) {
            startItems[0].numText.gameObject.SetActive(true);
            startItems[0].addImage.gameObject.SetActive(false);
        } else {
            startItems[0].numText.gameObject.SetActive(false);

            startItems[0].addImage.gameObject.SetActive(true);
        }
        //代表彩虹数量
        if (GameRecord.User.itemCaihongCount > 0) {
            startItems[1].numText.gameObject.SetActive(true);
            startItems[1].addImage.gameObject.SetActive(false);
        } else {
            startItems[1].numText.gameObject.SetActive(false);
            startItems[1].addImage.gameObject.SetActive(true);
        }
        //代表火箭数量
        if (GameRecord.User.itemZhaYaoCount > 0) {
            startItems[2].numText.gameObject.SetActive(true);
            startItems[2].addImage.gameObject.SetActive(false);
        } else {
            startItems[2].numText.gameObject.SetActive(false);
            startItems[2].addImage.gameObject.SetActive(true);
        }
    }



    #endregion
}
