/*
 * Shows a milestone progress bar for a level-count activity. On each show, ShowProgress maps
 * User.ThroughCount (0 to 12) to a target fraction from progressValue, reveals a cake layer at
 * counts 2, 6 and 12, and sets rewardId to 0, 1 or 2 at exactly those counts. Update waits, fills
 * the bar from the last saved fraction to the new one, then stores it. If ItemManager's
 * isShowFoodActive flag is set, Update either closes the window after 1.8 s or plays the
 * ShowReward tween chain. CloseReward pays activity row rewardId + 10, reports it to StatManager,
 * saves and closes. A once-per-second timer redraws the countdown to User.foodTime.
 */
using UnityEngine;
using System.Collections;
using ClientCore;
using System;
using UnityEngine.UI;

public class WGourmetfestival : BaseWindow
{
    public Image[] ContentImage;
    public GameObject[] CakeLayer;
    public GameObject RewardFather;
    public GameObject[] RewardImage;
    public Image JinduImage;
    public Text TimeText;
    public Image[] GiftImage;
    public Sprite[] GiftSprite;
    public GameObject RewardFly;
    public Sprite[] rewardSprite;
    public Image GiftFlyImage;
    public GameObject GiftGroup;
    public Image giftDi;
    public Image giftgai;
    public Sprite[] _diSprite;
    public Sprite[] _gaiSprite;
    public GameObject GiftEffect;

    private bool isFilling = false;

    /// <summary>
    /// -1 means no milestone was reached on this show. Otherwise the value indexes GiftImage,
    /// RewardImage, rewardSprite, _diSprite and _gaiSprite, and it picks activity row rewardId +
    /// 10.
    /// </summary>
    private int rewardId = -1;
    /// <summary>
    /// Set in Awake to the latest instance; nothing in this class clears it.
    /// </summary>
    public static WGourmetfestival instance;


    /// <summary>
    /// Indexed by ThroughCount, so its 13 entries cover counts 0 to 12. For example, a count of 6
    /// sets a target fill of 0.483.
    /// </summary>
    private float[] progressValue = new float[]
    {
        0,
        0.127f,
        0.195f,
        0.269f,
        0.337f,
        0.41f,
        0.483f,
        0.554f,
        0.625f,
        0.698f,
        0.766f,
        0.841f,
        1
    };
    void Awake()
    {
        instance = this;
    }

    protected override void OnShow(params object[] param)
    {
        // Reset before ShowProgress because that method assigns rewardId only at the three
        // milestone counts.
        rewardId = -1;
        JinduImage.fillAmount = PlayerData.instance.FoodLastProgress;
        ShowProgress();
        isFilling = true;
        GiftGroup.SetActive(false);
        GiftEffect.SetActive(false);
        GiftFlyImage.gameObject.SetActive(false);
        // State 0 is the shown state; DesFoodActive and waitFroCloseReward set state 1 to leave.
        this.transform.GetComponent<Animator>().SetInteger("state", 0);
    }

    IEnumerator DesFoodActive()
    {
        yield return new WaitForSeconds(1.8f);
        this.transform.GetComponent<Animator>().SetInteger("state", 1);
    }

    /// <summary>
    /// The countdown text is redrawn once per second. The accumulator is reset to 0, so any time
    /// over the full second is dropped.
    /// </summary>
    const float checekTime = 1f;
    float _updeteTime = 0;
    /// <summary>
    /// Filling starts only after 1.5 s of visible time have built up in _addTime, which OnShow does
    /// not reset.
    /// </summary>
    const float OpenTime = 1.5f;
    float _addTime = 0;
    void Update()
    {
        if (!visible)
            return;
        _updeteTime += Time.deltaTime;
        if(_updeteTime >= checekTime)
        {
            FoodTimespeed();
            _updeteTime = 0;
        }
        _addTime += Time.deltaTime;
        if(_addTime >= OpenTime && isFilling)
        {
            if(JinduImage.fillAmount < PlayerData.instance.FoodProgress)
            {
                // Grows 0.003 per frame, so going from 0.195 to 0.269 takes 25 frames. The last
                // step can pass the target by less than 0.003.
                JinduImage.fillAmount += 0.003f;
            }
            else
            {
                isFilling = false;
                // Saved so the next show starts the bar where this fill ended.
                PlayerData.instance.FoodLastProgress = PlayerData.instance.FoodProgress;
                // The flag is cleared after one use, so only the first finished fill after it is
                // raised closes the window or plays the reward.
                if (TSingleton<ItemManager>.Singleton.isShowFoodActive)
                {
                    if (rewardId < 0)
                    {
                        StartCoroutine(DesFoodActive());
                    }
                    if (rewardId >= 0)
                    {
                        ShowReward();
                    }
                    TSingleton<ItemManager>.Singleton.isShowFoodActive = false;
                }
            }
        }
        // Escape takes the milestone reward only while it is shown, as its button does.
        if (Input.GetKeyDown(KeyCode.Escape) && rewardId >= 0 && RewardImage[rewardId].activeInHierarchy)
            CloseReward();
    }

