/*
 * Victory popup. OnShow fills the stamina, line-power, gold and reward labels. It hides the close
 * button for 2 s, updates the pass and fail streaks, lowers or resets PlayerAbility, and starts
 * the stamina countdown. The GameVictory button runs EffectFly: five pairs of pooled effects fly
 * along curved paths, and then MoveEnd credits the silver and line-power rewards, resets the stuck
 * count and saves. Finally it goes to the juice event reward view or back to the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
public class WGameVictory : BaseWindow {
    public Text AllRewardText;
    public Text XinCount;
    public Text PhysicaCount;
    public Text LinePowerCount;
    public Text GoldCount;
    public Button CloseButton;
    public Image GoldImage;
    public Image LinePowerImage;
    public Image xinImage;
    public Image AllRewardImage;

    public GameObject texiao;
    public GameObject maria;
    public CanvasGroup group;

    /// <summary>
    /// Countdown timer attached to this object in OnCreated; CheckStamina drives it.
    /// </summary>
    private TimerBehaviour _timer;

    protected override void OnCreated()
    {
        base.OnCreated();
        texiao.SetActive(false);
        _timer = TimerManagerEx.GetTimer(gameObject);
    }

    protected override void OnShow(params object[] param)
    {
        CloseButton.gameObject.SetActive(false);
        StartCoroutine(waitForCloseButton());
        XinCount.text = Stamina.instance.stamina.ToString();
        LinePowerCount.text = LinePower.instance.linePower.ToString();
        GoldCount.text = GameRecord.User.silver.ToString();
        if (Stamina.instance.staminaIsInfinite)
        {
            // Infinite stamina replaces the number with the infinity sign.
            XinCount.text = "∞";
        }
        AllRewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
        //continuous failed or not
        PlayerData.instance.ContinuousFailLevels = 0;
        PlayerData.instance.ContinuousPassLevels++;
        // Five wins in a row reset ability to 0. Otherwise it drops by the level's s2 but never
        // below 0; for example, ability 10 with s2 = 4 gives 6, and ability 3 with s2 = 4 gives 0.
        if (PlayerData.instance.ContinuousPassLevels>=5)
        {
            PlayerData.instance.PlayerAbility = 0;
        }
        else
        {
            PlayerData.instance.PlayerAbility=Mathf.Max(PlayerData.instance.PlayerAbility- TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()].m_difficult_s2,0);
        }
 
        CheckStamina();
    }
    
    private void CheckStamina()
    {
        // When stamina is full the countdown stops and the label reads Full.
        if (Stamina.instance.isFullStamina)
        {
            _timer.StopTimer();
            PhysicaCount.text = "Full";
            return;
        }
        if (Stamina.instance.isRecovering)
        {
            // Remaining time until the next stamina point, converted from milliseconds to seconds;
            // for example, a 300000 spacing with 120000 elapsed gives 180.
            uint countDownTime = (uint)((Stamina.instance.TimerSpacing - (SystemTime.Singleton.ServerTime - GameRecord.User.staminaLastTime)) / 1000);
            PhysicaCount.text = SystemTime.GetTimeMinFormat(countDownTime);
            // The timer reports the remaining seconds t on each tick, and the label shows them in
            // minute format.
            _timer.StartTimer(countDownTime, (uint t) =>
            {
                PhysicaCount.text = SystemTime.GetTimeMinFormat(t);
            });
        }
    }

    IEnumerator waitForCloseButton()
    {
        yield return new WaitForSeconds(2f);
        CloseButton.gameObject.SetActive(true);
    }

    public void GameVictory()
    {
        CloseButton.gameObject.SetActive(false);
        StartCoroutine(EffectFly());
    }
    IEnumerator EffectFly()
    {
        GameObject gold=null;
        GameObject linepower=null;
        transform.GetComponent<Animator>().SetInteger("state", 1);
        xinImage.gameObject.SetActive(false);
        AllRewardImage.gameObject.SetActive(false);
        // The 1 s tween is used for its completion callback, which plays sound 4 as the effects
        // fly.
        LeanTween.moveZ(gameObject, 0, 1f).setOnComplete(
            ()=>{
                SoundManager.instance.PlayAudio(4,0);
            });
        // Five gold and five line-power effects spawn 0.05 s apart. Gold flies from the reward
        // icon to the gold counter and line power from the heart icon to the line-power counter.
        for (int i=0;i<5;i++)
        {
            gold =TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly",PREFAB_TYPE.EFFECT);
            linepower = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_LinePower_Fly",PREFAB_TYPE.EFFECT);
            gold.transform.position = AllRewardImage.transform.position;
            linepower.transform.position = xinImage.transform.position;
            Fly(gold.gameObject, gold.transform.position, GoldImage.transform.position);
            Fly(linepower.gameObject, linepower.transform.position, LinePowerImage.transform.position);
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(0.8f);
        StartCoroutine(MoveEnd());
    }
    private void Fly(GameObject obj,Vector3 from, Vector3 to)
    {
        // Both middle guides sit gapoffest below the start height, one under the target x and one
        // under the start x, so the path dips downward before reaching the target.
        Vector3 middle1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 middle2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] guides = new Vector3[] { from, middle1, middle2, to };
        LTBezierPath bezierPath = new LTBezierPath(guides);
        float length = 1f;
        // After the 1 s flight the effect goes back to the pool rather than being destroyed.
        LeanTween.move(obj, bezierPath.pts, length).setOnComplete(() =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(obj, PREFAB_TYPE.EFFECT);
            
        }).setEase(LeanTweenType.easeInQuad);

    }
    IEnumerator MoveEnd()
    {
        // Rewards are credited only once the fly effects finish; the labels are then refreshed
        // from the new totals.
        GameRecord.User.silver += TSingleton<GoodsManager>.Singleton.levelRewardCount;
        StatManager.instance.Bonus(TSingleton<GoodsManager>.Singleton.levelRewardCount, StatBonusSource.PassLevel);
        // The line-power award comes from LevelGoldTable, keyed by the same integer level name.
        LinePower.instance.AddLinePower(TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_LinePowerAwards);
        GameRecord.User.stuckCount = 0;
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        LinePowerCount.text = LinePower.instance.linePower.ToString();
        GoldCount.text = GameRecord.User.silver.ToString();
        yield return new WaitForSeconds(0.9f);
        GamePanelControl.instance.bgMask.gameObject.SetActive(false);
        if (PlayerData.instance.IsJuiceActiveOpen && PlayerData.instance.JuiceHasCollect >=Constants.juice_collect_count)
        {
            TSingleton<UIManager>.Singleton.OnDataChange("JuiceFestival", new object[] { "showReward", EXIT_TYPE.VICTORY });
        }
        else
        {
            TSingleton<Scene>.Singleton.EnterScene((int)SceneType.MainPanel, GameRecord.User.level);
        }
        
        OnDestroy();
        // When the food event is open, ItemManager is flagged to show it.
        if(PlayerData.instance.IsFoodActiveOpen)
        {
            TSingleton<ItemManager>.Singleton.isShowFoodActive = true;
        }
      
    }
    
}
