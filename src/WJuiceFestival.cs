/*
 * Shows a juice collection bar and the gold award of activity row 13. OnDataChange takes messages:
 * "add" with a count raises PlayerData's collected total and recomputes the target fraction.
 * "showReward" with an EXIT_TYPE shows the reward, credits the gold, turns the activity off, saves
 * and keeps the exit type. onClick routes on that exit type and destroys the window, while Update
 * grows the bar toward the target.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
public class WJuiceFestival : BaseWindow,DataDirtyInterface
{
    public Image JuiceImage;
    public GameObject RewardObj;
    public Text GoldCount;
    private float progress;
    private EXIT_TYPE exitType;
    protected override void OnShow(params object[] param)
    {
        GoldCount.text = TSingleton<TableDB>.Singleton.ActivityTable[13].m_GoldAward.ToString();
        JuiceImage.fillAmount = 0;
        setProgress();
    }

    void setProgress()
    {
        // The float cast avoids integer division: 15 collected out of 20 gives 0.75. Totals past
        // the goal clamp to 1.
        progress = (float)PlayerData.instance.JuiceHasCollect / Constants.juice_collect_count;
        if (progress >= 1)
            progress = 1;
    }

    public void OnDataChange(params object[] os)
    {
        // os[0] picks the message. os[1] must be a boxed int for "add" and a boxed EXIT_TYPE for
        // "showReward", or the casts throw.
        if (os[0].ToString().Equals("add"))
        {
            PlayerData.instance.JuiceHasCollect += (int)os[1];
            setProgress();
        }
        else if (os[0].ToString().Equals("showReward"))
        {
            RewardObj.SetActive(true);
            GameRecord.User.silver += TSingleton<TableDB>.Singleton.ActivityTable[13].m_GoldAward;
            PlayerData.instance.IsJuiceActiveOpen = false;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            // Kept for onClick, which routes on it.
            exitType = (EXIT_TYPE)os[1];
        }
    }

    public void onClick()
    {
        // An exit type not listed here only destroys the window.
        switch(exitType)
        {
            case EXIT_TYPE.PAUSE:
            case EXIT_TYPE.VICTORY:
            case EXIT_TYPE.FAILGIVEUP:
                GamePanelControl.instance.CloseGame();
                if(!Stamina.instance.enoughStamina)
                    TSingleton<UIManager>.Singleton.ShowWindow("Physica", new UnityEngine.Object[0]);
                break;
            case EXIT_TYPE.FAILRETRY:
                if (Stamina.instance.enoughStamina)
                    TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0]);
                else
                {
                    GamePanelControl.instance.CloseGame();
                    TSingleton<UIManager>.Singleton.ShowWindow("Physica", new UnityEngine.Object[0]);
                }
                break;
        }
        TSingleton<UIManager>.Singleton.DestroyWindow("JuiceFestival");
        
    }

    void Update()
    {
        if (JuiceImage.fillAmount < progress)
        {
            // Rises 0.01 per frame, so a full bar from 0 takes 100 frames. The bar never shrinks
            // if progress drops.
            JuiceImage.fillAmount += 0.01f;
        }
    }
}
