/*
 * Runs a story ("drama") window that lets the player start story tasks with energy, shows chapter
 * progress, lists open activities and plays daily reward and rewarded-video flows. OnShow resets
 * the click locks, builds the chapter header and progress bar, and opens tab 1. Opening tab 1
 * binds the TaskItems slots to the ids in GameRecord.User.currentPoint. A task click plays an
 * energy animation, then doTaskById moves the node into finishPoint, unlocks follow-up nodes and
 * closes the window. GoodsManager.isNewFinish and _newOpenID carry that result to the next show,
 * where CompleteAni animates the finished slot and the newly opened ones. Update drives the
 * progress fill, the rotating effect, tap-to-dismiss of the daily preview and the video cooldown
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

/// <summary>
/// Window controller; most fields are scene references wired in the inspector, and the index-based
/// arrays must have the sizes the methods below assume.
/// </summary>
public class WDrama : BaseWindow
{
    public Text dayText;
    public Image progressImage;
    public Text progressText;
    public Image rewardImage;


    public GameObject DayAward;
    public Image ChapterImage;
    //tab
    private bool isTexiaoRotate;
    /// <summary>
    /// Spun a little each frame by Update while isTexiaoRotate is set, which happens only while a
    /// claimed daily reward is on screen.
    /// </summary>
    public Image texiaoImage;
    /// <summary>
    /// Each of TabButton's listeners calls selectTab with its own index, and selectTab and
    /// changeContent read TabBackground, TabBackgroundMin, Arrow and TabContent at indices 0 to 2,
    /// so each of these arrays needs at least three entries.
    /// </summary>
    public Button[] TabButton;
    public Image[] TabBackground;
    public GameObject[] Arrow;
    public Image[] TabBackgroundMin;
    public GameObject[] TabContent;

    /// <summary>
    /// Task slots, filled in order from currentPoint; ids past the slot count are not displayed.
    /// </summary>
    public TaskItem[] TaskItems;

    private GameObject ActivityItem;//複製活動按鈕的對象
    /// <summary>
    /// Pre-placed activity objects that are switched on rather than instantiated: index 0 is used
    /// for ACTIVITY_TYPE.GOURMET and index 1 for ACTIVITY_TYPE.JUICE.
    /// </summary>
    public GameObject[] ActivityPrefab;
    public Transform ActivityScroContent;//滑動位置的Transform
    public GameObject ActivityRedPot;

    //動態按紐
    public Sprite[] trendsButtonSprite;
    /// <summary>
    /// Two sub-tab buttons; the selected one gets trendsButtonSprite[0] and the higher sibling
    /// index, so it draws on top of the other.
    /// </summary>
    public Button[] trendsButton;
    /// <summary>
    /// Indices 0 and 1 belong to the two trends buttons; index 2 is the panel shown when the player
    /// is not logged in to Facebook.
    /// </summary>
    public RectTransform[] TrendsContent;

    /// <summary>
    /// Six claim slots in a fixed order: gold, m_ChuiZiAward, m_ZhaDanAward, m_CaiHongAward,
    /// m_ZhaYaoAward, m_InfiniteStrength.
    /// </summary>
    public RewardItems[] rewardItems;
    public Transform GoldGroup;
    public Transform ItemsGroup;
    public GameObject jinbiFry;
    /// <summary>
    /// One image flies for all non-gold rewards; it carries the sprite of the last positive
    /// non-gold reward that showReward handled.
    /// </summary>
    public Image rewardFly;

    public GameObject GiftGroup;
    public GameObject giftFly;
    public GameObject GiftEffect;
    /// <summary>
    /// Shown by initMissions when the story has run out of nodes to offer.
    /// </summary>
    public GameObject OverWaitObj;

    /// <summary>
    /// Its Button is disabled during a task animation and re-enabled on every OnShow.
    /// </summary>
    public Image CloseImage;
    /// <summary>
    /// True from a task click until the window is shown again; it blocks both tab switching and
    /// further task clicks.
    /// </summary>
    private bool cancleClick;

    /// <summary>
    /// Set by startProgressTween after its delay and cleared by addProgress once the fill reaches
    /// targetProgress.
    /// </summary>
    private bool beginAdd;//開始增加百分比
    /// <summary>
    /// Fill fraction from 0 to 1, that is the chapter percentage divided by 100.
    /// </summary>
    private float targetProgress;//要達到的目標百分比

    /// <summary>
    /// Replaced with a new list on every OnShow by intiParams.
    /// </summary>
    private List<DramaActivityItem> activityList;//戲劇活動列表

    private const string chapterSpritePath = "Prefabs/Panel/Drama/ChapterSprite/";
    /// <summary>
    /// Folder that getSpriteByName loads task icon prefabs from.
    /// </summary>
    private const string taskSpritePath = "Prefabs/Panel/Drama/TaskSprite/";

    //每天獎勵
    public Button rewardButton;
    /// <summary>
    /// Preview panel for the chapter's daily reward, laid out by InitShowDaily and shown by
    /// ShowDaily.
    /// </summary>
    public GameObject showDailyReward;
    public Image showDailyImage;
    /// <summary>
    /// Six preview slots in the same order as rewardItems.
    /// </summary>
    public RewardItems[] showDailyItems;

    public GameObject WatchVideo;
    public Button watchButton;
    /// <summary>
    /// Index 0 is the usable video button sprite and index 1 the locked one.
    /// </summary>
    public Sprite[] _videoSprite;

    /// <summary>
    /// Becomes true only 0.1 s after the preview opens, so the press that opened it cannot also
    /// close it through the tap check in Update.
    /// </summary>
    private bool _isShowDaily;
    /// <summary>
    /// Handle kept so CloseDaily can stop the auto-hide coroutine.
    /// </summary>
    private Coroutine _showDailyRoutine;

    /// <summary>
    /// One task slot's widgets and bound story node; setOnclick registers its click handler once,
    /// and setInfo rebinds the node each time the list refreshes.
    /// </summary>
    [System.Serializable]
    public class TaskItem
    {
        public Image Icon;
        public Text Title;
        public Button DoIt;
        public Text Cost;
        public GameObject Item;

        /// <summary>
        /// Written only after a task of this slot has been started; CompleteAni compares it with
        /// the last finished id to find the slot that should play the completion animation.
        /// </summary>
        [HideInInspector]
        public int taskId;

        /// <summary>
        /// Current node for the slot; the click handler reads it at click time, so rebinding
        /// through setInfo needs no new listener.
        /// </summary>
        private TableStoryPoint info;
        private WDrama parent;

        /// <summary>
        /// Check mark shown on a completed slot; its position is also the starting point of the
        /// floating cost text.
        /// </summary>
        public Image gouImage;

        /// <summary>
        /// Cost text that floats up one unit after the energy animation, just before the task runs.
        /// </summary>
        public Text CostLinepower;

        /// <summary>
        /// Resets the slot to the default icon and the node's name and cost, and puts it in its
        /// idle state. The DoIt animator state is 1 when the player's energy covers the cost, else
        /// 0, and the user record is saved each time.
        /// </summary>
        public void setInfo(TableStoryPoint point, WDrama instance)
        {
            info = point;
            parent = instance;

            //沒有完成任務圖片
            Icon.sprite = parent.getSpriteByName("ImageDefult");

            Title.text = info.m_StoryName;
            Cost.text = info.m_UseLinePower.ToString();
            Item.SetActive(true);
            // Puts the cost text back at the check mark, because an earlier run left it one unit
            // higher.
            CostLinepower.transform.position = gouImage.transform.position;
            DoIt.enabled = true;

            // Equal energy counts as affordable, so a cost of 5 with exactly 5 energy gives state
            // 1.
            if (info.m_UseLinePower <= LinePower.instance.linePower)
            {
                DoIt.GetComponent<Animator>().SetInteger("state", 1);
            }
            else
            {
                DoIt.GetComponent<Animator>().SetInteger("state", 0);
            }
            Item.GetComponent<Animator>().SetInteger("state", 0);
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        /// <summary>
        /// Called once per slot from initButtonEvent during OnCreated, so each DoIt button gets one
        /// listener for the window's lifetime.
        /// </summary>
        public void setOnclick()
        {
            DoIt.onClick.AddListener(() =>
            {
                // Ignores clicks while another task's animation is running or the window is
                // closing.
                if (parent.cancleClick)
                    return;
                // Null until setInfo has bound a node to the slot.
                if (info != null)
                {
                    //統計
                    StatManager.instance.FirstEvent(StatEvent.FirstClick_Task);
                    StatManager.instance.Event(StatEvent.Click_Task);
                    if (GameRecord.User.OnDay == 7)
                    {
                        StatManager.instance.FirstEvent(StatEvent.Task_SevenDay);
                    }
                    // With too little energy the window closes and the "ClickGold" window opens,
                    // with map camera input turned off.
                    if (LinePower.instance.linePower < info.m_UseLinePower)
                    {
                        parent.Close();
                        TSingleton<UIManager>.Singleton.ShowWindow("ClickGold");
                        MapCamera.current.operable = false;
                    }
                    else
                    {
                        // While the energy animation runs, the close button and every task button
                        // are disabled and the tabs blocked, so the window cannot be closed and no
                        // second task can start before doTaskById runs.
                        parent.CloseImage.GetComponent<Button>().enabled = false;
                        parent.cancleClick = true;
                        DoIt.GetComponent<Animator>().SetInteger("state", 0);
                        for (int i = 0; i < parent.TaskItems.Length; i++)
                        {
                            parent.TaskItems[i].DoIt.enabled = false;
                        }
                        // Shared by every delayed callback below; each one spawns an effect and
                        // passes it straight to Fly, so the variable only ever holds the latest
                        // spawn.
                        GameObject linepower = null;
                        // Spawns one flying energy effect per point of cost, 0.1 s apart; a cost
                        // of 3 starts flights at 0, 0.1 and 0.2 s, and a cost of 0 spawns none.
                        for (int i = 0; i < info.m_UseLinePower; i++)
                        {
                            float time = 0.1f * i;
                            // A zero-distance, zero-duration moveZ whose delay is set afterwards
                            // acts here only as a timer for the callback.
                            LeanTween.moveZ(DoIt.gameObject, 0.0f, 0.0f).setOnComplete(delegate ()
                            {
                                linepower = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_LinePower_Fly", PREFAB_TYPE.EFFECT, 1);
                                linepower.transform.position = MainPanelControl.instance.LinepowerImage.transform.position;

                                linepower.transform.localScale = new Vector3(0.16f, 0.16f, 0.16f);
                                Fly(linepower, linepower.transform.position, DoIt.transform.position);
                            }).delay = time;
                        }
                        // For a cost of 3 the wait is 0.2 × 3 + 1 = 1.6 s, which covers the
                        // staggered 1 s flights; after it the button hides, the cost floats up for
                        // 0.5 s, and then the task runs.
                        if (info.m_UseLinePower > 0)
                        {
                            SoundManager.instance.PlayAudio(EFFECT.XIAOHAOTILIZHI);
                            LeanTween.moveZ(DoIt.gameObject, 0.0f, 0.2f * info.m_UseLinePower + 1f).setOnComplete(delegate ()
                            {
                                DoIt.gameObject.SetActive(false);
                                CostLinepower.gameObject.SetActive(true);
                                CostLinepower.text = info.m_UseLinePower.ToString();

                                LeanTween.move(CostLinepower.gameObject, new Vector3(CostLinepower.transform.position.x, CostLinepower.transform.position.y + 1f, 0), 0.5f).setOnComplete(delegate ()
                                {
                                    CostLinepower.gameObject.SetActive(false);

                                    // doTaskById closes the window; taskId is then recorded so
                                    // CompleteAni can find this slot on the next show.
                                    parent.doTaskById(info.m_ID);
                                    taskId = info.m_ID;
                                });
                            });
                        }
                        else
                        {
                            // A free task skips every animation and runs at once.
                            parent.doTaskById(info.m_ID);
                            taskId = info.m_ID;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Moves the effect along a four-point Bezier path bent by Constants.gapoffest for 1 s,
        /// then returns it to the pool.
        /// </summary>
        private void Fly(GameObject obj, Vector3 from, Vector3 to)
        {
            Vector3 p1 = new Vector3(to.x - Constants.gapoffest, to.y + 3f * Constants.gapoffest, 0);
            Vector3 p2 = new Vector3(to.x + Constants.gapoffest, from.y + Constants.gapoffest, 0);
            Vector3[] path = new Vector3[4] { from, p1, p2, to };
            LTBezierPath ltbPath = new LTBezierPath(path);

            float time = 1.0f;
            LeanTween.move(obj, ltbPath.pts, time).setOnComplete(delegate ()
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(obj, PREFAB_TYPE.EFFECT);
            });
        }
    }

    /// <summary>
    /// Click listeners are added here, not in OnShow, so repeated showings do not stack handlers.
    /// </summary>
    protected override void OnCreated()
    {
        base.OnCreated();
        initButtonEvent();
    }

    /// <summary>
    /// The daily preview is laid out from progressPlot as it stands at this point, not on each
    /// show.
    /// </summary>
    protected override void OnInited()
    {
        base.OnInited();
        InitShowDaily();
    }

    protected override void OnShow(params object[] param)
    {
        // For a Facebook-logged-in player, friend info is requested each time the window opens.
        if (LoginGame.instance.isFBLogin())
        {
            LoginGame.instance.OnClickFriendsInfo();
        }

        GiftGroup.gameObject.SetActive(false);
        GiftEffect.gameObject.SetActive(false);
        // Clears the locks that a task click leaves set, so a window reopened after a task is
        // usable again.
        CloseImage.GetComponent<Button>().enabled = true;
        cancleClick = false;
        isTexiaoRotate = false;
        texiaoImage.gameObject.SetActive(false);
        // Order matters: activityList must exist before tab 2 can fill it, and initCommon puts
        // node 1 into an empty currentPoint before selectTab(1) binds the task slots from it.
        intiParams();

        initCommon();

        selectTab(1);

        initTrendsButton();
        // The pending guide step is shown 0.5 s later, only when it belongs to the drama scene and
        // has m_GuideType 1.
        if (!PlayerData.instance.IsFinishGuide)
        {
            Table<TableNewbieGuide> table = TSingleton<TableDB>.Singleton.NewbieGuideTable;
            if (table.ContainsRow(PlayerData.instance.GuideId))
            {
                TableNewbieGuide info = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
                if (info != null)
                {
                    if (GuideManager.instance.curGuideCfg.m_Scene == (byte)GUIDE_SCENE.DRAMA
                        && GuideManager.instance.curGuideCfg.m_GuideType == 1)
                    {
                        StartCoroutine(GuideManager.instance.WaitShowGuide(0.5f));
                    }
                }
            }
        }
        // The main panel mask stays on while the window is open; waitForClose turns it off.
        MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
        MainPanelControl.instance.DramaRed.gameObject.SetActive(false);

        // The video offer is only set up for players above level 5.
        if(GameRecord.User.level > 5)
        {
            ShowVideo();
        }
    }

    private void Update()
    {
        if (beginAdd)
            addProgress();
        if (isTexiaoRotate)
        {
            texiaoImage.transform.Rotate(Vector3.back * 1.5f);
        }
        // While the preview is open, any left-button press or tap closes it early.
        if(_isShowDaily && Input.GetMouseButtonDown(0))
        {
            CloseDaily();
        }
        // The cooldown is polled every frame only while video watching is locked.
        if (!PlayerData.instance.IsWatchVideo)
            WatchVideoTime();
    }

    /// <summary>
    /// Hides the whole video widget when no ad is loaded or no views remain. Otherwise the button
    /// is usable only when IsWatchVideo is set and views remain.
    /// </summary>
    private void ShowVideo()
    {
        if (AdManager.instance.HasVideo("BqvhIS3mYS5jKQkVIB0"))
        {
            WatchVideo.gameObject.SetActive(true);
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
            if(PlayerData.instance.WatchVideoCount <= 0)
            {
                WatchVideo.gameObject.SetActive(false);
            }
        }
        else
        {
            WatchVideo.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// On a rewarded view it starts a 2-minute cooldown, spends one view and adds row 15's
    /// m_GoldAward from ActivityTable to silver.
    /// </summary>
    public void Watch()
    {
        AdShowCallback callback = new AdShowCallback();
        callback.onRewardSuccess = (str) =>
        {
            // Stored as text in the current culture and read back with DateTime.Parse in
            // WatchVideoTime.
            PlayerData.instance.WatchVideoTime = System.DateTime.Now.AddMinutes(2).ToString();
            PlayerData.instance.IsWatchVideo = false;
            PlayerData.instance.WatchVideoCount--;
            watchButton.GetComponent<Image>().sprite = _videoSprite[1];
            GameRecord.User.silver += TSingleton<TableDB>.Singleton.ActivityTable[15].m_GoldAward;
            watchButton.enabled = false;
        };
        AdManager.instance.ShowAd("BqvhIS3mYS5jKQkVIB0", callback);
    }
    /// <summary>
    /// Called from Update only while IsWatchVideo is false.
    /// </summary>
    private void WatchVideoTime()
    {
        // This is the time left until the stored next-allowed moment. Zero or more keeps the
        // button locked. Once it is past, the button unlocks if views remain and IsWatchVideo
        // turns back on, which stops these per-frame checks.
        double time = (System.DateTime.Parse(PlayerData.instance.WatchVideoTime) - System.DateTime.Now).TotalSeconds;
        if (time >= 0)
        {
            watchButton.enabled = false;
            PlayerData.instance.IsWatchVideo = false;
        }
        else
        {
            watchButton.enabled = PlayerData.instance.WatchVideoCount > 0;
            PlayerData.instance.IsWatchVideo = true;
        }
    }

    /// <summary>
    /// Looks up the daily reward row for the chapter of progressPlot and shows one preview slot per
    /// positive reward. The background is then resized and moved to fit the count; nothing is set
    /// up once the drama is finished.
    /// </summary>
    private void InitShowDaily()
    {
        if(PlayerData.instance.IsFinishDrama)
        {
            rewardButton.enabled = false;
            return;
        }
        if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(GameRecord.User.progressPlot))
        {
            // Counts how many reward slots are shown.
            int id = 0;
            // Background x position for 1 to 6 shown slots, read as pos[count - 1].
            float[] pos = { -60f, -120f, -175f, -228f, -280, -340 };
            int chapter = TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_Chapter;
            if (TSingleton<TableDB>.Singleton.DailyRewardTable.ContainsRow(chapter))
            {
                TableDailyReward tableDaily = TSingleton<TableDB>.Singleton.DailyRewardTable[chapter];
                for(int i = 0; i < showDailyItems.Length; i++)
                {
                    showDailyItems[i].itemsObj.SetActive(false);
                }

                if(tableDaily.m_GoldAward > 0)
                {
                    showDailyItems[0].itemsObj.SetActive(true);
                    showDailyItems[0].itemsText.text = tableDaily.m_GoldAward.ToString();
                    id++;
                }
                if(tableDaily.m_ChuiZiAward > 0)
                {
                    showDailyItems[1].itemsObj.SetActive(true);
                    showDailyItems[1].itemsText.text = tableDaily.m_ChuiZiAward.ToString();
                    id++;
                }
                if (tableDaily.m_ZhaDanAward > 0)
                {
                    showDailyItems[2].itemsObj.SetActive(true);
                    showDailyItems[2].itemsText.text = tableDaily.m_ZhaDanAward.ToString();
                    id++;
                }
                if (tableDaily.m_CaiHongAward > 0)
                {
                    showDailyItems[3].itemsObj.SetActive(true);
                    showDailyItems[3].itemsText.text = tableDaily.m_CaiHongAward.ToString();
                    id++;
                }
                if (tableDaily.m_ZhaYaoAward > 0)
                {
                    showDailyItems[4].itemsObj.SetActive(true);
                    showDailyItems[4].itemsText.text = tableDaily.m_ZhaYaoAward.ToString();
                    id++;
                }
                if (tableDaily.m_InfiniteStrength > 0)
                {
                    showDailyItems[5].itemsObj.SetActive(true);
                    showDailyItems[5].itemsText.text = tableDaily.m_InfiniteStrength.ToString();
                    id++;
                }
                // Width is 110 per slot plus 100, so three rewards give 430 wide at x = pos[2] =
                // -175. With no rewards the width is 100 and the position is left unchanged.
                showDailyImage.rectTransform.sizeDelta = new Vector2(110 * id + 100, showDailyImage.rectTransform.sizeDelta.y);
                if(id > 0)
                {
                    showDailyImage.rectTransform.localPosition = new Vector3(pos[id - 1], showDailyImage.rectTransform.localPosition.y, showDailyImage.rectTransform.localPosition.z);
                }
            }
        }
    }

    /// <summary>
    /// Opens the preview for about 2.6 s unless a tap closes it first.
    /// </summary>
    public void ShowDaily()
    {
        _showDailyRoutine = StartCoroutine(waitForShow());
    }

    /// <summary>
    /// Early close from Update; it undoes what waitForShow set.
    /// </summary>
    private void CloseDaily()
    {
        showDailyReward.gameObject.SetActive(false);
        rewardButton.enabled = true;
        _isShowDaily = false;
        // Only the preview's auto-hide is stopped; the window's other coroutines run on.
        StopCoroutine(_showDailyRoutine);
    }

    private IEnumerator waitForShow()
    {
        // Disabled while the preview is open so the coroutine cannot be started twice.
        rewardButton.enabled = false;
        showDailyReward.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        _isShowDaily = true;

        yield return new WaitForSeconds(2.5f);

        showDailyReward.gameObject.SetActive(false);
        rewardButton.enabled = true;
        _isShowDaily = false;
    }

    /// <summary>
    /// Starts the close animation; the window is torn down 0.33 s later.
    /// </summary>
    public void Close()
    {
        StartCoroutine(waitForClose());
    }

    /// <summary>
    /// Sets the window animator to state 1, drops the mask right away, and after 0.33 s calls
    /// OnDestroy and then MainPanelControl.DesActiveHit.
    /// </summary>
    IEnumerator waitForClose()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.33f);
        this.OnDestroy();
        MainPanelControl.instance.DesActiveHit();
    }

    /// <summary>
    /// Gives each showing a new, empty activity list.
    /// </summary>
    private void intiParams()
    {
        activityList = new List<DramaActivityItem>();
    }

    /// <summary>
    /// 初始化動態按鈕
    /// </summary>
    private void initTrendsButton()
    {
        trendsButton[0].GetComponent<Image>().sprite = trendsButtonSprite[0];
        trendsButton[1].GetComponent<Image>().sprite = trendsButtonSprite[1];
        trendsButton[0].transform.SetSiblingIndex(1);
        trendsButton[1].transform.SetSiblingIndex(0);
        for (int i = 0; i < TrendsContent.Length; i++)
        {
            TrendsContent[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < trendsButton.Length; i++)
        {
            trendsButton[i].enabled = false;
        }
        if (LoginGame.instance.isFBLogin())
        {
            TrendsContent[2].gameObject.SetActive(false);
            TrendsContent[0].gameObject.SetActive(true);
            for (int i = 0; i < trendsButton.Length; i++)
            {
                // Copies the loop index so each lambda captures its own value instead of the
                // shared loop variable.
                int tab = i;
                trendsButton[i].enabled = true;
                trendsButton[i].onClick.AddListener(() =>
                {
                    SelectTrends(tab);
                });
            }
        }
        else
        {
            TrendsContent[2].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// After a successful login the trends area is rebuilt, which enables the sub-tabs.
    /// </summary>
    public void LoginFB()
    {
        Debug.Log("登陆fb");
        LoginGame.instance.Login(() => {
            initTrendsButton();
        });
    }
    /// <summary>
    /// Indices 0 and 1 swap the button sprites and draw order; any valid index then shows only its
    /// own content panel.
    /// </summary>
    private void SelectTrends(int _tab)
    {
        for (int i = 0; i < TrendsContent.Length; i++)
        {
            TrendsContent[i].gameObject.SetActive(false);
        }
        if (_tab == 0)
        {
            trendsButton[0].GetComponent<Image>().sprite = trendsButtonSprite[0];
            trendsButton[1].GetComponent<Image>().sprite = trendsButtonSprite[1];
            trendsButton[0].transform.SetSiblingIndex(1);
            trendsButton[1].transform.SetSiblingIndex(0);

        }
        if (_tab == 1)
        {
            trendsButton[0].GetComponent<Image>().sprite = trendsButtonSprite[1];
            trendsButton[1].GetComponent<Image>().sprite = trendsButtonSprite[0];
            trendsButton[0].transform.SetSiblingIndex(0);
            trendsButton[1].transform.SetSiblingIndex(1);
        }
        TrendsContent[_tab].gameObject.SetActive(true);
    }

    /// <summary>
    /// 初始化按鈕事件
    /// </summary>
    void initButtonEvent()
    {
        for (int i = 0; i < TabButton.Length; i++)
        {
            // Per-iteration copy so each lambda gets its own tab index.
            int tab = i;
            TabButton[i].onClick.AddListener(() =>
            {
                if (!cancleClick)
                    selectTab(tab);
            });
        }
        for (int i = 0; i < TaskItems.Length; i++)
        {
            TaskItems[i].setOnclick();
        }
    }

    //覆蓋每次登入更新一次
    void initCommon()
    {
        List<int> list = GameRecord.User.currentPoint;
        if (list.Count == 0)
        {
            // Mutates the saved record, so a player with no current node is given node 1; a first
            // node in chapter 3 then shows "Day3".
            list.Add(1);
        }
        int chapter = TSingleton<TableDB>.Singleton.StoryPointTable[list[0]].m_Chapter;
        dayText.text = string.Format("Day{0}", chapter);
        setChapterPic("Chapter1");

        setProgress();
    }

    //初始化任務
    void initMissions()
    {
        if (PlayerData.instance.IsFinishDrama)
        {
            for (int i = 0; i < TaskItems.Length; i++)
            {
                TaskItems[i].Item.SetActive(false);
            }
            OverWaitObj.SetActive(true);
            // A nonzero first unlock id means the end node now leads somewhere, so the finished
            // state is cleared.
            if (TSingleton<TableDB>.Singleton.StoryPointTable[PlayerData.instance.IntFinishDrama].m_UnlockId[0] > 0)
            {
                PlayerData.instance.IsFinishDrama = false;
                OverWaitObj.SetActive(false);
            }
            else return;
        }
        if (!TSingleton<GoodsManager>.Singleton.isNewFinish)
        {
            List<int> tempList = GameRecord.User.currentPoint;
            for (int i = 0; i < TaskItems.Length; i++)
            {
                TaskItems[i].Item.SetActive(false);
                TaskItems[i].gouImage.gameObject.SetActive(false);
                TaskItems[i].DoIt.gameObject.SetActive(true);
                // A slot stays hidden when currentPoint has no entry for it or the id is not in
                // the table.
                if (i < tempList.Count)
                {
                    if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(tempList[i]))
                    {
                        TaskItems[i].setInfo(TSingleton<TableDB>.Singleton.StoryPointTable[tempList[i]], this);
                    }
                }
            }
        }
        else
        {
            StartCoroutine(CompleteAni());
        }
    }

    /// <summary>
    /// Marks the slot whose taskId equals the last finished id with a check mark, then plays its
    /// state-2 animation after 0.8 s. About 0.33 s later it rebinds every slot from currentPoint
    /// and plays state 1 on ids that are listed in _newOpenID.
    /// </summary>
    IEnumerator CompleteAni()
    {
        List<int> tempList = GameRecord.User.currentPoint;
        if (GameRecord.User.finishPoint.Count > 0)
        {
            for (int i = 0; i < TaskItems.Length; i++)
            {
                // Relies on taskId surviving from the click that finished the task, since each
                // slot's TaskItem is kept on the window.
                if (TaskItems[i].taskId == GameRecord.User.finishPoint[GameRecord.User.finishPoint.Count - 1])
                {
                    TaskItems[i].setInfo(TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.finishPoint[GameRecord.User.finishPoint.Count - 1]], this);
                    TaskItems[i].gouImage.gameObject.SetActive(true);
                    TaskItems[i].DoIt.gameObject.SetActive(false);
                }
            }
            yield return new WaitForSeconds(0.8f);
            for (int i = 0; i < TaskItems.Length; i++)
            {
                if (TaskItems[i].taskId == GameRecord.User.finishPoint[GameRecord.User.finishPoint.Count - 1])
                {
                    TaskItems[i].Item.GetComponent<Animator>().SetInteger("state", 2);
                }
            }
        }
        yield return new WaitForSeconds(0.333f);
        for (int i = 0; i < TaskItems.Length; i++)
        {
            TaskItems[i].Item.SetActive(false);
            TaskItems[i].gouImage.gameObject.SetActive(false);
            TaskItems[i].DoIt.gameObject.SetActive(true);
            if (i < tempList.Count)
            {
                if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(tempList[i]))
                {
                    TaskItems[i].setInfo(TSingleton<TableDB>.Singleton.StoryPointTable[tempList[i]], this);
                    for (int j = 0; j < TSingleton<GoodsManager>.Singleton._newOpenID.Count; j++)
                    {
                        if (TSingleton<GoodsManager>.Singleton._newOpenID[j] == tempList[i])
                        {
                            TaskItems[i].Item.GetComponent<Animator>().SetInteger("state", 1);
                        }
                    }
                }
            }
        }
        // Cleared last, so the next time the task tab opens it uses the plain rebuild.
        TSingleton<GoodsManager>.Singleton.isNewFinish = false;
    }

    //清除活動列表
    void clearActivityList()
    {
        if (this.activityList != null && this.activityList.Count > 0)
        {
            for (int i = 0; i < this.activityList.Count; i++)
            {
                DramaActivityItem obj = this.activityList[i];
                obj.gameObject.SetActive(false);
            }
            this.activityList.Clear();
        }
    }

    #region 初始活动列表
    //初始活动列表
    void initActivity()
    {
        PlayerData.instance.ActivityRed = false;
        ActivityRedPot.SetActive(false);
        TSingleton<UIManager>.Singleton.OnDataChange("MainPanel", "HideRed", false);
        clearActivityList();
        if (PlayerData.instance.IsFoodActiveOpen)
        {
            createActivity(ACTIVITY_TYPE.GOURMET, 0);
        }
        if (PlayerData.instance.IsJuiceActiveOpen)
        {
            createActivity(ACTIVITY_TYPE.JUICE, 1);
        }

    }

    //創建活動
    void createActivity(ACTIVITY_TYPE type, int activityId)
    {
        ActivityPrefab[activityId].SetActive(true);
        DramaActivityItem item = ActivityPrefab[activityId].GetComponent<DramaActivityItem>();
        item.setInfo(type);
        activityList.Add(item);
    }
    #endregion

    #region 處理進度
    //獲取當前劇情
    void setProgress()
    {
        // currentProgress is the percentage already shown. chapterProgress is the sum of m_SingleProgress
        // over finished nodes in the chapter of the first current node. For example, finished
        // nodes worth 20 and 15 give 35.
        int finish = GameRecord.User.currentProgress;
        if (GameRecord.User.currentPoint.Count > 0)
        {
            int id = GameRecord.User.currentPoint[0];
            int chapter = TSingleton<TableDB>.Singleton.StoryPointTable[id].m_Chapter;
            int chapterProgress = 0;
            for (int i = 0; i < GameRecord.User.finishPoint.Count; i++)
            {
                if (TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.finishPoint[i]].m_Chapter == chapter)
                {
                    chapterProgress += TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.finishPoint[i]].m_SingleProgress;
                }
            }

            // A stored value above the chapter total, as after moving into a new chapter with no
            // finished nodes, restarts the bar from 0.
            if (finish > chapterProgress)
            {
                finish = 0;
                GameRecord.User.currentProgress = 0;
            }
            
            progressImage.fillAmount = finish / 100f;
            progressText.text = finish + "%";

            // The new total is saved at once; with a stored 20 and a total of 35 the bar starts at
            // 0.20 and, after 0.5 s, fills to 0.35 at 0.005 per frame, about 30 frames.
            if (finish < chapterProgress)
            {
                targetProgress = chapterProgress / 100f;
                GameRecord.User.currentProgress = chapterProgress;
                StartCoroutine(startProgressTween());
            }

        }
    }

    /// <summary>
    /// Spends the node's energy, makes it the current plot point and moves it from currentPoint to
    /// finishPoint. It also adds each unlocked node whose premises are all finished, loads the
    /// story character and closes the window; unknown ids do nothing.
    /// </summary>
    void doTaskById(int id)
    {
        if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(id))
        {
            TableStoryPoint point = TSingleton<TableDB>.Singleton.StoryPointTable[id];
            LinePower.instance.UseLinePower(point.m_UseLinePower);
            GameRecord.User.progressPlot = point.m_ID;
            GameRecord.User.currentPoint.Remove(point.m_ID);
            // A node finished before is not added again and does not start a new completion
            // animation.
            if (!GameRecord.User.finishPoint.Contains(point.m_ID))
            {
                GameRecord.User.finishPoint.Add(point.m_ID);
                TSingleton<GoodsManager>.Singleton.isNewFinish = true;
                TSingleton<GoodsManager>.Singleton._newOpenID.Clear();
            }

            // Reset to true at the end of each pass so one node's missing premise does not block
            // the next.
            bool addcheck = true;
            int[] unlockIds = point.m_UnlockId;
            for (int i = 0; i < unlockIds.Length; i++)
            {
                // An unlocked node whose own first unlock id is 0 is an end node; it marks the
                // drama finished and is stored for initMissions to check later.
                if(TSingleton<TableDB>.Singleton.StoryPointTable[unlockIds[i]].m_UnlockId[0] == 0)
                {
                    PlayerData.instance.IsFinishDrama = true;
                    PlayerData.instance.IntFinishDrama = unlockIds[i];
                }
                int[] premiseIds = TSingleton<TableDB>.Singleton.StoryPointTable[unlockIds[i]].m_PremisId;
                for (int m = 0; m < premiseIds.Length; m++)
                {
                    if (!GameRecord.User.finishPoint.Contains(premiseIds[m]))
                    {
                        addcheck = false;
                    }
                }
                // With premises {4, 5} and only 4 finished the node stays locked; a later call
                // whose unlock list holds it adds it once both are finished.
                if (addcheck)
                {
                    GameRecord.User.currentPoint.Add(unlockIds[i]);
                    TSingleton<GoodsManager>.Singleton._newOpenID.Add(unlockIds[i]);
                }
                addcheck = true;
            }


            MapObjectManager.instance.LoadStoryPersonWithStoryID(GameRecord.User.progressPlot);
            Close();
        }
    }

    /// <summary>
    /// Delays the fill by 0.5 s so the bar is seen at its old value first.
    /// </summary>
    private IEnumerator startProgressTween()
    {
        yield return new WaitForSeconds(0.5f);
        beginAdd = true;
    }


    /// <summary>
    /// Loads a prefab from taskSpritePath and returns the sprite of its Image component, so each
    /// icon is stored as a prefab rather than a bare sprite.
    /// </summary>
    Sprite getSpriteByName(string name)
    {
        string path = string.Format("{0}{1}", taskSpritePath, name);
        GameObject obj = Resources.Load(path, typeof(GameObject)) as GameObject;
        return obj.GetComponent<Image>().sprite;
    }

    /// <summary>
    /// Shows the m_NewMenu image of the node after the current plot point, so progressPlot 7 reads
    /// row 8, which must exist.
    /// </summary>
    void setChapterPic(string name)
    {
        ChapterImage.sprite = TSingleton<RTexture>.Singleton.LoadCharacterSprite(TSingleton<TableDB>.Singleton.StoryPointTable[(GameRecord.User.progressPlot + 1)].m_NewMenu);
    }

    #endregion
    /// <summary>
    /// Fills 0.005 per frame, so it can pass the target by less than one step; the text shows the
    /// saved target percentage the whole time.
    /// </summary>
    private void addProgress()
    {
        if (progressImage.fillAmount < targetProgress)
        {
            progressImage.fillAmount += 0.005f;
            progressText.text = GameRecord.User.currentProgress + "%";
        }
        else
        {
            beginAdd = false;
        }
    }

    /// <summary>
    /// Hides every tab panel before changeContent shows one.
    /// </summary>
    void hideContents()
    {
        for (var i = 0; i < TabContent.Length; i++)
        {
            TabContent[i].gameObject.SetActive(false);
        }
    }

    #region 切换标签

    /// <summary>
    /// 切换标签
    /// </summary>
    /// <param name="_tab"></param>
    private void selectTab(int _tab)
    {
        if (_tab == 0)
        {
            TabBackground[0].enabled = true;
            TabBackgroundMin[0].gameObject.SetActive(false);

            TabBackground[1].enabled = false;
            TabBackgroundMin[1].gameObject.SetActive(true);

            TabBackground[2].enabled = false;
            TabBackgroundMin[2].gameObject.SetActive(true);
            Arrow[0].SetActive(true);
            Arrow[1].SetActive(false);
            Arrow[2].SetActive(false);
        }

        if (_tab == 1)
        {
            TabBackground[0].enabled = false;
            TabBackgroundMin[0].gameObject.SetActive(true);

            TabBackground[1].enabled = true;
            TabBackgroundMin[1].gameObject.SetActive(false);

            TabBackground[2].enabled = false;
            TabBackgroundMin[2].gameObject.SetActive(true);
            Arrow[0].SetActive(false);
            Arrow[1].SetActive(true);
            Arrow[2].SetActive(false);
        }

        if (_tab == 2)
        {
            TabBackground[0].enabled = false;
            TabBackgroundMin[0].gameObject.SetActive(true);

            TabBackground[1].enabled = false;
            TabBackgroundMin[1].gameObject.SetActive(true);

            TabBackground[2].enabled = true;
            TabBackgroundMin[2].gameObject.SetActive(false);
            Arrow[0].SetActive(false);
            Arrow[1].SetActive(false);
            Arrow[2].SetActive(true);
        }


        TabBackground[0].SetNativeSize();
        TabBackground[1].SetNativeSize();
        TabBackground[2].SetNativeSize();
        changeContent(_tab);
    }

    /// <summary>
    /// 改变内容
    /// </summary>
    /// <param name="_tab"></param>
    private void changeContent(int _tab)
    {
        // 隐藏所有内容布局
        hideContents();
        switch (_tab)
        {
            case 0:
                TabContent[0].SetActive(true);
                break;
            case 1:
                TabContent[1].SetActive(true);
                initMissions();
                break;
            case 2:
                TabContent[2].SetActive(true);
                initActivity();
                break;
            case 3:
                break;
        }
    }

    #endregion

    /// <summary>
    /// Mirrors the stored activity red-dot flag onto the badge.
    /// </summary>
    private void checkActivity()
    {
        ActivityRedPot.SetActive(PlayerData.instance.ActivityRed);
    }

    //初始化獎勵(入口)
    public void InitReward(int dayId)
    {
        // Stored for showReward and waitTime, which both use it as the DailyRewardTable row.
        _dayId = dayId;
        giftFly.gameObject.SetActive(true);
        giftFly.transform.position = rewardImage.transform.position;
        // The gift flies toward the world origin while it grows to three times its size over 1 s;
        // the group and effect then play for 0.9 s and 0.6 s before the reward list appears.
        RewardFly(giftFly, rewardImage.transform.position, Vector3.zero);
        LeanTween.scale(giftFly, new Vector3(3, 3, 3), 1f).setOnComplete(() =>
        {
            giftFly.gameObject.SetActive(false);
            GiftGroup.gameObject.SetActive(true);
            DayAward.gameObject.SetActive(true);
            GiftGroup.GetComponent<Animator>().SetInteger("state", 0);
            // Zero-distance moveZ calls serve only as timers for the following steps.
            LeanTween.moveZ(GiftGroup, 0, 0.9f).setOnComplete(() =>
            {
                GiftEffect.gameObject.SetActive(true);
                LeanTween.moveZ(GiftGroup, 0, 0.6f).setOnComplete(() =>
                {
                    GiftEffect.gameObject.SetActive(false);
                    GiftGroup.gameObject.SetActive(false);
                    showReward();
                    isTexiaoRotate = true;
                    texiaoImage.gameObject.SetActive(true);
                });
            }); 
        });
    }

    //獎勵內容
    void showReward()
    {
        // Hides all claim slots, then shows one per positive entry in row _dayId, using sprites
        // from RewardImageTable row 1. Gold goes in GoldGroup and every other reward in
        // ItemsGroup.
        GoldGroup.gameObject.SetActive(false);
        ItemsGroup.gameObject.SetActive(false);
        DayAward.GetComponent<Button>().enabled = true;

        for (int i = 0; i < rewardItems.Length; i++)
        {
            rewardItems[i].gameObject.SetActive(false);
        }

        if(_dayId == 0)
        {
            Debug.Log("Open  _dayId: " + _dayId);
        }
        TableDailyReward info = TSingleton<TableDB>.Singleton.DailyRewardTable[_dayId];
        TableRewardImage rewardImageInfo = TSingleton<TableDB>.Singleton.RewardImageTable[1];

        if (info.m_GoldAward > 0)
        {
            GoldGroup.gameObject.SetActive(true);
            rewardItems[0].itemsObj.SetActive(true);
            rewardItems[0].itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardGold);
            rewardItems[0].itemsText.text = info.m_GoldAward.ToString();
            rewardItems[0].itemsImage.enabled = true;
            rewardItems[0].itemsText.enabled = true;
        }
        if (info.m_ChuiZiAward > 0)
        {
            ItemsGroup.gameObject.SetActive(true);
            rewardItems[1].itemsObj.SetActive(true);
            rewardItems[1].itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardHammer);
            rewardItems[1].itemsText.text = info.m_ChuiZiAward.ToString();
            // Each later positive item overwrites this sprite, so the flying image shows the last
            // one in this order.
            rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardHammer);
        }

        if (info.m_ZhaDanAward > 0)
        {
            ItemsGroup.gameObject.SetActive(true);
            rewardItems[2].itemsObj.SetActive(true);
            rewardItems[2].itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardBomb);
            rewardItems[2].itemsText.text = info.m_ZhaDanAward.ToString();
            rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardBomb);
        }

        if (info.m_CaiHongAward > 0)
        {
            ItemsGroup.gameObject.SetActive(true);
            rewardItems[3].itemsObj.SetActive(true);
            rewardItems[3].itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardRainbow);
            rewardItems[3].itemsText.text = info.m_CaiHongAward.ToString();
            rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardRainbow);
        }

        if (info.m_ZhaYaoAward > 0)
        {
            ItemsGroup.gameObject.SetActive(true);
            rewardItems[4].itemsObj.SetActive(true);
            rewardItems[4].itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardSalute);
            rewardItems[4].itemsText.text = info.m_ZhaYaoAward.ToString();
            rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardSalute);
        }

        if (info.m_InfiniteStrength > 0)
        {
            ItemsGroup.gameObject.SetActive(true);
            rewardItems[5].itemsObj.SetActive(true);
            rewardItems[5].itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardInfiniteStrength);
            rewardItems[5].itemsText.text = info.m_InfiniteStrength.ToString();
            rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardImageInfo.m_RewardInfiniteStrength);
        }
    }

    /// <summary>
    /// Disables the claim button first so the reward cannot be granted twice, then stops the effect
    /// and starts the payout.
    /// </summary>
    public void CloseReward()
    {
        DayAward.GetComponent<Button>().enabled = false;
        isTexiaoRotate = false;
        texiaoImage.gameObject.SetActive(false);

        StartCoroutine(waitTime());
    }
    /// <summary>
    /// Daily reward row chosen by InitReward.
    /// </summary>
    private int _dayId;
    /// <summary>
    /// Plays the fly-away animation and, 0.25 s later, sends coins toward the gold icon and one
    /// item image toward StartImage. After 1 s more it pulses the HUD icons, credits every amount,
    /// saves and hides the reward panel.
    /// </summary>
    private IEnumerator waitTime()
    {
        DayAward.GetComponent<Animator>().SetBool("isFly", true);

        if (_dayId == 0)
        {
            Debug.Log("Close  _dayId: " + _dayId);
        }
        TableDailyReward reward = TSingleton<TableDB>.Singleton.DailyRewardTable[_dayId];
        yield return new WaitForSeconds(0.25f);
        // Fixed at five coins, matching the spawn and despawn loops.
        GameObject[] gold = new GameObject[5];
        if (reward.m_GoldAward > 0)
        {
            rewardItems[0].itemsImage.enabled = false;
            rewardItems[0].itemsText.enabled = false;
            // The last coin starts 0.2 s in, so every 0.8 s flight has ended before the 1 s wait
            // below is over.
            for (int i = 0; i < 5; i++)
            {
                gold[i] = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly", PREFAB_TYPE.EFFECT, 1);
                gold[i].transform.position = rewardItems[0].itemsImage.transform.position;
                RewardFly(gold[i].gameObject, gold[i].transform.position, MainPanelControl.instance.GoldImage.transform.position);
                yield return new WaitForSeconds(0.05f);
            }
        }
        if (reward.m_ChuiZiAward > 0 || reward.m_ZhaDanAward > 0 || reward.m_CaiHongAward > 0 || reward.m_ZhaYaoAward > 0 || reward.m_InfiniteStrength > 0)
        {
            for (int i = 0; i < rewardItems.Length; i++)
            {
                rewardItems[i].gameObject.SetActive(false);
            }

            rewardFly.gameObject.SetActive(true);
            // The item always starts from slot 1's position, whichever item type it shows.
            rewardFly.transform.position = rewardItems[1].transform.position;
            RewardFly(rewardFly.gameObject, rewardFly.transform.position, MainPanelControl.instance.StartImage.transform.position);
        }

        

        yield return new WaitForSeconds(1f);

        jinbiFry.SetActive(false);
        rewardFly.gameObject.SetActive(false);

        if (reward.m_GoldAward > 0)
        {
            for (int i = 0; i < 5; i++)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(gold[i], PREFAB_TYPE.EFFECT);
            }
        }
        if (reward.m_GoldAward > 0)
        {
            MainPanelControl.instance.GoldImage.GetComponent<Animator>().SetBool("isGet", true);
        }

        if (reward.m_ChuiZiAward > 0 || reward.m_ZhaDanAward > 0 || reward.m_CaiHongAward > 0 || reward.m_ZhaYaoAward > 0 || reward.m_InfiniteStrength > 0)
        {
            MainPanelControl.instance.StartImage.GetComponent<Animator>().SetBool("isGet", true);
        }

        // Every count is added even when zero, so only positive entries change the totals.
        GameRecord.User.silver += reward.m_GoldAward;
        GameRecord.User.itemChuiziCount += reward.m_ChuiZiAward;
        GameRecord.User.itemZhaDanCount += reward.m_ZhaDanAward;
        GameRecord.User.itemCaihongCount += reward.m_CaiHongAward;
        GameRecord.User.itemZhaYaoCount += reward.m_ZhaYaoAward;
        // With infinite stamina already running until time T, 30 minutes moves the end to T + 30;
        // otherwise it runs from now + 30 and the flag is set to 1.
        if (reward.m_InfiniteStrength > 0)
        {
            if (Stamina.instance.staminaIsInfinite)
            {
                GameRecord.User.myTime = System.DateTime.Parse(GameRecord.User.myTime).AddMinutes(reward.m_InfiniteStrength).ToString();
            }
            else
            {
                GameRecord.User.myTime = System.DateTime.Now.AddMinutes(reward.m_InfiniteStrength).ToString();
                GameRecord.User.staminaIsInfinite = 1;
            }
        }
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        DayAward.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the object along a Bezier path whose two control points lie Constants.gapoffest below
    /// the start, over 0.8 s with ease-in; the caller hides or despawns it afterwards.
    /// </summary>
    private void RewardFly(GameObject obj, Vector3 from, Vector3 to)
    {
        Vector3 middle1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 middle2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] path = new Vector3[] { from, middle1, middle2, to };
        LTBezierPath ltbPath = new LTBezierPath(path);

        float time = 0.8f;
        LeanTween.move(obj, ltbPath.pts, time).setEase(LeanTweenType.easeInQuad);
    }
}
