/*
 * Level-failed popup. OnShow updates the player record: it moves the special-park state from 1 to
 * 2, bumps the stuck count and saves, lengthens the fail streak, zeroes the pass streak and raises
 * PlayerAbility once the streak passes the level's difficulty threshold. A short delay then brings
 * the character in. Replay and Close both play the same exit animations and then route elsewhere.
 * If the juice event is open with enough collected, the event's reward view is shown. Otherwise
 * Replay goes to the start-level or stamina window, and Close ends the game.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
public class WGameFail : BaseWindow {
    public Text TitleText;
    public Animator failAnimator;
    public Animator peopleAnimator;
    public GameObject maria;
    protected override void OnShow(params object[] param)
    {
        // Only state 1 is changed, so this runs once; it stores a local time one hour ahead as a
        // string.
        if (GameRecord.User.IntSpecialPark == 1)
        {
            GameRecord.User.IntSpecialPark = 2;
            GameRecord.User.IsShowSpecial = true;
            GameRecord.User.SpecialParkTime = System.DateTime.Now.AddHours(1).ToString();
        }
        TitleText.text = "Level:" + GameRecord.User.level;
        GameRecord.User.stuckCount++;
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        PlayerData.instance.ContinuousFailLevels++;
        PlayerData.instance.ContinuousPassLevels = 0;
        // DifficultControl is keyed by the level's integer name; m_difficult_n is the number of
        // consecutive fails allowed before ability is raised.
        if (PlayerData.instance.ContinuousFailLevels > TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()].m_difficult_n)
        {
            if (GameRecord.User.staminaIsInfinite == 1)
            {
                // With infinite stamina only a quarter of s1 is added; for example, s1 = 8 adds 2
                // here and adds 8 in the other branch.
                PlayerData.instance.PlayerAbility += TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()].m_difficult_s1 /4;
            }
            else
            {
                PlayerData.instance.PlayerAbility += TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()].m_difficult_s1;
            }
        }
        StartCoroutine(waitForMaria());
    }
    IEnumerator waitForMaria()
    {
        // Waits 0.4 s before the character appears and starts its animation.
        yield return new WaitForSeconds(0.4f);
        maria.SetActive(true);
        peopleAnimator.SetInteger("state", 1);

    }
    void Update () {
		
	}
    /// <summary>
    /// 重试动画
    /// </summary>
    IEnumerator waitFroReplay()
    {
        // The character leaves first (0.5 s) and then the panel closes (0.33 s), so teardown and
        // routing happen after both animations.
        peopleAnimator.SetInteger("state", 2);
        yield return new WaitForSeconds(0.5f);
        maria.SetActive(false);
        failAnimator.SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
        if (PlayerData.instance.IsJuiceActiveOpen && PlayerData.instance.JuiceHasCollect >Constants.juice_collect_count)
        {
            TSingleton<UIManager>.Singleton.OnDataChange("JuiceFestival", new object[] { "showReward", EXIT_TYPE.FAILRETRY });
        }
        else
        {
            // A retry goes straight to the start-level popup when stamina is enough; otherwise the
            // game is closed and the stamina window is opened.
            if(Stamina.instance.enoughStamina)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new object[0], UILayer.Popup, null);
            }
            else
            {
                GamePanelControl.instance.CloseGame();
                TSingleton<UIManager>.Singleton.ShowWindow("Physica", new object[0], UILayer.Popup, null);
            }
        }
    }
    IEnumerator waitFroClose()
    {
        peopleAnimator.SetInteger("state", 2);
        yield return new WaitForSeconds(0.5f);
        maria.SetActive(false);
        failAnimator.SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
        if (PlayerData.instance.IsJuiceActiveOpen && PlayerData.instance.JuiceHasCollect > Constants.juice_collect_count)
        {
            TSingleton<UIManager>.Singleton.OnDataChange("JuiceFestival", new object[] { "showReward", EXIT_TYPE.FAILGIVEUP });
        }
        else
        {
            // Giving up always closes the game; the stamina window opens only if stamina is short.
            GamePanelControl.instance.CloseGame();
            if (!Stamina.instance.enoughStamina)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("Physica", new object[0], UILayer.Popup, null);
            }
        }
    }
    public void Replay()
    {
        StartCoroutine(waitFroReplay());
    }
    public void Close()
    {
        StartCoroutine(waitFroClose());
    }


}
