/*
 * Runs the main map panel. It shows the stamina, line power, silver and level counters, and each
 * time it is shown it runs a chain of checks: update prompt, newbie guide, stamina timer, the
 * once-per-day reset, and activities such as food festival, juice, gift box, special offer, daily
 * login and rate prompt. Most checks flip PlayerData or GameRecord flags and push an ACTIVITY_TYPE
 * into a queue kept as JSON in PlayerData.ShowActivity. That queue is popped one popup at a time,
 * one second after OnShow and again after the ActiveHint window closes. Update polls expiry times
 * every frame, and OnDataChange refreshes counters when named commands arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class MainPanelControl: BaseWindow, DataDirtyInterface
{
    /// <summary>
    /// Stamina count label. While the infinite-stamina countdown runs, Timespeed replaces the
    /// number with "∞".
    /// </summary>
    public Text PhysicaCount;
    /// <summary>
    /// Static handle to the panel, assigned in Awake; the most recently awakened panel wins.
    /// </summary>
    public static MainPanelControl instance;
    public Text CurrentLevelCout;

    /// <summary>
    /// Line power label, refreshed on the "ChangeLinePower" command.
    /// </summary>
    public Text LinepowerCount;

    /// <summary>
    /// Silver label. Its font drops from 40 to 38 once the printed value reaches seven characters.
    /// </summary>
    public Text GoldCount;
    /// <summary>
    /// Holds the default game config row, or an empty TableGameConfig when that row is missing, so
    /// it is not null after OnCreated.
    /// </summary>
    TableGameConfig gameConfigTable;

    /// <summary>
    /// Shared by CheckStamina ("Full" or a recovery countdown driven by _timer) and by Timespeed
    /// (the infinite-stamina countdown).
    /// </summary>
    public Text textStaminaStatus;

    private int time;

    /// <summary>
    /// Festival entry object. It is shown or hidden at the end of OpenFoodFestival to match
    /// IsFoodActiveOpen.
    /// </summary>
    public GameObject GourmetOpen;
    /// <summary>
    /// Red dot for the story; CheckDramaRed only ever switches it on.
    /// </summary>
    public GameObject DramaRed;

    /// <summary>
    /// Activated before each popup this panel opens; nothing in this class hides it again.
    /// </summary>
    public Image MaskImage;

    /// <summary>
    /// Shown in OnShow only when level &gt; 8, the lucky video is available and NewLuckly is 1.
    /// </summary>
    public Button openLuckButton;

    /// <summary>
    /// Gift box button, shown by CheckGiftBox while a gift box slot is pending and its video is
    /// available.
    /// </summary>
    public Button openFree;

    /// <summary>
    /// Set by the "Tutorial" command in OnDataChange.
    /// </summary>
    bool showTutorial;

    StoryPointManager storyPointManager;
    public Image GoldImage;
    /// <summary>
    /// Gets its sprite from startSpirte, indexed by the current level's difficulty.
    /// </summary>
    public Image StartImage;
    public Image XinImage;
    public Image LinepowerImage;

    /// <summary>
    /// Red dot on the gold area, shown by CheckWatchVideo while video rewards remain.
    /// </summary>
    public Image GoldRed;
    /// <summary>
    /// Indexed by TableLevelGold.m_LevelHard, so it needs an entry for every difficulty value the
    /// table uses.
    /// </summary>
    public Sprite[] startSpirte;

    public Button profitsButton;
    /// <summary>
    /// While this button is active, Update runs SpecialTimeSpeed every frame; SpecialTimeSpeed
    /// deactivates it when the offer expires.
    /// </summary>
    public Button specialButton;
    public Text specialTime;
    /// <summary>
    /// Timer for this GameObject taken from TimerManagerEx in OnCreated; CheckStamina starts and
    /// stops it, so OnCreated must run before any show.
    /// </summary>
    TimerBehaviour _timer;

    public GameObject XuanZe;

    /// <summary>
    /// True means XuanZe is hidden, so the first HideXuanZe call shows it.
    /// </summary>
    bool isXuanZhong = true;

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Loads the default game config row, or logs an error and keeps the empty config when the row
    /// is absent. It then takes the timer and creates the story point manager that later lifecycle
    /// steps use.
    /// </summary>
    protected override void OnCreated()
    {
        base.OnCreated();
        gameConfigTable = new TableGameConfig();
        if (!TSingleton<TableDB>.Singleton.GameCofnigTable.ContainsRow(TableGameConfig.GAME_CONFIG_DEFAULT_ID))
        {
            ToolsFunctions.LogError(StringUtils.LinkText("Init Scene Error! GameCofnigTable id error! GameCofnigTable id is[", TableGameConfig.GAME_CONFIG_DEFAULT_ID, "]"));
        }
        else
        {
            gameConfigTable = TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID];
        }
        _timer = TimerManagerEx.GetTimer(this.gameObject);
        storyPointManager = new StoryPointManager();
    }

    /// <summary>
    /// Fills the counters from the stamina, line power and user record singletons. The difficulty
    /// sprite is chosen only when LevelGoldTable has a row for the current level; otherwise the
    /// existing sprite stays. Ends with CheckDramaRed, which may also queue the drama popup.
    /// </summary>
    protected override void OnInited()
    {
        base.OnInited();
        PhysicaCount.text = Stamina.instance.stamina.ToString();
        LinepowerCount.text = LinePower.instance.linePower.ToString();
        GoldCount.text = GameRecord.User.silver.ToString();
        // The length test works on the printed number: 999999 is 6 characters and gets size 40,
        // while 1000000 is 7 characters and gets 38.
        if (GameRecord.User.silver.ToString().Length >= 7)
        {
            GoldCount.fontSize = 38;
        }
        else
        {
            GoldCount.fontSize = 40;
        }
        CurrentLevelCout.text = GameRecord.User.level.ToString();
        if (TSingleton<TableDB>.Singleton.LevelGoldTable.ContainsRow(GameRecord.User.level))
        {
            TableLevelGold levelGold = TSingleton<TableDB>.Singleton.LevelGoldTable[GameRecord.User.level];
            StartImage.sprite = startSpirte[levelGold.m_LevelHard];
        }
        CheckDramaRed();
    }

    /// <summary>
    /// Order matters. Every check that calls AddShowQueue runs before the waitShow coroutine
    /// resumes one second later. CheckRateUs runs after StartCoroutine but still in this same
    /// frame, so its entry is also in the queue when the first popup is taken.
    /// </summary>
    protected override void OnShow(params object[] param)
    {
        if (PlayerData.instance.IsUpdateVersion)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("UpdateGame", null, UILayer.Popup);
        }
        CheckGuide();
        CheckStamina();
        MapCamera.current.operable = true;
        TSingleton<ItemManager>.Singleton._itemId.Clear();
        // A DailyUpdate value of 1 triggers this reset block. Setting it to 2 stops the block from
        // running again until the value becomes 1 again.
        if (GameRecord.User.DailyUpdate == 1)
        {
            GameRecord.User.FBRequestId.Clear();
            GameRecord.User.FBSendId.Clear();
            GameRecord.User.FBGetId.Clear();
            GameRecord.User.DailyUpdate = 2;
            // From level 2 upward, the daily reset reopens the food check and puts the special
            // offer into state 1. SpecialTimeSpeed later moves it to state 3 on expiry, and state
            // 2 is what shows the button below.
            if (GameRecord.User.level > 1)
            {
                GameRecord.User.isFoodOpen = true;
                GameRecord.User.IntSpecialPark = 1;
            }
            // Profits are rolled before the save that follows, so the new ProfitsTime and
            // DepositBoxCount are stored with the reset.
            CheckPlot();
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
        if (GameRecord.User.IntSpecialPark == 2)
        {
            if (GameRecord.User.IsShowSpecial)
            {
                AddShowQueue(ClientCore.ACTIVITY_TYPE.SPECIAL);
            }
            specialButton.gameObject.SetActive(true);
        }
        if (GameRecord.User.isFoodOpen)
        {
            OpenFoodFestival();
        }
        CheckJuiceActivity();
        CheckWatchVideo();
        if (GameRecord.User.level > 10)
        {
            CheckGiftBox();
        }
        if(GameRecord.User.level > 8 && AdManager.instance.HasVideo("LUCKY_VIDEO_PLACEMENT_ID") && PlayerData.instance.NewLuckly == 1)
        {
            openLuckButton.gameObject.SetActive(true);
        }
        if(GameRecord.User.level > 5)
        {
            DailyCheck();
        }
        StartCoroutine(waitShow());
        CheckRateUs();
    }

    /// <summary>
    /// Runs only while the gold video is available. The first time IntWatchVideo is 1, it moves to
    /// 2, counts one more active day and sets the day's reward count to (2·ActivePlayerDay + 8) /
    /// ((GoldPayCount/6)² + 1), doubled on Saturday and Sunday, then truncated. Example: 1 active
    /// day with 0 payments gives 10 on a weekday and 20 on a weekend; with 6 payments, 10 / 2 = 5.
    /// </summary>
    void CheckWatchVideo()
    {
        if (AdManager.instance.HasVideo("GOLD_VIDEO_PLACEMENT_ID"))
        {
            if (PlayerData.instance.IntWatchVideo == 1)
            {
                PlayerData.instance.IntWatchVideo = 2;
                PlayerData.instance.ActivePlayerDay++;
                PlayerData.instance.IsWatchVideo = true;
                // DayOfWeek.ToString() returns the enum member name, which does not depend on
                // culture, so these string comparisons match Saturday and Sunday.
                if (System.DateTime.Now.DayOfWeek.ToString().Equals("Saturday") || System.DateTime.Now.DayOfWeek.ToString().Equals("Sunday"))
                {
                    PlayerData.instance.WatchVideoCount = (int)((2 * PlayerData.instance.ActivePlayerDay + 8) / (Mathf.Pow(PlayerData.instance.GoldPayCount / 6f, 2) + 1) * 2f);
                }
                else
                {
                    PlayerData.instance.WatchVideoCount = (int)((2 * PlayerData.instance.ActivePlayerDay + 8) / (Mathf.Pow(PlayerData.instance.GoldPayCount / 6f, 2) + 1));
                }
            }
            if (PlayerData.instance.IsWatchVideo && PlayerData.instance.WatchVideoCount > 0)
            {
                GoldRed.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The first show past level 6 records the level and queues the rate prompt. After that, until
    /// IsHaveRate is set, the prompt is queued again each time the level exceeds the recorded one
    /// by more than 30. Example: first prompt at 7, next at 38, then 69. The second test cannot
    /// fire on the same call as the first, because their difference is then 0.
    /// </summary>
    void CheckRateUs()
    {
        if (GameRecord.User.level > 6 && !PlayerData.instance.IsRateUs)
        {
            PlayerData.instance.IsRateUs = true;
            PlayerData.instance.IntRateUs = GameRecord.User.level;
            AddShowQueue(ACTIVITY_TYPE.RATEUS);
        }
        if (GameRecord.User.level - PlayerData.instance.IntRateUs > 30 && !PlayerData.instance.IsHaveRate)
        {
            PlayerData.instance.IntRateUs = GameRecord.User.level;
            AddShowQueue(ACTIVITY_TYPE.RATEUS);
        }
    }

    /// <summary>
    /// Splits the day into three slots using the time-of-day part of SystemTime's current time. A
    /// slot fires once while its Int flag is 1: the flag moves to 2 and the slot is marked pending
    /// and to be shown. All comparisons are strict, so before 08:00 nothing fires, and exact
    /// boundary instants such as 12:00:00 fall outside every slot.
    /// </summary>
    void CheckGiftBox()
    {
        TimeSpan now = Convert.ToDateTime(SystemTime.instance.GetNowTime()).TimeOfDay;

        // DateTime.Parse on a bare "HH:mm" gives today's date at that time; only TimeOfDay is
        // kept.
        TimeSpan firstStart = DateTime.Parse("08:00").TimeOfDay;
        TimeSpan firstEnd = DateTime.Parse("11:59").TimeOfDay;
        if (now > firstStart && now < firstEnd && PlayerData.instance.IntFirstGiftBox == 1)
        {
            PlayerData.instance.IntFirstGiftBox = 2;
            PlayerData.instance.IsFirstGiftBox = true;
            PlayerData.instance.IsShowGiftBox = true;
        }
        TimeSpan secondStart = DateTime.Parse("12:00").TimeOfDay;
        TimeSpan secondEnd = DateTime.Parse("17:59").TimeOfDay;
        if (now > secondStart && now < secondEnd && PlayerData.instance.IntSecondGiftBox == 1)
        {
            PlayerData.instance.IntSecondGiftBox = 2;
            PlayerData.instance.IsSecondGiftBox = true;
            PlayerData.instance.IsShowGiftBox = true;
        }
        TimeSpan thirdStart = DateTime.Parse("18:00").TimeOfDay;
        TimeSpan thirdEnd = DateTime.Parse("23:59").TimeOfDay;
        if (now > thirdStart && now < thirdEnd && PlayerData.instance.IntThirdGiftBox == 1)
        {
            PlayerData.instance.IntThirdGiftBox = 2;
            PlayerData.instance.IsThirdGiftBox = true;
            PlayerData.instance.IsShowGiftBox = true;
        }

        // The button and the queued popup both need at least one pending slot and the gift box
        // video. The popup is queued only while IsShowGiftBox is still set.
        if (PlayerData.instance.IsFirstGiftBox|| PlayerData.instance.IsSecondGiftBox || PlayerData.instance.IsThirdGiftBox)
        {
            if(AdManager.instance.HasVideo("GIFTBOX_VIDEO_PLACEMENT_ID"))
            {
                openFree.gameObject.SetActive(true);
                if (PlayerData.instance.IsShowGiftBox)
                {
                    AddShowQueue(ACTIVITY_TYPE.GIFTBOX);
                }
            }
           
        }
    }

    /// <summary>
    /// Runs only until the guide is finished. GuideId -2 means the guide has not started, so the
    /// panel hides itself and story point 1 is played. GuideId 0 means no active step, and certain
    /// levels map to the step that begins there; other levels leave 0, which has no table row, so
    /// nothing is shown. Steps 14, 16 and 18 resume from 13, and step 23 resumes from 22.
    /// </summary>
    void CheckGuide()
    {
        if (!PlayerData.instance.IsFinishGuide)
        {
            if (PlayerData.instance.GuideId == -2)
            {
                TSingleton<UIManager>.Singleton.HideWindow("MainPanel");
                PlayStoryOne(1);
            }
            else
            {
                if (PlayerData.instance.GuideId == 0)
                {
                    if (GameRecord.User.level == 2)
                    {
                        PlayerData.instance.GuideId = 8;
                    }
                    else if (GameRecord.User.level == 3)
                    {
                        PlayerData.instance.GuideId = 20;
                    }
                    else if (GameRecord.User.level == 4)
                    {
                        PlayerData.instance.GuideId = 22;
                    }
                    else if (GameRecord.User.level == 7)
                    {
                        PlayerData.instance.GuideId = 25;
                    }
                    else if (GameRecord.User.level == 8)
                    {
                        PlayerData.instance.GuideId = 27;
                    }
                    else if (GameRecord.User.level == 15)
                    {
                        PlayerData.instance.GuideId = 28;
                    }
                    else if (GameRecord.User.level == 20)
                    {
                        PlayerData.instance.GuideId = 30;
                    }
                    else if (GameRecord.User.level == 22)
                    {
                        PlayerData.instance.GuideId = 31;
                    }
                    else if (GameRecord.User.level == 25)
                    {
                        PlayerData.instance.GuideId = 33;
                    }
                    else if (GameRecord.User.level == 66)
                    {
                        PlayerData.instance.GuideId = 34;
                    }
                    else if (GameRecord.User.level == 81)
                    {
                        PlayerData.instance.GuideId = 36;
                    }
                    else if (GameRecord.User.level == 41)
                    {
                        PlayerData.instance.GuideId = 38;
                    }
                    else if (GameRecord.User.level == 116)
                    {
                        PlayerData.instance.GuideId = 39;
                    }
                    else if (GameRecord.User.level == 131)
                    {
                        PlayerData.instance.GuideId = 40;
                    }
                    else if(GameRecord.User.level == 146)
                    {
                        PlayerData.instance.GuideId = 41;
                    }
                }
                else if(PlayerData.instance.GuideId == 14 || PlayerData.instance.GuideId == 18 || PlayerData.instance.GuideId == 16)
                {
                    PlayerData.instance.GuideId = 13;
                }
                else if (PlayerData.instance.GuideId == 23)
                {
                    PlayerData.instance.GuideId = 22;
                }

                // A finished step is not started again: the guide waits for the next level's, and a
                // step left unfinished after it (23 after 22) ends with it.
                if (GuideManager.instance.IsCompleteGuide(PlayerData.instance.GuideId))
                {
                    if (GuideManager.instance.curGuideCfg != null)
                    {
                        GuideManager.instance.CompleteGuide(GuideManager.instance.curGuideCfg.m_ID);
                    }
                    PlayerData.instance.GuideId = 0;
                }
                // A step is shown only when its row exists. When the step belongs to the main
                // panel scene, it either opens the step's own window as a popup or draws the guide
                // directly on this panel. The scene check reads curGuideCfg as it stands after
                // SetGuide.
                Table<TableNewbieGuide> NewbieGuideTable = TSingleton<TableDB>.Singleton.NewbieGuideTable;
                if (NewbieGuideTable.ContainsRow(PlayerData.instance.GuideId))
                {
                    TableNewbieGuide tableNewbieGuide = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
                    if (tableNewbieGuide != null)
                    {
                        GuideManager.instance.SetGuide(PlayerData.instance.GuideId);
                        if (GuideManager.instance.curGuideCfg.m_Scene == (int)SceneType.MainPanel)
                        {

                            if (tableNewbieGuide.m_WindowName != "MainPanel")
                            {
                                TSingleton<UIManager>.Singleton.ShowWindow(tableNewbieGuide.m_WindowName, new object[0], UILayer.Popup);
                            }
                            else
                            {
                                GuideManager.instance.ShowGuide();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Completes story point id. It spends the point's line power, records it as progressPlot, and
    /// moves it from currentPoint to finishPoint without duplicating it. It then adds each point it
    /// unlocks to currentPoint, but only when every premise of that point is already finished.
    /// Finally it loads the story person for story 1.
    /// </summary>
    void PlayStoryOne(int id)
    {
        if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(id))
        {
            TableStoryPoint tableStoryPoint = TSingleton<TableDB>.Singleton.StoryPointTable[id];
            LinePower.instance.UseLinePower(tableStoryPoint.m_UseLinePower);
            GameRecord.User.progressPlot = tableStoryPoint.m_ID;
            GameRecord.User.currentPoint.Remove(tableStoryPoint.m_ID);
            if (!GameRecord.User.finishPoint.Contains(tableStoryPoint.m_ID))
            {
                GameRecord.User.finishPoint.Add(tableStoryPoint.m_ID);
            }
            bool premisesFinished = true;
            int[] unlockId = tableStoryPoint.m_UnlockId;
            for (int i = 0; i < unlockId.Length; i++)
            {
                // The table is indexed without a ContainsRow check, so every id in m_UnlockId must
                // exist in StoryPointTable.
                int[] premisId = TSingleton<TableDB>.Singleton.StoryPointTable[unlockId[i]].m_PremisId;
                for (int j = 0; j < premisId.Length; j++)
                {
                    if (!GameRecord.User.finishPoint.Contains(premisId[j]))
                    {
                        premisesFinished = false;
                    }
                }
                if (premisesFinished)
                {
                    GameRecord.User.currentPoint.Add(unlockId[i]);
                }
                // Resetting the flag for each unlocked id stops one point with an unmet premise
                // from blocking the points after it.
                premisesFinished = true;
            }
            MapObjectManager.instance.LoadStoryPersonWithStoryID(1);
        }
    }

    /// <summary>
    /// Works in two phases. First, an open festival whose foodTime has passed is closed: the close
    /// time and level are recorded, the count is reset, the user is saved, and the festival window
    /// is animated if it exists. Then a new festival opens when at least two days have passed since
    /// FoodActivityTime and the level has risen by FoodIntervalLevel since FoodOverLevel, or on
    /// first reaching FoodOpenLevel. Opening resets progress, sets foodTime to now plus two days
    /// and queues the GOURMET hint.
    /// </summary>
    void OpenFoodFestival()
    {
        if (GameRecord.User.foodTime != null && PlayerData.instance.IsFoodActiveOpen)
        {
            if ((DateTime.Parse(GameRecord.User.foodTime) - DateTime.Now).TotalSeconds < 0.0)
            {
                PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
                PlayerData.instance.IsFoodActiveOpen = false;
                GameRecord.User.ThroughCount = 0;
                GameRecord.User.FoodOverLevel = GameRecord.User.level;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                if (WGourmetfestival.instance != null)
                {
                    WGourmetfestival.instance.transform.GetComponent<Animator>().SetInteger("state", 1);
                }
            }

        }

        // Duration() makes the gap absolute, so a FoodActivityTime in the future also counts
        // toward the two days.
        TimeSpan toDay = new TimeSpan(DateTime.Now.Ticks);
        if (string.IsNullOrEmpty(PlayerData.instance.FoodActivityTime))
        {
            PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
        }
        TimeSpan t1 = new TimeSpan(DateTime.Parse(PlayerData.instance.FoodActivityTime).Ticks);
        TimeSpan t2 = toDay.Subtract(t1).Duration();
        if (t2.Days >=2 && GameRecord.User.level - GameRecord.User.FoodOverLevel >= Constants.FoodIntervalLevel)
        {
            PlayerData.instance.NewFoodActive = 1;
        }

        if (PlayerData.instance.NewFoodActive == 1 || ((GameRecord.User.level >= ClientCore.Constants.FoodOpenLevel) && PlayerData.instance.IsFirstFood))
        {
            PlayerData.instance.IsFirstFood = false;
            // Moving NewFoodActive to 2 prevents another opening on later calls until the
            // elapsed-time test sets it to 1 again.
            PlayerData.instance.NewFoodActive = 2;
            AddShowQueue(ACTIVITY_TYPE.GOURMET);
            ClientCore.GameRecord.User.ThroughCount = 0;
            PlayerData.instance.FoodProgress = 0;
            PlayerData.instance.FoodLastProgress = 0;
            PlayerData.instance.IsFoodActiveOpen = true;
            PlayerData.instance.ActivityRed = true;
            GameRecord.User.foodTime = DateTime.Now.AddDays(2).ToString();
            PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
            GameRecord.User.FoodOverLevel = GameRecord.User.level;
            
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
        GourmetOpen.SetActive(PlayerData.instance.IsFoodActiveOpen);
        TSingleton<ItemManager>.Singleton.isShowFoodGift = false;
    }

    /// <summary>
    /// Works only at or above JuiceOpenLevel while juice is closed. An empty LastJuiceTime opens
    /// juice at once. Otherwise it needs nowTime.Days &gt; 1, meaning at least two whole days past
    /// the last end time. On a new day of the month it records the check and rolls with chance
    /// juice_open_rate[min(days, 3)]; if the check already happened on that day number, it opens
    /// without a roll. Example: 5 days gives a roll at index 3, 2 days gives index 2, 1 day does
    /// nothing.
    /// </summary>
    void CheckJuiceActivity()
    {
        if (ClientCore.GameRecord.User.level >= Constants.JuiceOpenLevel && !PlayerData.instance.IsJuiceActiveOpen)
        {
            if (PlayerData.instance.LastJuiceTime.Equals(string.Empty))
            {
                openJuiceActivity();
            }
            else
            {
                System.TimeSpan nowTime = System.DateTime.Now - System.DateTime.Parse(PlayerData.instance.LastJuiceTime);
                if (nowTime.Days > 1)
                {
                    // Only the day of the month is compared, so the same day number in another
                    // month counts as already checked.
                    if (System.DateTime.Parse(PlayerData.instance.JusicCheckTime).Day != System.DateTime.Now.Day)
                    {
                        PlayerData.instance.JusicCheckTime = System.DateTime.Now.ToString();
                        if (nowTime.Days >= 4)
                        {
                            randomOpenJuice(3);
                        }
                        else
                        {
                            randomOpenJuice(nowTime.Days);
                        }
                    }
                    else
                    {
                        openJuiceActivity();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens a juice round that ends one hour from now. The end time is stored as both
    /// LastJuiceTime, which Update compares every frame to close the round, and JusicCheckTime.
    /// </summary>
    void openJuiceActivity()
    {
        string juiceTime = System.DateTime.Now.AddHours(1.0).ToString();
        PlayerData.instance.LastJuiceTime = juiceTime;
        PlayerData.instance.JusicCheckTime = juiceTime;
        PlayerData.instance.JuiceHasCollect = 0;
        PlayerData.instance.IsJuiceActiveOpen = true;
        PlayerData.instance.ActivityRed = true;
        AddShowQueue(ACTIVITY_TYPE.JUICE);
    }

    /// <summary>
    /// Random.Range(0f, 1f) includes both ends. A rate of 0 never opens juice; any rate above 1
    /// always does. Callers pass only 2 or 3, so juice_open_rate needs at least four entries.
    /// </summary>
    void randomOpenJuice(int day)
    {
        float randomVal = UnityEngine.Random.Range(0f, 1f);
        if (randomVal < (Constants.juice_open_rate[day]))
        {
            openJuiceActivity();
        }
    }

    /// <summary>
    /// Does nothing once the drama is finished. It lights the red dot when any current story point
    /// costs no more line power than the player has. It then sums the costs of ids lastNode+1 to
    /// lastNode+5 that exist in the table, and queues DRAMA when line power covers that sum.
    /// Example: last finished point 12 means ids 13–17 are summed. Missing rows add 0, so with none
    /// present the sum is 0 and DRAMA is queued.
    /// </summary>
    void CheckDramaRed()
    {
        if (PlayerData.instance.IsFinishDrama)
        {
            return;
        }
        for (int i = 0; i < GameRecord.User.currentPoint.Count; i++)
        {
            // Indexed without ContainsRow, so every id in currentPoint must have a StoryPointTable
            // row.
            if (TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.currentPoint[i]].m_UseLinePower <= LinePower.instance.linePower)
            {
                DramaRed.SetActive(true);
            }
        }
        int lastNode;
        int useLinePower = 0;
        if (GameRecord.User.finishPoint.Count > 0 )
        {
            // Uses the last entry added to finishPoint, not the largest id.
            lastNode = GameRecord.User.finishPoint[GameRecord.User.finishPoint.Count -1] ;
            for (int i = lastNode +1; i < lastNode +6; i++)
            {
                  if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(i))
                    {
                    useLinePower += TSingleton<TableDB>.Singleton.StoryPointTable[i].m_UseLinePower;
                }
            }
            if (LinePower.instance.linePower >= useLinePower)
            {
                AddShowQueue(ACTIVITY_TYPE.DRAMA);
            }
        }
    }

    /// <summary>
    /// Tracks a login run of up to seven days, stored as days of the month in DailyLoginData, with
    /// OnDay as its length. The run restarts when OnDay exceeds 7 or when there are more entries
    /// than OnDay. A new login adds today's day if absent and marks a reward. While a reward is
    /// pending, a gap against LastDayTime + 1 restarts the run with only today. The daily popup is
    /// queued when the entry count equals OnDay.
    /// </summary>
    void DailyCheck()
    {
        if(GameRecord.User.OnDay >7 || GameRecord.User.DailyLoginData.Count > GameRecord.User.OnDay)
        {
            GameRecord.User.DailyLoginData.Clear();
            GameRecord.User.OnDay = 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        if (PlayerData.instance.NewDailyLogin == 1)
        {
            // Stored as Day only, so the same day number in the next month looks as if it is
            // already logged.
            if (!GameRecord.User.DailyLoginData.Contains(Convert.ToDateTime(SystemTime.instance.GetNowTime()).Day))
            {
                GameRecord.User.DailyLoginData.Add(Convert.ToDateTime(SystemTime.instance.GetNowTime()).Day);
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                PlayerData.instance.NewDailyLogin = 2;
                PlayerData.instance.IsGetReward = true;
            }
        }
        if(PlayerData.instance.IsGetReward)
        {
            if(GameRecord.User.DailyLoginData.Count >= 2)
            {
                System.DateTime now = Convert.ToDateTime(SystemTime.instance.GetNowTime());
                // Both dates are formatted as yyyy/MM/dd and compared as strings. Example:
                // LastDayTime on the 3rd keeps the run on the 4th, while on the 5th the strings
                // differ and the run restarts.
                string nowTime = string.Format("{0:D4}/{1:D2}/{2:D2}", now.Year, now.Month, now.Day);
                string afterTime = string.Format("{0:D4}/{1:D2}/{2:D2}", DateTime.Parse(PlayerData.instance.LastDayTime).AddDays(1).Year, DateTime.Parse(PlayerData.instance.LastDayTime).AddDays(1).Month, DateTime.Parse(PlayerData.instance.LastDayTime).AddDays(1).Day);
                if (!nowTime.Equals(afterTime))
                {
                    GameRecord.User.DailyLoginData.Clear();
                    GameRecord.User.DailyLoginData.Add(Convert.ToDateTime(SystemTime.instance.GetNowTime()).Day);
                    GameRecord.User.OnDay = 1;
                    TSingleton<GameRecord>.Singleton.SaveUser(true);
                }
            }
            // The loop can call AddShowQueue several times, but the queue removes duplicates, so
            // DAILY is added at most once.
            for (int i = 0; i < GameRecord.User.DailyLoginData.Count; i++)
            {
                if (GameRecord.User.DailyLoginData.Count == GameRecord.User.OnDay)
                {
                    AddShowQueue(ACTIVITY_TYPE.DAILY);
                }
            }
        }
    }

    /// <summary>
    /// Polls every frame. It closes juice once LastJuiceTime passes, runs the infinite-stamina
    /// countdown, rechecks the video timer while no video is available, ticks the special offer
    /// while its button is visible, and answers Escape with a quit confirmation.
    /// </summary>
    void Update()
    {
        if (PlayerData.instance.IsJuiceActiveOpen && System.DateTime.Compare(System.DateTime.Parse(PlayerData.instance.LastJuiceTime), System.DateTime.Now) < 0)
        {
            PlayerData.instance.IsJuiceActiveOpen = false;
        }
        if (Stamina.instance.staminaIsInfinite)
        {
            Timespeed();
        }

        if(!PlayerData.instance.IsWatchVideo)
        {
            WatchVideoTime();
        }

        if (specialButton.gameObject.activeSelf)
        {
            SpecialTimeSpeed();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The result is cast with "as", so box is used as a WMessageBox. On confirm, the quit
            // event is logged before the application quits.
            var box = TSingleton<UIManager>.Singleton.ShowWindow("MessageBox", new object[] { "Quit", "Are you sure?" }, UILayer.Popup) as WMessageBox;
            box.onSure = () =>
            {
                StatManager.instance.Event(StatEvent.Quit_Game);
                Application.Quit();
            };
        }
    }

    /// <summary>
    /// Button handler. Like most handlers below, it activates MaskImage before opening its popup;
    /// OpenDiamondShop, OpenDrama, OpenFoodsMenu and TakePhone open theirs without the mask.
    /// </summary>
    public void OpenProfits()
    {
        MaskImage.gameObject.SetActive(true);
        TSingleton<UIManager>.Singleton.ShowWindow("Profits", new object[0], UILayer.Popup);
    }

    public void OpenPhysicaStrength()
    {
        MaskImage.gameObject.SetActive(true);
        TSingleton<UIManager>.Singleton.ShowWindow("Physica", new object[0], UILayer.Popup);
    }

    /// <summary>
    /// Sets the panel Animator state to 1 and opens the Shop 0.7 seconds later through waitForShop.
    /// </summary>
    public void OpenChickGold()
    {
        transform.GetComponent<Animator>().SetInteger("state", 1);
        StartCoroutine(waitForShop());
    }

    IEnumerator waitForShop()
    {
        yield return new WaitForSeconds(0.7f);
        TSingleton<UIManager>.Singleton.ShowWindow("Shop", new object[0], UILayer.Popup);
    }

    /// <summary>
    /// Treats the LevelGoldTable row count as the highest playable level, and shows NoLevel beyond
    /// it. A pending LoadTest replaces the level once before StartLevel opens. When the festival is
    /// open, its window is opened after StartLevel and the ItemManager flags switch from the
    /// activity view to the gift view.
    /// </summary>
    public void OpenStartGame()
    {
        if (GameRecord.User.level > TSingleton<TableDB>.Singleton.LevelGoldTable.RowCount())
        {
            TSingleton<UIManager>.Singleton.ShowWindow("NoLevel", new object[0], UILayer.Popup);
            MaskImage.gameObject.SetActive(true);
            return;
        }

        MaskImage.gameObject.SetActive(true);
        if (PlayerData.instance.LoadTest)
        {
            PlayerData.instance.LoadTest = false;
            GameRecord.User.level = PlayerData.instance.LoadTestLevel;
        }
        TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new object[0], UILayer.Popup);
        if (PlayerData.instance.IsFoodActiveOpen)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("Gourmetfestival", new object[0], UILayer.Popup);
            TSingleton<ItemManager>.Singleton.isShowFoodActive = false;
            TSingleton<ItemManager>.Singleton.isShowFoodGift = true;
        }
    }

    public void OpenDiamondShop()
    {
        TSingleton<UIManager>.Singleton.ShowWindow("ClickGold", new object[0], UILayer.Popup);
    }

    public void OpenSetting()
    {
        MaskImage.gameObject.SetActive(true);
        TSingleton<UIManager>.Singleton.ShowWindow("GameSetting", new object[0], UILayer.Popup);
    }

    public void OpenDrama()
    {
        TSingleton<UIManager>.Singleton.ShowWindow("Drama", new object[0], UILayer.Popup);
    }

    public void OpenFoodsMenu()
    {
        TSingleton<UIManager>.Singleton.ShowWindow("FoodsMenu", new object[0], UILayer.Popup);
    }

    public void TakePhone()
    {
        TSingleton<UIManager>.Singleton.ShowWindow("TakePhoto", new object[0], UILayer.Popup);
    }

    public void OpenLucky()
    {
        MaskImage.gameObject.SetActive(true);
        TSingleton<UIManager>.Singleton.ShowWindow("LuckyGuy", new object[0], UILayer.Popup);
    }

    public void OpenFree()
    {
        MaskImage.gameObject.SetActive(true);
        TSingleton<UIManager>.Singleton.ShowWindow("GiftBox", new object[0], UILayer.Popup);
    }

    public void OpenSpecial()
    {
        MaskImage.gameObject.SetActive(true);
        TSingleton<UIManager>.Singleton.ShowWindow("SpecialOffer", new object[0], UILayer.Popup);
    }

    /// <summary>
    /// Counts down to GameRecord.User.myTime. With hours left it shows "HH:MM:SS" at size 32;
    /// otherwise it shows "MM : SS" at size 40. Example: 1 h 5 m 3 s gives "01:05:03", and 4 m 7 s
    /// gives "04 : 07". TimeSpan.Hours excludes whole days, so 25 h shows "01". Once the time has
    /// passed, the user's infinite flag is cleared and saved.
    /// </summary>
    void Timespeed()
    {
        TimeSpan t1 = DateTime.Parse(GameRecord.User.myTime) - DateTime.Now;
        if(t1.TotalSeconds >= 0)
        {
            if(t1.Hours >0)
            {
                textStaminaStatus.text = t1.Hours.ToString().PadLeft(2, '0') + ":" + ((t1.Minutes ) ).ToString().PadLeft(2, '0') + ":" + ((t1.Seconds)).ToString().PadLeft(2, '0');
                textStaminaStatus.fontSize = 32;
            }
            else
            {
                textStaminaStatus.text = t1.Minutes.ToString().PadLeft(2, '0') + " : " + t1.Seconds.ToString().PadLeft(2, '0');
                textStaminaStatus.fontSize = 40;
            }
            PhysicaCount.text = "∞";
        }
        else
        {
            GameRecord.User.staminaIsInfinite = 0;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// Reads the command from os[0], so it needs at least one argument. Only "Tutorial",
    /// "ChangeGold", "ChangeLinePower" and "ChangeStamina" change anything; every other command
    /// falls through with no effect.
    /// </summary>
    public void OnDataChange(params object[] os)
    {
        string command = os[0].ToString();
        switch (command)
        {
            case "HideUI": break;
            case "HideRed": break;
            case "Tutorial":
                showTutorial = true;
                break;
            case "StoryBegin":
                break;
            case "StoryCheck":
                break;
            case "ChangeGold":
                    GoldCount.text = GameRecord.User.silver.ToString();
                    if (GameRecord.User.silver.ToString().Length >= 7)
                    {
                        GoldCount.fontSize = 38;
                    }
                    else
                    {
                        GoldCount.fontSize = 40;
                    }
                break;
            case "ChangeLinePower":
                LinepowerCount.text = LinePower.instance.linePower.ToString();
                break;
            case "ChangeStamina":
                PhysicaCount.text = Stamina.instance.stamina.ToString();
                // Skipped while stamina is infinite, so the countdown from Timespeed keeps the
                // label.
                if (!Stamina.instance.staminaIsInfinite)
                {
                    CheckStamina();
                }
                break;
            default:
                break;
        }
    }

    void CheckStamina()
    {
        // 体力满视为永久CD不变，不走CD计时逻辑
        if (Stamina.instance.isFullStamina)
        {
            _timer.StopTimer();
            textStaminaStatus.text = "Full";
            return;
        }

        // The times are in milliseconds. Example: TimerSpacing 300000 with 120000 elapsed since
        // staminaLastTime gives 180 seconds, which is shown at once and then updated by each timer
        // tick. When stamina is neither full nor recovering, the label and timer are left as they
        // are.
        if (Stamina.instance.isRecovering)
        {

            uint secondsLeft = (uint)((Stamina.instance.TimerSpacing - (TSingleton<SystemTime>.Singleton.ServerTime - GameRecord.User.staminaLastTime)) / 1000);

            textStaminaStatus.text = SystemTime.GetTimeMinFormat(secondsLeft);
            _timer.StartTimer(secondsLeft,
                delegate (uint t)
                {
                    textStaminaStatus.text = SystemTime.GetTimeMinFormat(t);
                },
                null
            );
        }
    }

    void HideUI(bool hide)
    {
        transform.GetComponent<Animator>().SetBool("isHide", hide);
    }

    /// <summary>
    /// Pops one activity per call. It parses the stored queue (an empty string means an empty
    /// queue), opens the window for the first entry, removes it and saves. Later entries wait for
    /// the next call, which comes from DesActiveHit after an ActiveHint closes or from the next
    /// OnShow.
    /// </summary>
    void CheckShowQueue()
    {
        string showActivity = PlayerData.instance.ShowActivity;
        ShowQueue showQueue;
        if (showActivity.Equals(string.Empty))
        {
            showQueue = new ShowQueue();
        }
        else
        {
            showQueue = JsonUtility.FromJson<ShowQueue>(showActivity);
        }
        if (showQueue.showList.Count > 0)
        {
            ShowActivityWindow((ACTIVITY_TYPE)showQueue.showList[0]);
            showQueue.showList.RemoveAt(0);
            PlayerData.instance.ShowActivity = JsonUtility.ToJson(showQueue);
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// Destroys the ActiveHint window, then shows the next queued activity 0.33 seconds later.
    /// </summary>
    public void DesActiveHit()
    {
        TSingleton<UIManager>.Singleton.DestroyWindow("ActiveHint", false);
        StartCoroutine(waitShowActive());
    }

    IEnumerator waitShowActive()
    {
        yield return new WaitForSeconds(0.33f);
        CheckShowQueue();
    }

    IEnumerator waitShow()
    {
        yield return new WaitForSeconds(1f);
        CheckShowQueue();
    }

    /// <summary>
    /// Activates the mask for every type. GOURMET and JUICE open the shared ActiveHint window with
    /// the type as its parameter. A type with no case here opens no window.
    /// </summary>
    void ShowActivityWindow(ACTIVITY_TYPE type)
    {
        MaskImage.gameObject.SetActive(true);
        switch (type)
        {
            case ACTIVITY_TYPE.GIFTBOX:
                TSingleton<UIManager>.Singleton.ShowWindow("GiftBox", new object[0], UILayer.Popup);
                break;
            case ACTIVITY_TYPE.LUCKLY:
                TSingleton<UIManager>.Singleton.ShowWindow("LuckyGuy", new object[0], UILayer.Popup);
                break;
            case ACTIVITY_TYPE.DAILY:
                TSingleton<UIManager>.Singleton.ShowWindow("DailyLogin", new object[0], UILayer.Popup);
                break;
            case ACTIVITY_TYPE.GOURMET:
                TSingleton<UIManager>.Singleton.ShowWindow("ActiveHint", new object[1] { type }, UILayer.Popup);
                break;
            case ACTIVITY_TYPE.JUICE:
                TSingleton<UIManager>.Singleton.ShowWindow("ActiveHint", new object[1] { type }, UILayer.Popup);
                break;
            case ACTIVITY_TYPE.DRAMA:
                TSingleton<UIManager>.Singleton.ShowWindow("Drama", new object[0], UILayer.Popup);
                break;
            case ACTIVITY_TYPE.RATEUS:
                TSingleton<UIManager>.Singleton.ShowWindow("RateUs", new object[0], UILayer.Popup);
                break;
            case ACTIVITY_TYPE.PROFITS:
                TSingleton<UIManager>.Singleton.ShowWindow("ShowProfits", new object[0], UILayer.Popup);
                break;
            case ACTIVITY_TYPE.SPECIAL:
                TSingleton<UIManager>.Singleton.ShowWindow("SpecialOffer", new object[0], UILayer.Popup);
                break;
        }
    }

    /// <summary>
    /// Adds the type only if absent, then sorts ascending. Popups therefore follow the numeric
    /// ACTIVITY_TYPE order, not the order the checks ran. Only PlayerData is written; the queue is
    /// persisted by a later SaveUser call, such as the one in CheckShowQueue.
    /// </summary>
    void AddShowQueue(ACTIVITY_TYPE type)
    {
        string showActivity = PlayerData.instance.ShowActivity;
        ShowQueue showQueue;
        if (showActivity.Equals(string.Empty))
        {
            showQueue = new ShowQueue();
        }
        else
        {
            showQueue = JsonUtility.FromJson<ShowQueue>(showActivity);
        }
        if (!showQueue.showList.Contains((int)type))
        {
            showQueue.showList.Add((int)type);
        }
        showQueue.showList.Sort();
        PlayerData.instance.ShowActivity = JsonUtility.ToJson(showQueue);
    }

    public void HideXuanZe()
    {
        if (isXuanZhong)
        {
            XuanZe.SetActive(true);
            isXuanZhong = false;
        }
        else
        {
            XuanZe.SetActive(false);
            isXuanZhong = true;
        }
    }

    /// <summary>
    /// IsWatchVideo turns true once WatchVideoTime has passed and stays false while it is in the
    /// future. Update calls this only while the flag is false, so once true it remains true until
    /// something else clears it.
    /// </summary>
    void WatchVideoTime()
    {
        TimeSpan t1 = DateTime.Parse(PlayerData.instance.WatchVideoTime) - DateTime.Now;
        if (!(t1.TotalSeconds >= 0))
        {
            PlayerData.instance.IsWatchVideo = true;
        }
        else
        {
            PlayerData.instance.IsWatchVideo = false;
        }
    }

    /// <summary>
    /// Shows only minutes and seconds, so hours are dropped: 1 h 2 m shows "02 : ..". On expiry it
    /// sets state 3, hides the button and saves; the hidden button stops Update from calling this
    /// again.
    /// </summary>
    void SpecialTimeSpeed()
    {
        TimeSpan t1 = DateTime.Parse(GameRecord.User.SpecialParkTime) - DateTime.Now;
        if (t1.TotalSeconds >= 0)
        {
            specialTime.text = t1.Minutes.ToString().PadLeft(2, '0') + " : " + t1.Seconds.ToString().PadLeft(2, '0');
        }
        else
        {
            GameRecord.User.IntSpecialPark = 3;
            specialButton.gameObject.SetActive(false);
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// Clears the three profit slots, then picks the highest tier whose m_PlotNode is at or below
    /// progressPlot, checking rows 10, 7, 4 and 1. Each tier is three consecutive rows for morning,
    /// noon and night. Each slot rolls an integer Random.Range between the first and last
    /// m_GoldAward values, with the upper value excluded. Example: awards 50…100 yield 50 to 99.
    /// Below the row 1 node, all ids stay 0.
    /// </summary>
    void CheckPlot()
    {
        ProfitManager.instance.morningCount = 0;
        ProfitManager.instance.morningId = 0;
        ProfitManager.instance.noonCount = 0;
        ProfitManager.instance.noonId = 0;
        ProfitManager.instance.nightCount = 0;
        ProfitManager.instance.nightId = 0;
        if (GameRecord.User.progressPlot >= TSingleton<TableDB>.Singleton.RestaurantProfitTable[10].m_PlotNode)
        {
            TableRestaurantProfit morning = TSingleton<TableDB>.Singleton.RestaurantProfitTable[10];
            ProfitManager.instance.morningCount = UnityEngine.Random.Range(morning.m_GoldAward[0], morning.m_GoldAward[morning.m_GoldAward.Length - 1]);
            ProfitManager.instance.morningId = 10;
            TableRestaurantProfit noon = TSingleton<TableDB>.Singleton.RestaurantProfitTable[11];
            ProfitManager.instance.noonCount = UnityEngine.Random.Range(noon.m_GoldAward[0], noon.m_GoldAward[noon.m_GoldAward.Length - 1]);
            ProfitManager.instance.noonId = 11;
            TableRestaurantProfit night = TSingleton<TableDB>.Singleton.RestaurantProfitTable[12];
            ProfitManager.instance.nightCount = UnityEngine.Random.Range(night.m_GoldAward[0], night.m_GoldAward[night.m_GoldAward.Length - 1]);
            ProfitManager.instance.nightId = 12;
        }
        else if (GameRecord.User.progressPlot >= TSingleton<TableDB>.Singleton.RestaurantProfitTable[7].m_PlotNode)
        {
            TableRestaurantProfit morning = TSingleton<TableDB>.Singleton.RestaurantProfitTable[7];
            ProfitManager.instance.morningCount = UnityEngine.Random.Range(morning.m_GoldAward[0], morning.m_GoldAward[morning.m_GoldAward.Length - 1]);
            ProfitManager.instance.morningId = 7;
            TableRestaurantProfit noon = TSingleton<TableDB>.Singleton.RestaurantProfitTable[8];
            ProfitManager.instance.noonCount = UnityEngine.Random.Range(noon.m_GoldAward[0], noon.m_GoldAward[noon.m_GoldAward.Length - 1]);
            ProfitManager.instance.noonId = 8;
            TableRestaurantProfit night = TSingleton<TableDB>.Singleton.RestaurantProfitTable[9];
            ProfitManager.instance.nightCount = UnityEngine.Random.Range(night.m_GoldAward[0], night.m_GoldAward[night.m_GoldAward.Length - 1]);
            ProfitManager.instance.nightId = 9;
        }
        else if (GameRecord.User.progressPlot >= TSingleton<TableDB>.Singleton.RestaurantProfitTable[4].m_PlotNode)
        {
            TableRestaurantProfit morning = TSingleton<TableDB>.Singleton.RestaurantProfitTable[4];
            ProfitManager.instance.morningCount = UnityEngine.Random.Range(morning.m_GoldAward[0], morning.m_GoldAward[morning.m_GoldAward.Length - 1]);
            ProfitManager.instance.morningId = 4;
            TableRestaurantProfit noon = TSingleton<TableDB>.Singleton.RestaurantProfitTable[5];
            ProfitManager.instance.noonCount = UnityEngine.Random.Range(noon.m_GoldAward[0], noon.m_GoldAward[noon.m_GoldAward.Length - 1]);
            ProfitManager.instance.noonId = 5;
            TableRestaurantProfit night = TSingleton<TableDB>.Singleton.RestaurantProfitTable[6];
            ProfitManager.instance.nightCount = UnityEngine.Random.Range(night.m_GoldAward[0], night.m_GoldAward[night.m_GoldAward.Length - 1]);
            ProfitManager.instance.nightId = 6;
        }
        else if (GameRecord.User.progressPlot >= TSingleton<TableDB>.Singleton.RestaurantProfitTable[1].m_PlotNode)
        {
            TableRestaurantProfit morning = TSingleton<TableDB>.Singleton.RestaurantProfitTable[1];
            ProfitManager.instance.morningCount = UnityEngine.Random.Range(morning.m_GoldAward[0], morning.m_GoldAward[morning.m_GoldAward.Length - 1]);
            ProfitManager.instance.morningId = 1;
            TableRestaurantProfit noon = TSingleton<TableDB>.Singleton.RestaurantProfitTable[2];
            ProfitManager.instance.noonCount = UnityEngine.Random.Range(noon.m_GoldAward[0], noon.m_GoldAward[noon.m_GoldAward.Length - 1]);
            ProfitManager.instance.noonId = 2;
            TableRestaurantProfit night = TSingleton<TableDB>.Singleton.RestaurantProfitTable[3];
            ProfitManager.instance.nightCount = UnityEngine.Random.Range(night.m_GoldAward[0], night.m_GoldAward[night.m_GoldAward.Length - 1]);
            ProfitManager.instance.nightId = 3;
        }
        // ProfitsTime must hold a number for long.Parse, and it is updated to the current server
        // time on every call. With two or more days passed, a combined roll between the summed
        // minimums and maximums is added for each day after the first, capped at 1000. Example: 3
        // days and a roll of 240 add 480. When no tier matched, the ids are 0 and row 0 is read.
        int days = SystemTime.instance.GetDaysBetweenCurrent(long.Parse(GameRecord.User.ProfitsTime));
        GameRecord.User.ProfitsTime = (SystemTime.instance.ServerTime).ToString();
        if (days >= 2)
        {
            TableRestaurantProfit morning = TSingleton<TableDB>.Singleton.RestaurantProfitTable[ProfitManager.instance.morningId];
            TableRestaurantProfit noon = TSingleton<TableDB>.Singleton.RestaurantProfitTable[ProfitManager.instance.noonId];
            TableRestaurantProfit night = TSingleton<TableDB>.Singleton.RestaurantProfitTable[ProfitManager.instance.nightId];
            int addSilver = UnityEngine.Random.Range(morning.m_GoldAward[0] + noon.m_GoldAward[0] + night.m_GoldAward[0], morning.m_GoldAward[morning.m_GoldAward.Length - 1] + noon.m_GoldAward[noon.m_GoldAward.Length - 1] + night.m_GoldAward[night.m_GoldAward.Length - 1]);
            GameRecord.User.DepositBoxCount += addSilver * (days-1);
            if(GameRecord.User.DepositBoxCount >1000)
            {
                GameRecord.User.DepositBoxCount = 1000;
            }
        }
    }

    /// <summary>
    /// JSON shape stored in PlayerData.ShowActivity: ACTIVITY_TYPE values as ints, kept unique and
    /// sorted by AddShowQueue.
    /// </summary>
    class ShowQueue
    {
        public List<int> showList = new List<int>();
    }
}
