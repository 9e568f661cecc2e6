/*
 * Runs a lucky wheel. On creation it fills each slot from LuckyConfig's entries, and while the
 * window is visible and idle the wheel turns slowly. StartTurn shows a rewarded ad. On success it
 * picks a random entry and tweens the wheel so that entry's slot lands at the pointer. OnTweenEnd
 * then shows the prize, credits it to the user record and saves. Reward runs EffectFly, which
 * flies the prize to the main panel and closes the window. infoItemId carries the prize type from
 * OnTweenEnd to EffectFly, so Reward only makes sense after a spin has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ClientCore;
using Firebase.Analytics;

public class WLuckGuy : BaseWindow
{
    /// <summary>
    /// Degrees per wheel slot; eight slots make a full 360-degree turn.
    /// </summary>
    private const int ANGLE_PER_BLOCK = 45;
    /// <summary>
    /// Extra degrees added to every target angle so the wheel stops inside a slot rather than on
    /// its edge.
    /// </summary>
    private const int ANGLE_PER_BLOCK_2 = 22;
    public Button closeButton;
    public GameObject turnPanel;
    /// <summary>
    /// Indexed directly by ProbInfo.itemId, so it needs an entry at every itemId the config can
    /// return.
    /// </summary>
    public Sprite[] mySprite;        //奖励
    public GameObject GetReward;
    public Image GoldImage;
    public Text GoldText;
    public Image ItemsReward;
    public Image ItemsImage;
    public Text ItemsText;
    private bool isTexiaoRotate = false;
    public Image texiaoImage;
    private bool isStart = false;
    public Animator luckguy;

    public GameObject GoldFly;
    public GameObject DaojuFly;
    public Button statrButton;
    /// <summary>
    /// Set at the end of OnTweenEnd and read by EffectFly; 1 means gold, anything else takes the
    /// item path.
    /// </summary>
    private int infoItemId;//用于区分奖励类型
    
    protected override void OnCreated()
    {
        base.OnCreated();
        LuckyConfig.Load();

        // Slots pair with probInfos by position in child order, so probInfos needs at least as
        // many entries as there are UILuckItem children.
        UILuckItem[] luckItems = gameObject.GetComponentsInChildren<UILuckItem>();
        for (int i = 0; i < luckItems.Length; ++i)
        {
            UILuckItem luckItem = luckItems[i];
            ProbInfo info = LuckyConfig.config.probInfos[i];
            luckItem.NumText.text = info.count.ToString();

            luckItem.rewardImage.sprite = mySprite[info.itemId];
        }
    }
    /// <summary>
    /// Resets the idle spin and re-enables both buttons, which a previous spin turned off.
    /// </summary>
    protected override void OnShow(params object[] param)
    {
        isStart = true;
        isTexiaoRotate = false;
        closeButton.enabled = true;
        statrButton.enabled = true;
        PlayerData.instance.NewFirstLuckly = 2;
    }

    void Update()
    {
        if (!visible)   //界面显示时才能进行抽奖
            return;
        if (isStart)
        {
            // Rotation is 1.5 degrees per frame around -z, so the idle spin speed follows the
            // frame rate.
            turnPanel.transform.Rotate(Vector3.back * 1.5f);
        }
        if (isTexiaoRotate)
        {
            texiaoImage.transform.Rotate(Vector3.back * 1.5f);
        }
    }

    public void Reward()
    {
        StartCoroutine(EffectFly());
        MainPanelControl.instance.openLuckButton.gameObject.SetActive(false);
    }

    public void StartTurn()
    {   

        // All of the spin happens inside the reward callback; if the ad never reports a reward,
        // the wheel and buttons stay as they are.
        AdShowCallback curShowAdCallback = new AdShowCallback();

        curShowAdCallback.onRewardSuccess = (string str) =>
        {
            // Stops the idle rotation in Update so it does not add to the tweened rotation.
            isStart = false;
            closeButton.enabled = false;
            
            ProbInfo luckyInfo = LuckyConfig.RandomLuckyInfo();
            // With no entry picked, no tween starts; the idle spin and close button stay off as
            // set above.
            if (luckyInfo == null)
            {
                 return;
            }
            
              int id = luckyInfo.id;
              // The integer Range excludes its max, so this gives 6, 7 or 8 extra full clockwise
              // turns.
              int randNum = UnityEngine.Random.Range(6, 9);
              // Example: id 3 with randNum 7 gives 2*45 - 2520 + 22 = -2408 degrees.
              int rotNum = (id-1) * ANGLE_PER_BLOCK + randNum * -360 + ANGLE_PER_BLOCK_2;    //-360表示顺时针转,22是偏移量, (id - 1)*45是关键第几个转过去
            
            
            // RotateTo sets an absolute z angle, so the result lands on the same slot whatever the
            // current angle is; the spin lasts 6 seconds and slows near the end.
            Hashtable hash = iTween.Hash("time", 6.0f, "easetype", iTween.EaseType.easeOutQuad, "rotation", new Vector3(0, 0, rotNum));
            // When the tween finishes, iTween calls OnTweenEnd on this gameObject with the chosen
            // entry as its argument.
            hash.Add("oncomplete", "OnTweenEnd");
            hash.Add("oncompleteparams", luckyInfo);
            hash.Add("oncompletetarget", gameObject);
            iTween.RotateTo(turnPanel, hash);

            // Keeps a second tap from starting another ad and spin while this one runs.
            statrButton.enabled = false;
             return;
        };
        AdManager.instance.ShowAd("YOUR_LUCK_SPIN_AD_PLACEMENT_ID", curShowAdCallback);
    }

    public void Close()
    {
        StartCoroutine(waitForClose());
    }
    IEnumerator waitForClose()
    {
        // Waits 0.4 s for the state-4 close animation before hiding the main panel mask; the
        // window itself is not destroyed here.
        luckguy.SetInteger("state",4);
        yield return new WaitForSeconds(0.4f);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
    }
    

    /// <summary>
    /// Shows the prize popup and its rotating glow. Gold (itemId 1) uses the gold widgets; every
    /// other id uses the item widgets with mySprite[itemId]. It then credits by id: 1 adds silver,
    /// 2 to 5 add to an item counter, and 6 adds stamina. Each credit is logged as a RotaryReward
    /// bonus. Any other id is displayed but not credited. The record is saved afterwards.
    /// </summary>
    void OnTweenEnd(ProbInfo luckyInfo)
    {
        GetReward.SetActive(true);
        isTexiaoRotate = true;
        texiaoImage.gameObject.SetActive(true);
        if (luckyInfo.itemId == 1)
        {
            GoldImage.gameObject.SetActive(true);
            GoldText.text = luckyInfo.count.ToString();
            GoldImage.enabled = true;
            GoldText.enabled = true;
        }
        else {
            ItemsReward.gameObject.SetActive(true);
            ItemsImage.sprite = mySprite[luckyInfo.itemId];
            ItemsText.text = luckyInfo.count.ToString();
            ItemsReward.enabled = true;
            ItemsImage.enabled = true;
            ItemsText.enabled = true;
        }

        // The changes below go to the record returned by GameRecord.User, and the SaveUser call at
        // the end writes them.
        UserSetting us = GameRecord.User;
        if (luckyInfo.itemId == 1)
        {
            us.silver = us.silver + luckyInfo.count;
            StatManager.instance.Bonus(luckyInfo.count, StatBonusSource.RotaryReward);
        }

        if (luckyInfo.itemId == 2)     //ItemId 2得是 zhadan 也就是gameId
        {
            us.itemZhaDanCount = us.itemZhaDanCount + luckyInfo.count;
            StatManager.instance.Bonus(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), luckyInfo.count, 0, StatBonusSource.RotaryReward);
        }

        if (luckyInfo.itemId == 3)
        {
            us.itemCaihongCount = us.itemCaihongCount  + luckyInfo.count;
            StatManager.instance.Bonus(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), luckyInfo.count, 0, StatBonusSource.RotaryReward);
        }
       
        if (luckyInfo.itemId == 4)
        {
            us.itemChuiziCount = us.itemChuiziCount  + luckyInfo.count;
            StatManager.instance.Bonus(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), luckyInfo.count, 0, StatBonusSource.RotaryReward);
        }

        if (luckyInfo.itemId == 5)
        {
            us.itemZhaYaoCount = us.itemZhaYaoCount  + luckyInfo.count;
            StatManager.instance.Bonus(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), luckyInfo.count, 0, StatBonusSource.RotaryReward);
        }

        if (luckyInfo.itemId == 6)
        {
            Stamina.instance.IncreaseStamina(luckyInfo.count, IncreaseStaminaSource.Spin);
            StatManager.instance.Bonus(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1009].m_StatisticsId.ToString(), luckyInfo.count, 0, StatBonusSource.RotaryReward);
        }

        PlayerData.instance.NewLuckly = 2;
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser();
        // Stored last so that EffectFly, run later by Reward, knows which fly animation to play.
        infoItemId = luckyInfo.itemId;
    }

    /// <summary>
    /// Stops the glow and starts the popup's fly animation. Gold spawns five pooled effects 0.05 s
    /// apart, each flying from the popup's gold icon to the main panel gold icon. Other prizes fly
    /// one DaojuFly image to the main panel StartImage. After 1 s the target icon's isGet animation
    /// plays, the fly objects are hidden and the gold effects go back to the pool. The window then
    /// plays its close animation, hides the mask and destroys itself.
    /// </summary>
    IEnumerator EffectFly()
    {
        isTexiaoRotate = false;
        texiaoImage.gameObject.SetActive(false);
        GetReward.GetComponent<Animator>().SetBool("isFly", true);
        yield return new WaitForSeconds(0.25f);
        // Kept so the same five spawned effects can be despawned after the flight.
        GameObject[] gold = new GameObject[5];
        //金币飞行

        if (infoItemId == 1)
        {
            GoldImage.enabled = false;
            GoldText.enabled = false;
            for (int i = 0; i < 5; i++)
            {
                gold[i] = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly", PREFAB_TYPE.EFFECT);
                gold[i].transform.position = GoldImage.transform.position;
                Fly(gold[i].gameObject, gold[i].transform.position, MainPanelControl.instance.GoldImage.transform.position);
                yield return new WaitForSeconds(0.05f);
            }
        }
        //道具飞行
        else
        {
            DaojuFly.gameObject.SetActive(true);
            DaojuFly.GetComponent<Image>().sprite = mySprite[infoItemId];
            ItemsReward.enabled = false;
            ItemsImage.enabled = false;
            ItemsText.enabled = false;
            Fly(DaojuFly.gameObject, DaojuFly.transform.position, MainPanelControl.instance.StartImage.transform.position);

        }

        // Gives the 0.8 s flight in Fly time to finish before the target icon reacts.
        yield return new WaitForSeconds(1f);
        if (infoItemId == 1)
        {
            MainPanelControl.instance.GoldImage.GetComponent<Animator>().SetBool("isGet", true);
        }
        else {
            MainPanelControl.instance.StartImage.GetComponent<Animator>().SetBool("isGet", true);
        }
        GoldFly.gameObject.SetActive(false);
        DaojuFly.gameObject.SetActive(false);
        if (infoItemId == 1)
        {
            for (int i = 0; i < 5; i++)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(gold[i], PREFAB_TYPE.EFFECT);
            }
        }

        yield return new WaitForSeconds(0.1f);
        GetReward.SetActive(false);
        luckguy.SetInteger("state", 4);
    
        yield return new WaitForSeconds(0.4f);
         MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        OnDestroy();
    }

    /// <summary>
    /// Moves obj from `from` to `to` along a LeanTween Bezier path over 0.8 s. The two control
    /// points share a height offset from the start by Constants.gapoffest, one aligned with the
    /// target's x and one with the start's x.
    /// </summary>
    void Fly(GameObject obj, Vector3 from, Vector3 to)
    {
        Vector3 vec1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 vec2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] vec = { from, vec1, vec2, to };
        LTBezierPath ltPath1 = new LTBezierPath(vec);
        float round = 0.8f;
        LeanTween.move(obj, ltPath1.pts, round).setEase(LeanTweenType.easeOutSine);

    }
}
