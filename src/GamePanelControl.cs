using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;
using MatchGame.MapEditor;

/// <summary>
/// Drives the in-level HUD panel: it fills the goal slots from the target manager, shows the step
/// counter and the energy bar, and places pre-selected boosters on the board when the level starts.
/// It plays the fly-to-slot animation for collected pieces and handles the settings, pause, sound
/// and music toggles. It also runs the timed victory and exit sequences, and receives UI events
/// through OnDataChange.
/// </summary>
public class GamePanelControl : BaseWindow, DataDirtyInterface
{
    /// <summary>
    /// Set in Awake so other code can reach the panel that is live now; a later panel overwrites
    /// it.
    /// </summary>
    public static GamePanelControl instance = null;
    [HideInInspector]
    public bool isShouJi = false;
    public Image bgMask;
    public Image itemsMask;
    public Image SettingImage;
    /// <summary>
    /// Whether the settings popup is showing. Only OpenSetting flips it, and CloseSetting reads it
    /// every frame.
    /// </summary>
    bool IsOpen;

    public Image SoundButton;
    public Sprite soundOpen;
    public Sprite soundClose;
    public Image MusiceButton;
    public Sprite musicOpen;
    public Sprite musicCloese;

    //目标
    [SerializeField]
    public Text[] rqeTexts;
    public Image[] reqImages;
    public RectTransform[] reqRectTransform;
    public Image[] gouImage;//对号

    public Animator ShoujiWu;
    public Image[] shoujiImage;
    public Text[] shoujiText;

    //步数
    public Text BuShuText;
    private int bushu = 0;

    public Image SettingButton;
    public Sprite[] setSprite;

    public Image nengliangImage;

    public Animator gamePanelAni;

    public GameItemManager propsItems;

    public Image shengliImage;

    public GameObject targetContent;

    public Image GoldImage;//发放的金币
    public Text rewardText;//发放的金额

    /// <summary>
    /// Scratch list refilled on each InitItemCreate call with the cells that can receive a booster.
    /// </summary>
    private List<BasePiece> _piece = new List<BasePiece>();
    private List<BasePiece> _bombpiece = new List<BasePiece>();
    private List<int> _count = new List<int>();//索引
    /// <summary>
    /// Target keys in slot order, filled by Target(). InitItemCreate skips board pieces whose
    /// GameObject name matches one of these keys, so Target() must run before UseItem.
    /// </summary>
    private List<string> _strName = new List<string>();//目标
    /// <summary>
    /// Pooled piece copies that are flying to a goal slot right now. Each one is removed again in
    /// the collect callback.
    /// </summary>
    List<GameObject> pieceAnimations = new List<GameObject>();

    public Image ShouJiKuangImage;
    public Sprite[] ShouJiKuangSprite;
    #region 道具相关
    /// <summary>
    /// Only incremented, in UseChuiZi.
    /// </summary>
    private int UseHammerCount = 0;//锤子统计
    #endregion

    void Awake()
    {
        instance = this;
    }

    protected override void OnCreated()
    {
        base.OnCreated();

        // Uses the current level to pick the frame sprite, with m_LevelHard as an index, so
        // ShouJiKuangSprite needs an entry for every difficulty value in the table.
        var levelGold = TSingleton<TableDB>.Singleton.LevelGoldTable[GameRecord.User.level];
        ShouJiKuangImage.sprite = ShouJiKuangSprite[levelGold.m_LevelHard];
        ShouJiKuangImage.type = Image.Type.Tiled;
    }

    protected override void OnShow(params object[] param)
    {
        // The start points of the bomb and rainbow fly effects are the step label and the energy
        // image. The bomb start is pushed 0.5 along z.
        MainState_PrepareBomb.instance.flySrcPosition = BuShuText.transform.position + new Vector3(0, 0, 0.5f);
        MainState_PrepareRainbow.instance.flySrcPosition = nengliangImage.transform.position;

        // Target() has to come first, because it fills _strName, which later keeps boosters off
        // goal pieces.
        Target();
        Step();
        Activity();

        if(PlayerData.instance.isSoundOpen)
        {
            SoundButton.sprite = soundOpen;
        }
        else if(!PlayerData.instance.isSoundOpen)
        {
            SoundButton.sprite = soundClose;
        }

        if(PlayerData.instance.IsMusicOpen)
        {
            MusiceButton.sprite = musicOpen;
        }
        else if(!PlayerData.instance.IsMusicOpen)
        {
            MusiceButton.sprite = musicCloese;
        }
        //游戏创建时，彩虹和炸弹数量重置为0
        TSingleton<ItemManager>.Singleton.isRainbowOver = false;
        TSingleton<ItemManager>.Singleton.rainbowCount = 0;
        TSingleton<ItemManager>.Singleton.useBombCount = 0;//相连的炸弹个数

        bgMask.gameObject.SetActive(false);
        GoldImage.gameObject.SetActive(false);
        this.SettingButton.GetComponent<Button>().enabled = true;

        // The intro sequence runs after the panel is set up. It ends by placing any pre-selected
        // boosters.
        StartCoroutine(ShowTarget());
    }