    /// <summary>
    /// For counts outside 0 to 12, FoodProgress keeps its stored value and no milestone or cake
    /// layer is set.
    /// </summary>
    void ShowProgress()
    {
        if(GameRecord.User.ThroughCount >= 0 && GameRecord.User.ThroughCount <= 12)
        {
            PlayerData.instance.FoodProgress = progressValue[GameRecord.User.ThroughCount];
            JinduImage.fillAmount = PlayerData.instance.FoodLastProgress;
            if(GameRecord.User.ThroughCount >= 2)
            {
                CakeLayer[0].SetActive(true);
            }
            if (GameRecord.User.ThroughCount >= 6)
            {
                CakeLayer[1].SetActive(true);
            }
            if (GameRecord.User.ThroughCount >= 12)
            {
                CakeLayer[2].SetActive(true);
            }
            switch (GameRecord.User.ThroughCount)
            {
                case 2:
                    rewardId = 0;
                    break;
                case 6:
                    rewardId = 1;
                    break;
                case 12:
                    rewardId = 2;
                    // Reaching 12 ends the activity. It records the end time, turns the activity
                    // off, restarts the count at 0 and stores FoodOverLevel as one less than the
                    // current level, then saves.
                    PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
                    PlayerData.instance.IsFoodActiveOpen = false;
                    GameRecord.User.ThroughCount = 0;
                    GameRecord.User.FoodOverLevel = GameRecord.User.level - 1;
                    TSingleton<GameRecord>.Singleton.SaveUser(true);
                    break;
            }
        }
        // With no pending milestone, or when isShowFoodGift is set, the icons for reached
        // milestones switch at once. Otherwise ShowReward switches them after its pulse.
        if(rewardId < 0 || TSingleton<ItemManager>.Singleton.isShowFoodGift)
        {
            if (GameRecord.User.ThroughCount >= 2)
            {
                GiftImage[0].sprite = GiftSprite[0];
            }
            if (GameRecord.User.ThroughCount >= 6)
            {
                GiftImage[1].sprite = GiftSprite[1];
            }
            if (GameRecord.User.ThroughCount >= 12)
            {
                GiftImage[2].sprite = GiftSprite[2];
            }
        }
    }