    /// <summary>
    /// Runs the intro timing: particles, then a 0.6s wait, then the goal popup shows for 1.5s.
    /// After that the popup's exit state plays, and 0.42s later the board is unlocked. So drops are
    /// allowed about 2.52s after show, and only then are the guide and boosters handled.
    /// </summary>
    IEnumerator ShowTarget()
    {

        GridManager.instance.createManager.ParticleShow();
        yield return new WaitForSeconds(0.6f);
        ShoujiWu.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);
        ShoujiWu.SetInteger("state", 1);
        GridManager.Instance().createManager.mask.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.42f);
        // dropLock must be released before UseItem, because CreatFly sets it again for the length
        // of each booster flight.
        GridManager.Instance().dropLock = false;
        ShoujiWu.gameObject.SetActive(false);
        CheckGuide();
        UseItem();
    }

    void CheckGuide()
    {
        // A guide is shown only when its configured scene equals the scene type that is active
        // now.
        if (GuideManager.instance.curGuideCfg != null && GuideManager.instance.curGuideCfg.m_Scene == (int)TSingleton<ClientCore.Scene>.Singleton.SceneType) {
            GuideManager.instance.ShowGuide ();
        }
    }


    /// <summary>
    /// Picks a random free normal piece and replaces it with a bomb or rainbow booster. A cell
    /// qualifies when it has a middle piece, has no top piece, is not special or an obstacle, and
    /// its GameObject name is not a current goal key. For example, a cell is skipped when the goal
    /// list holds its name. The usage is reported to the stats service with the goods table's
    /// statistics id and price.
    /// </summary>
    private void InitItemCreate(int itemId, string pieceColor)
    {
        _piece.Clear();
        GridManager GM = GridManager.Instance();
        for (int i = 0; i < Global.GRID_WIDTH; i++)
        {
            for (int j = 0; j < Global.GRID_HEIGHT; j++)
            {
                if (GM.m_grids[i, j].middlePiece != null && GM.m_grids[i, j].topPiece == null && !Common.isStringASpecial(GM.m_grids[i, j].middlePiece.name) && !Common.isStringAObstacle(GM.m_grids[i, j].middlePiece.name))
                {
                    _piece.Add(GM.m_grids[i, j].middlePiece);
                    for (int m = 0 ; m < _strName.Count ; m++)
                    {
                        if (GM.m_grids[i,j].middlePiece.getGameObject().name == _strName[m])
                        {
                            // The piece is added first and then removed when its name matches a
                            // goal key. Because the list holds object references, the remove finds
                            // the exact entry just added.
                            _piece.Remove(GM.m_grids[i, j].middlePiece);
                        }
                    }
                }
            }
        }
        string levelname = GridManager.instance.level.levelname;
        Dictionary<StatEventParam, string> statParam = new Dictionary<StatEventParam, string>();
        statParam.Add(StatEventParam.Level, levelname);
        statParam.Add(StatEventParam.Item_Id, TSingleton<TableDB>.Singleton.GoodsTable[itemId].m_StatisticsId.ToString());
        StatManager.instance.Event(StatEvent.Level_UseItem, statParam);
        StatManager.instance.Use(TSingleton<TableDB>.Singleton.GoodsTable[itemId].m_StatisticsId.ToString(), 1, TSingleton<TableDB>.Singleton.GoodsTable[itemId].m_Price);

        BasePiece piece = null;
        // With a count of n, Random.Range over ints gives 0 to n-1. The same randomInt chooses
        // both the coordinates and the piece the flight lands on.
        int randomInt = UnityEngine.Random.Range(0, _piece.Count);
        if (pieceColor == "rainbow")
        {
            piece = new Rainbow(_piece[randomInt].x, _piece[randomInt].y, pieceColor, 10);
        }
        else {
            piece = new Bomb(_piece[randomInt].x, _piece[randomInt].y, pieceColor);
        }
        // The new piece is written into the grid cell first, so CreatFly can read its GameObject
        // position as the flight start.
        AddBomb(piece, _piece[randomInt].x, _piece[randomInt].y);
        CreatFly(piece, _piece[randomInt]);

    }

    /// <summary>
    /// Consumes the booster ids queued in ItemManager before the level. Id 0 gives a "Small" bomb,
    /// id 1 a rainbow, and id 2 a "Middle" bomb plus a rainbow. Each one decrements the matching
    /// inventory count before it is placed.
    /// </summary>
    private void UseItem()
    {
        string levelname = GridManager.instance.level.levelname;
        for (int i = 0; i < TSingleton<ItemManager>.Singleton._itemId.Count; i++)
        {
            if (0 == TSingleton<ItemManager>.Singleton._itemId[i])
            {
                GameRecord.User.itemZhaDanCount--;
                InitItemCreate(1003,"Small");
            }

            if (1 == TSingleton<ItemManager>.Singleton._itemId[i])
            {
                GameRecord.User.itemCaihongCount--;
                InitItemCreate(1001, "rainbow");
            }


            if (2 == TSingleton<ItemManager>.Singleton._itemId[i])
            {
                GameRecord.User.itemZhaYaoCount--;
                InitItemCreate(1002, "Middle");

                // The rainbow for id 2 is placed one frame later. Its InitItemCreate rescans
                // m_grids after the "Middle" bomb has been written into its cell. Both placements
                // report goods id 1002 to stats.
                FrameScheduler.instance.add(1, () => {
                    InitItemCreate(1002, "rainbow");
                });
            }
        }

        // The decremented counts are saved once after the loop. Clearing the queue afterwards
        // stops the boosters from being applied again on a later call.
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        TSingleton<ItemManager>.Singleton.isSelect = false;
        TSingleton<ItemManager>.Singleton._itemId.Clear();
    }

    /// <summary>
    /// 使用道具后生成道具动画，会飞到点击的元素上
    /// </summary>
    /// <param name="piece">元素类型</param>
    /// <param name="replacedPiece">炸弹的位置</param>
    private void CreatFly(BasePiece piece, BasePiece replacedPiece)
    {
        // Drops stay locked while the booster flies in. The lock is released 15 frames after the
        // landing effect starts.
        GridManager.Instance().dropLock = true;
        GameObject flyEffect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_nengliang_huishou", PREFAB_TYPE.EFFECT);
        //生成的位置和贝塞尔曲线以及动画结束的位置
        flyEffect.transform.position = piece.getGameObject().transform.position + new Vector3(0, 10f, 0);
        flyEffect.transform.SetParent(piece.getGameObject().transform);
        // The Bezier control points sit 10, 8 and 4 units above the new piece, and the path ends
        // at the replaced piece. Both the trail effect and the piece follow it for 0.6s.
        Vector3 pos1 = piece.getGameObject().transform.position + new Vector3(0, 10f, 0);
        Vector3 pos2 = piece.getGameObject().transform.position + new Vector3(0, 8f, 0);
        Vector3 pos3 = piece.getGameObject().transform.position + new Vector3(0, 4f, 0);
        Vector3[] path = new Vector3[] { pos1, pos2, pos3, replacedPiece.getGameObject().transform.position };
        LTBezierPath ltPath = new LTBezierPath(path);
        LeanTween.move(flyEffect, ltPath, 0.6f).setOnComplete(() =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(flyEffect, PREFAB_TYPE.EFFECT);
        });
        LeanTween.move(piece.getGameObject(), ltPath, 0.6f).setOnComplete(() =>
        {
            GameObject effectobject = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_zhadanshengcheng", PREFAB_TYPE.EFFECT);
            effectobject.transform.position = piece.getGameObject().transform.position + new Vector3(0, 0, 0.1f);
            effectobject.transform.SetParent(piece.getGameObject().transform);
            SoundManager.instance.PlayAudio(13, 0);
            // The replaced piece's object goes back to the pool only when it still exists. Its
            // cell already points at the booster, through AddBomb.
            if (replacedPiece.getGameObject() != null)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(replacedPiece.getGameObject(), PREFAB_TYPE.PIECE);
            }
            // Sets Animator state 5 on the booster's child animator once it lands.
            piece.getGameObject().transform.GetComponentInChildren<Animator>().SetInteger("State", 5);
            FrameScheduler.Instance().add(15, () =>
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effectobject, PREFAB_TYPE.EFFECT);
                GridManager.Instance().dropLock = false;
            });
        });
    }

    /// <summary>
    /// Puts a piece into the middle layer of cell (x, y) and runs the same landing check as a
    /// dropped piece. A striped piece above row 0 is marked to crush on landing only after the
    /// bonus phase has ended and the cell's checkDrop passes.
    /// </summary>
    void AddBomb(BasePiece piece, int x, int y)
    {
        GridManager.Instance().m_grids[x, y].middlePiece = piece;
        if (piece != null)
        {
            piece.refreshComponent();//内部有重新赋值位置判断操作

            if (GridManager.Instance().targetManager.isBonusEnd && piece.name == "striped" && piece.y > 0 && GridManager.Instance().m_grids[x, y].checkDrop())
            {
                piece.isLandToCrush = true;
            }

            GridManager.Instance().pieceLandedCheck(piece);

        }

    }

    /// <summary>
    /// 隐身传送门进出口
    /// </summary>
    void HidePortal()
    {
        List<PortalType> mPortalList = GridManager.Instance().getLevelConfig().getPortal();

        for (int i = 0; i < mPortalList.Count; i++)
        {
            Grid mPortalIn = GridManager.Instance().m_grids[(int)mPortalList[i].portal_in.x, (int)mPortalList[i].portal_in.y];
            Grid mPortalOut = GridManager.Instance().m_grids[(int)mPortalList[i].portal_out.x, (int)mPortalList[i].portal_out.y];
            if (mPortalIn.middlePiece != null && mPortalOut.middlePiece != null)
            {
                //传送门进口状态   激活 屏蔽
                if (mPortalIn.middlePiece.isDroping)
                {
                    mPortalIn.portalEffect.transform.Find("guangsu").GetComponent<ParticleSystem>().Play();
                }
                else
                {
                    mPortalIn.portalEffect.transform.Find("guangsu").GetComponent<ParticleSystem>().Stop();
                }
                //传送门出口状态
                if (mPortalOut.middlePiece.isDroping)
                {
                    mPortalOut.portalEffect.transform.Find("guangsu").GetComponent<ParticleSystem>().Play();
                }
                else
                {
                    mPortalOut.portalEffect.transform.Find("guangsu").GetComponent<ParticleSystem>().Stop();
                }
            }
        }

    }

    void Update()
    {
        // Runs before the Escape check each frame, so a click outside the UI closes the settings
        // popup.
        CloseSetting();
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // OpenPause goes through OpenSetting, which toggles. If the settings popup is already
            // open, Escape closes it while still showing the pause window.
            OpenPause();
        }
    }


    public void ShowGuide()
    {
        StartCoroutine(WaitShowGuide(0.1f));
    }

    /// <summary>
    /// The wait starts with a fixed 1 second, whatever the argument. The argument is only the
    /// polling interval used while pieces are still tweening or unstable.
    /// </summary>
    IEnumerator WaitShowGuide (float time)
    {
        yield return new WaitForSeconds (1f);//等待初始化棋盘动画执行完成
        while (!GridManager.Instance().isAllPieceStopTweening() || !GridManager.Instance().IsAllPieceStable())
        {
            yield return new WaitForSeconds(time);
        }
        GuideManager.instance.ShowGuide();
    }

    /// <summary>
    /// 加积分
    /// </summary>
    public void showVictory()
    {
        GridManager.Instance().targetManager.GameWin();
        StartCoroutine(waitForVictory());
    }

    /// <summary>
    /// The delays are 0.15s, then 0.66s, then 1.4s, so the victory window opens about 2.21s after
    /// showVictory. The energy and combo counters are reset only after that window is requested.
    /// </summary>
    IEnumerator waitForVictory()
    {
        yield return new WaitForSeconds(0.15f);
        gamePanelAni.SetInteger("state", 1);
        yield return new WaitForSeconds(0.66f);
        GridManager.instance.createManager.GridHide();
        yield return new WaitForSeconds(1.4f);
        TSingleton<UIManager>.Singleton.ShowWindow("GameVictory");
        bgMask.gameObject.SetActive(true);
        TSingleton<ItemManager>.Singleton.rainbowCount = 0;
        TSingleton<ItemManager>.Singleton.useBombCount = 0;
    }
    /// <summary>
    /// 炸弹连击
    /// </summary>
    public void BombCombo()
    {
        if(TSingleton<ItemManager>.Singleton.useBombCount > 0 && GridManager.Instance().isAllPieceStopTweening() && GridManager.Instance().IsAllPieceStable())
        {
            if (TSingleton<ItemManager>.Singleton.useBombCount >= 2)
            {
                TSingleton<ItemManager>.Singleton.rainbowCount += 0.05f * (TSingleton<ItemManager>.Singleton.useBombCount - 1);
                TSingleton<ItemManager>.Singleton.useBombCount = 0;
            }
            else {
                TSingleton<ItemManager>.Singleton.useBombCount = 0;
            }
        }
    }

    public void UseChuiZi()
    {
        // While any guide step is active, the hammer is triggered only for guide id 22, with no
        // inventory check and no stats. Every other guide step ignores the tap.
        TableNewbieGuide curGuide = GuideManager.instance.curGuideCfg;
        if (curGuide != null) {

            if (curGuide.m_ID == 22) {
                GameItemManager.instance.onItemClick(0);
            }

        }else if(GameRecord.User.itemChuiziCount > 0)
        {
            GameItemManager.instance.onItemClick(0);
            UseHammerCount++;

            string levelname = GridManager.instance.level.levelname;
            Dictionary<StatEventParam, string> statParam = new Dictionary<StatEventParam, string>();
            statParam.Add(StatEventParam.Level, levelname);
            statParam.Add(StatEventParam.Item_Id, TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString());
            StatManager.instance.Event(StatEvent.Level_UseItem, statParam);
            StatManager.instance.Use(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), 1, TSingleton<TableDB>.Singleton.GoodsTable[1004].m_Price);
        }
        else {
            // With no hammers left, the buy window opens with buybomb set to 4. UseSwitch uses 5
            // for the same window.
            TSingleton<ItemManager>.Singleton.buybomb = 4;
            TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb");
            bgMask.gameObject.SetActive(true);
        }
    }

    public void UseSwitch()
    {
        if (GameRecord.User.itemSwitchCount > 0)
        {
            GameItemManager.instance.onItemClick(1);
        }
        else {
            TSingleton<ItemManager>.Singleton.buybomb = 5;
            TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb");
            bgMask.gameObject.SetActive(true);
        }
    }

    public void SoundSetting()
    {
        // Flips the sound-effect flag and swaps the button sprite to match. The flag lives on
        // PlayerData, so it is not tied to this panel.
        if(PlayerData.instance.isSoundOpen)
        {
            //音效关闭   
            PlayerData.instance.isSoundOpen = false;
            SoundButton.sprite = soundClose;
        }
        else if(!PlayerData.instance.isSoundOpen)
        {
            //音效打开
            PlayerData.instance.isSoundOpen = true;
            SoundButton.sprite = soundOpen;
        }
    }

    public void MusicSetting()
    {
        // Same toggle as SoundSetting, but it also stops or starts the music source right away.
        if(PlayerData.instance.IsMusicOpen)
        {
            //音乐关闭
            PlayerData.instance.IsMusicOpen = false;
            SoundManager.instance.music.Stop();
            MusiceButton.sprite = musicCloese;
        }
        else if(!PlayerData.instance.IsMusicOpen)
        {
            //音乐打开
            PlayerData.instance.IsMusicOpen = true;
            SoundManager.instance.music.Play();
            MusiceButton.sprite = musicOpen;
        }
    }

    public void OpenPause()
    {
        OpenSetting();
        bgMask.gameObject.SetActive(true);
        TSingleton<UIManager>.Singleton.ShowWindow("GamePause");
    }

    void CloseSetting()
    {
        // Only a left-click that starts outside every UI raycast target closes the popup. Clicks
        // on the popup itself leave it open.
        if (IsOpen)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!IsPointerOverGameObject())
                    OpenSetting();
            }
        }
    }

    /// <summary>
    /// Builds a pointer event at the current mouse position and raycasts it against every raycaster
    /// of the current EventSystem. Any hit at all counts as "over a GameObject".
    /// </summary>
    static bool IsPointerOverGameObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);

        return list.Count > 0;
    }

    public void OpenSetting()
    {
        // The sprite at index 0 is shown while settings are open, and index 1 while they are
        // closed.
        if(!IsOpen)
        {
            IsOpen = true;
            SettingImage.gameObject.SetActive(true);
            SettingButton.sprite = setSprite[0];
        }
        else if(IsOpen)
        {
            IsOpen = false;
            SettingImage.gameObject.SetActive(false);
            SettingButton.sprite = setSprite[1];
        }
    }

    /// <summary>
    /// 步数
    /// </summary>
    public void Step()
    {
        // Stores the step count in bushu. OnDataChange's STEP event later updates only the label
        // and leaves this field as it was.
        bushu = GridManager.instance.targetManager.getStep();
        BuShuText.text = bushu.ToString();
    }

    public void CloseGame()
    {
        StartCoroutine(waitForCloseGame());
    }

    /// <summary>
    /// The delays are 0.7s, then 1.8s, so the scene switch happens 2.5s after CloseGame. The
    /// background mask is hidden right away, unlike in the victory path.
    /// </summary>
    IEnumerator waitForCloseGame()
    {
        gamePanelAni.SetInteger("state", 1);
        bgMask.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.7f);
        GridManager.instance.createManager.GridHide();

        yield return new WaitForSeconds(1.8f);
        TSingleton<ItemManager>.Singleton.rainbowCount = 0;
        TSingleton<ItemManager>.Singleton.useBombCount = 0;
        TSingleton<Scene>.Singleton.EnterScene((int)SceneType.MainPanel, GameRecord.User.level);

    }

    /// <summary>
    /// 目标
    /// </summary>
    public void Target()
    {
        _strName.Clear();
        int i = 0;
        // Targets are laid out in dictionary order. Any beyond rqeTexts.Length are not shown, and
        // they are not added to _strName either.
        foreach (var target in GridManager.instance.targetManager.targetsDic)
        {
            if (i < rqeTexts.Length)
            {
                reqImages[i].gameObject.SetActive(true);
                rqeTexts[i].gameObject.SetActive(true);
                rqeTexts[i].text = target.Value.targetVal.ToString();
                _strName.Add(target.Key);

                reqImages[i].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(target.Key);
                // Keeps the sprite's aspect ratio at the slot width. For a 100-wide slot and an
                // 80×120 sprite, slotHeight is 120 × 100 / 80 = 150. Obstacle targets get 70% of
                // that, so 70×105.
                float slotWidth = reqRectTransform[i].sizeDelta.x;
                float w = reqImages[i].sprite.rect.width;
                float h = reqImages[i].sprite.rect.height;
                float slotHeight = (h * slotWidth) / w;
                if (Common.isStringObstacleTarget(target.Key))
                {
                    reqRectTransform[i].sizeDelta = new Vector2(slotWidth* 0.7f, slotHeight * 0.7f);
                }
                else
                {
                    reqRectTransform[i].sizeDelta = new Vector2(slotWidth, slotHeight);
                }
                // The popup icons and counts copy the slot just filled, so the intro popup matches
                // the goal bar.
                shoujiImage[i].gameObject.SetActive(true);
                shoujiImage[i].sprite = reqImages[i].sprite;
                shoujiText[i].text = rqeTexts[i].text;
                // The check mark is hidden on every show, so a replay starts with no goals marked.
                gouImage[i].gameObject.SetActive(false);
                i++;
            }
        }
    }

    void Activity()
    {
        if(PlayerData.instance.IsJuiceActiveOpen)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("JuiceFestival");
        }
    }

    /// <summary>
    /// Payloads need at least two entries. os[0] must be a boxed int, because it is unboxed with
    /// (int) before the enum cast. Any other boxed type throws.
    /// </summary>
    public void OnDataChange(params object[] os)
    {
        EditorModelPieceItem[] targets = GridManager.Instance().getLevelConfig().getTargetCopy();
        if (os.Length >= 2)
        {
            UILogicEventEnum eventType = (UILogicEventEnum)(int)os[0];//类型
            switch (eventType)
            {
                case UILogicEventEnum.ORDER:
                    // A "tree" piece gets no fly animation. For other pieces the slot index comes
                    // from the target manager's TargetNum, so that index must match the slot order
                    // Target() used. isFly set to true also suppresses the animation.
                    BasePiece orderInfo = os[1] as BasePiece;
                    if (orderInfo.name != "tree")
                    {
                        TargetNum mTargetNum = GridManager.Instance().targetManager.GetTargetNum(orderInfo.pieceColor);
                        if (mTargetNum.isFly != true)
                        {
                            //目标栏内图片飞行动画
                            PlayCollectAnim(orderInfo, reqImages[mTargetNum.index], mTargetNum.index);
                        }
                    }
                    break;
                case UILogicEventEnum.STEP:
                    // The label shows os[1] as it is.
                    BuShuText.text = os[1].ToString();
                    break;
                case UILogicEventEnum.UPDATE_ENGREY:
                    //能量条

                    LeanTween.value(nengliangImage.fillAmount, TSingleton<ItemManager>.Singleton.rainbowCount, 1 * TSingleton<ItemManager>.Singleton.rainbowCount).setOnUpdate((float val) =>
                    {
                        nengliangImage.fillAmount = val;
                    }).setEaseInOutSine();
                    break;
            }
        }
    }

    /// <summary>
    /// Spawns a pooled copy of the collected piece and flies it to the goal image, then updates the
    /// count and bounces the slot. The copy is created right away but starts moving only after the
    /// piece's delayCrushTime. "bear" pieces spawn by name instead of by color and use their own
    /// scale-and-shake sequence.
    /// </summary>
    void PlayCollectAnim(BasePiece piece, Image image, int index)
    {
        isShouJi = true;
        string strPoolPrefabName = piece.pieceColor;
        Vector3 curPos = piece.m_piece.transform.localPosition;
        // z is forced to -1 so the copy draws in front of the board.
        Vector3 pos = new Vector3(curPos.x, curPos.y, -1);
        GameObject effect = null;
        GameObject effectSJ = null;
        Vector3 targetPos = GetTargetPosition(image);
        int originalOrder = 0;
        GameObject newPiece = null;
        if (piece.pieceColor != "bear")
        {
            newPiece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(piece.pieceColor, PREFAB_TYPE.PIECE);
        }
        else {
            newPiece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(piece.name, PREFAB_TYPE.PIECE);
            SoundManager.instance.PlayAudio(46, 0);
        }
        pieceAnimations.Add(newPiece);
        newPiece.transform.localPosition = pos;
        SpriteRenderer spriteRender = newPiece.GetComponentInChildren<SpriteRenderer>();
        originalOrder = spriteRender.sortingOrder;
        // The copy's sorting order is raised to 10 during the flight. The callback restores the
        // old order before the object goes back to the pool, so a reused object does not keep the
        // raised order.
        spriteRender.sortingOrder = 10;
        Action callback = () =>
        {
            // Reads the remaining count from the target manager after the piece has landed. Its
            // string form is compared to "0", and a match hides the number and shows the check
            // mark.
            rqeTexts[index].text = GridManager.Instance().targetManager.GetTargetNum(piece.pieceColor).ToString();
            if (rqeTexts[index].text == "0")
            {
                rqeTexts[index].gameObject.SetActive(false);
                gouImage[index].gameObject.SetActive(true);
                SoundManager.instance.PlayAudio(44, 0);
            }
            onCollectAnimOver();
            if (effect != null)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
            }
            if (newPiece != null)
            {
                if (piece.pieceColor == "bear")
                {
                    SoundManager.instance.PlayAudio(10);
                }
                spriteRender.sortingOrder = originalOrder;
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(newPiece, PREFAB_TYPE.PIECE);
                pieceAnimations.Remove(newPiece);
                // The bounce is skipped while the image is still tweening, so several pieces
                // arriving close together do not stack bounces. The whole chain takes 0.08 + 0.1 +
                // 0.13 + 0.08 + 0.1 = 0.49s.
                if (!LeanTween.isTweening(image.gameObject))
                {
                    effectSJ = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_shoujigensui", PREFAB_TYPE.EFFECT);
                    effectSJ.transform.position = image.transform.position;
                    effectSJ.transform.SetParent(image.transform);
                    // The trail effect on the slot is returned to the pool after 30 frames.
                    FrameScheduler.Instance().add(30, () =>
                    {
                        TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effectSJ, PREFAB_TYPE.EFFECT);
                    });

                    LeanTween.scale(image.transform.gameObject, new Vector3(0.9f, 0.9f, 1), 0.08f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {

                        LeanTween.rotateZ(image.gameObject, 15, 0.1f).setOnComplete(() =>
                        {
                            LeanTween.rotateZ(image.gameObject, -12, 0.13f).setOnComplete(() =>
                            {
                                LeanTween.rotateZ(image.gameObject, 0, 0.08f).setOnComplete(() =>
                                {
                                    LeanTween.scale(image.transform.gameObject, new Vector3(1, 1, 1), 0.1f).setEase(LeanTweenType.easeOutBack);
                                });
                            });
                        });
                    });
                }
            }
        };
        LeanTween.delayedCall(piece.delayCrushTime, () =>
        {

            if (newPiece != null)
            {
                newPiece.transform.localScale = new Vector3(1, 1, 1);
                if (piece.pieceColor != "bear")
                {
                    // Normal pieces follow the Bezier path in 1s at linear speed. Meanwhile the
                    // scale grows to 1.5 over 0.3s and then eases to 0.8 over 0.7s, so the scale
                    // settles as the move ends.
                    LTBezierPath path = GetPieceFlyPath(newPiece.transform.localPosition, targetPos);
                    float time = 1f;//动画播放的速度
                    LeanTween.moveLocal(newPiece, path.pts, time).setEase(LeanTweenType.linear).setOnComplete(callback);
                    LeanTween.scale(newPiece, new Vector3(1.5f, 1.5f, 1.5f), 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                        LeanTween.scale(newPiece, new Vector3(0.8f, 0.8f, 0.8f), 0.7f).setEase(LeanTweenType.easeOutBack);
                    });
                }
                else
                {
                    // The bear chain runs scale 0.2s, then rotate 0.1s, rotate 0.1s and unrotate
                    // 0.1s, then a 0.5s move in world space, so it arrives about 1.0s after the
                    // delay.
                    LeanTween.scale(newPiece, new Vector3(1.5f, 1.5f, 1.5f), 0.2f).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        LeanTween.scale(newPiece, new Vector3(1.2f, 1.2f, 1.2f), 0.15f).setEase(LeanTweenType.linear);
                        LeanTween.rotateZ(newPiece, 20, 0.1f).setEase(LeanTweenType.linear).setOnComplete(() =>
                        {
                            LeanTween.scale(newPiece, new Vector3(1.8f, 1.8f, 1.8f), 0.2f).setEase(LeanTweenType.linear);
                            LeanTween.rotateZ(newPiece, -20, 0.1f).setEase(LeanTweenType.linear).setOnComplete(() =>
                            {
                                LeanTween.scale(newPiece, new Vector3(1.5f, 1.5f, 1.5f), 0.15f).setEase(LeanTweenType.linear);
                                LeanTween.rotateLocal(newPiece, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(() =>
                                {
                                    LeanTween.move(newPiece, targetPos, 0.5f).setOnComplete(callback);
                                    LeanTween.scale(newPiece, new Vector3(0.5f, 0.5f, 0.5f), 0.5f).setEase(LeanTweenType.linear);
                                });
                            });
                        });

                    });
                }
                // The follow effect is attached when the flight starts, and the callback returns
                // it to the pool.
                effect = EffectManager.playPieceCollectFollowEffect(newPiece);
            }
        });
    }

    LTBezierPath GetPieceFlyPath(Vector3 curPos, Vector3 targetPos)
    {
        // The control points pass to the right of whichever end is further right, by 1.5 ×
        // gapoffest. The upper control point is capped at 8 × gapoffest above the start, or at the
        // target height if that is lower. For example, with start (0,0), target (2,10) and
        // gapoffest g, the control x is 2 + 1.5g and the upper y is min(10, 8g).
        float posX = Mathf.Max(curPos.x, targetPos.x) + Constants.gapoffest * 1.5f;
        float posY = Mathf.Min(targetPos.y, curPos.y + 8f * Constants.gapoffest);
        Vector3 pos1 = new Vector3(posX, curPos.y + Constants.gapoffest, -1);
        Vector3 pos2 = new Vector3(posX, posY, -1);
        Vector3[] path = new Vector3[] { curPos, pos2, pos1, targetPos };
        return new LTBezierPath(path);
    }
    Vector3 GetTargetPosition(Image imgTarget)
    {
        // Converts world to screen and back with the same camera, which returns the image's world
        // x and y. z is then set to -1 to match the flying copies.
        Vector3 screenPos = ToolsFunctions.GetCurrentCamera().WorldToScreenPoint(imgTarget.transform.position);
        Vector3 worldPos = ToolsFunctions.GetCurrentCamera().ScreenToWorldPoint(screenPos);
        return new Vector3(worldPos.x, worldPos.y, -1);
    }
    void onCollectAnimOver()
    {
    }
}