    /// <summary>
    /// Requires rewardId 0 to 2. The chain pulses the gift icon to 1.3, then 0.7, then back to 1,
    /// at 0.5 s each, and swaps the icons. It then flies a copy to the world origin while scaling
    /// it to 3 over 1 s, opens the gift group and finally shows RewardImage[rewardId].
    /// </summary>
    public void ShowReward()
    {
        LeanTween.scale(GiftImage[rewardId].gameObject, new Vector3(1.3f, 1.3f, 1f), 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
        {
            LeanTween.scale(GiftImage[rewardId].gameObject, new Vector3(0.7f, 0.7f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(GiftImage[rewardId].gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    if (GameRecord.User.ThroughCount >= 2)
                    {
                        GiftImage[0].sprite = GiftSprite[0];
                    }
                    if (GameRecord.User.ThroughCount >= 6)
                    {
                        GiftImage[1].sprite = GiftSprite[1];
                    }
                    if (GameRecord.User.ThroughCount >= 12)
                    {
                        GiftImage[2].sprite = GiftSprite[2];
                    }
                    // These callbacks read the rewardId field when they run, not when the chain
                    // started.
                    GiftFlyImage.sprite = rewardSprite[rewardId];
                    GiftFlyImage.transform.position = GiftImage[rewardId].transform.position;
                    giftDi.sprite = _diSprite[rewardId];
                    giftgai.sprite = _gaiSprite[rewardId];
                    GiftFlyImage.gameObject.SetActive(true);
                    Fly(GiftFlyImage.gameObject, GiftImage[rewardId].transform.position, Vector3.zero);
                    LeanTween.scale(GiftFlyImage.gameObject, new Vector3(3, 3, 3), 1f).setOnComplete(() =>
                    {
                        GiftFlyImage.gameObject.SetActive(false);
                        GiftGroup.gameObject.SetActive(true);
                        RewardFather.gameObject.SetActive(true);
                        GiftGroup.GetComponent<Animator>().SetInteger("state", 1);
                        // The two moveZ tweens target z 0, and their completion callbacks set the
                        // timing: the effect shows after 0.9 s, and 0.6 s later the group hides
                        // and the reward image appears.
                        LeanTween.moveZ(GiftGroup, 0, 0.9f).setOnComplete(() =>
                        {
                            GiftEffect.gameObject.SetActive(true);
                            LeanTween.moveZ(GiftGroup, 0, 0.6f).setOnComplete(() =>
                            {
                                GiftEffect.gameObject.SetActive(false);
                                GiftGroup.gameObject.SetActive(false);
                                RewardImage[rewardId].gameObject.SetActive(true);
                            });
                        });
                    });
                });
            });
        });
    }

    public void CloseReward()
    {
        StartCoroutine(waitFroCloseReward());
    }

    /// <summary>
    /// After a 0.25 s delay, grants activity row rewardId + 10, so milestones 0, 1 and 2 pay rows
    /// 10, 11 and 12.
    /// </summary>
    IEnumerator waitFroCloseReward()
    {
        yield return new WaitForSeconds(0.25f);
        TableActivity activity = TSingleton<TableDB>.Singleton.ActivityTable[rewardId + 10];
        RewardFly.SetActive(false);
        // Each positive award is reported to StatManager. The item awards ChuiZi, ZhaDan, CaiHong,
        // ZhaYao and m_InfiniteStrength use the m_StatisticsId of GoodsTable rows 1004, 1003,
        // 1001, 1002 and 1007, in that order.
        if (activity.m_GoldAward > 0)
        {
            StatManager.instance.Bonus(activity.m_GoldAward, StatBonusSource.Activity);
        }
        if (activity.m_ChuiZiAward > 0)
        {
            StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), activity.m_ChuiZiAward, 0, StatBonusSource.Activity);
        }
        if (activity.m_ZhaDanAward > 0)
        {
            StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), activity.m_ZhaDanAward, 0, StatBonusSource.Activity);
        }
        if (activity.m_CaiHongAward > 0)
        {
            StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), activity.m_CaiHongAward, 0, StatBonusSource.Activity);
        }
        if (activity.m_ZhaYaoAward > 0)
        {
            StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), activity.m_ZhaYaoAward, 0, StatBonusSource.Activity);
        }
        if (activity.m_InfiniteStrength > 0)
        {
            StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1007].m_StatisticsId.ToString(), activity.m_InfiniteStrength, 0, StatBonusSource.Activity);
        }
        GameRecord.User.silver += activity.m_GoldAward;
        GameRecord.User.itemChuiziCount += activity.m_ChuiZiAward;
        GameRecord.User.itemZhaDanCount += activity.m_ZhaDanAward;
        GameRecord.User.itemCaihongCount += activity.m_CaiHongAward;
        GameRecord.User.itemZhaYaoCount += activity.m_ZhaYaoAward;
        // m_InfiniteStrength is added as minutes. If stamina is already infinite, the stored end
        // time is extended: an end 30 minutes away plus 60 becomes 90 minutes away. Otherwise the
        // end is counted from now and the infinite flag is set.
        if (Stamina.instance.staminaIsInfinite)
        {
            GameRecord.User.myTime = DateTime.Parse(GameRecord.User.myTime).AddMinutes(activity.m_InfiniteStrength).ToString();
        }
        else
        {
            GameRecord.User.myTime = DateTime.Now.AddMinutes(activity.m_InfiniteStrength).ToString();
            GameRecord.User.staminaIsInfinite = 1;
        }
        // Saved once after every counter has changed; then the reward layer hides and state 1
        // closes the window.
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        RewardFather.gameObject.SetActive(false);
        transform.GetComponent<Animator>().SetInteger("state", 1);
    }

    void FoodTimespeed()
    {
        // Hours come from TotalHours, so they can pass 23. For example, 26 h 5 min 9 s left shows
        // "26:05:09".
        TimeSpan timeLeft = DateTime.Parse(GameRecord.User.foodTime) - DateTime.Now;
        TimeText.text = ((int)timeLeft.TotalHours).ToString().PadLeft(2, '0') + ":" + timeLeft.Minutes.ToString().PadLeft(2, '0') + ":" + timeLeft.Seconds.ToString().PadLeft(2, '0');
    }

    private void Fly(GameObject obj, Vector3 from, Vector3 to)
    {
        // Both inner points sit gapoffest below the start, one at the end's x and one at the
        // start's x, so the path dips before reaching the end. The move takes 0.8 s.
        Vector3 middle1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 middle2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] vectors = { from, middle1, middle2, to };

        LTBezierPath path = new LTBezierPath(vectors);
        float time = 0.8f;
        LeanTween.move(obj, path.pts, time);
    }


    public void OpenFirstContent()
    {
        StartCoroutine(ShowContent(0));
    }

    public void OpenSecondContent()
    {
        StartCoroutine(ShowContent(1));
    }

    public void OpenThirdContent()
    {
        StartCoroutine(ShowContent(2));
    }

    /// <summary>
    /// Shows the image for 1 s. A second tap within that second starts another coroutine, and the
    /// first one hides the image when its second is up.
    /// </summary>
    IEnumerator ShowContent(int imageId)
    {
        ContentImage[imageId].gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        ContentImage[imageId].gameObject.SetActive(false);
    }
}
