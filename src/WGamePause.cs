/*
 * Pause popup that lists the level's remaining targets. OnShow hides every target slot and lets
 * Target fill one slot per target. If the targets are already met, the quit button is made
 * unclickable. ContinueGame animates out and hides the game's background mask. GameOver clears the
 * item selection, shows the juice event reward or closes the game, and records a level-quit stat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
public class WGamePause : BaseWindow {

    public Text[] rqeTexts;
    public Image[] reqImages;
    public Button QuitButton;
    protected override void OnShow(params object[] param)
    {
        for(int i=0;i<reqImages.Length;i++)
        {
            reqImages[i].gameObject.SetActive(false);
        }
        Target();
        if (GridManager.Instance().targetManager.isFinishTarget)
        {
            // Only the Button component is disabled, so the button stays visible but no longer
            // reacts to clicks.
            QuitButton.enabled = false;
        }
    }
    void Update () {

    }

    public void ContinueGame()
    {
        StartCoroutine(waitForContinue());
    }
   
    IEnumerator waitForContinue()
    {
        transform.GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
        GamePanelControl.instance.bgMask.gameObject.SetActive(false);
    }
    public void GameOver()
    {
        TSingleton<ItemManager>.Singleton._itemId.Clear();
        // The closing animation is started but not waited for; the window is torn down at the end
        // of this method.
        base.transform.GetComponent<Animator>().SetInteger("state", 1);
        // Unlike the fail popup, this check uses >=, so reaching the collect count exactly is
        // enough to show the reward.
        if(PlayerData.instance.IsJuiceActiveOpen && PlayerData.instance.JuiceHasCollect >= Constants.juice_collect_count)
        {
            TSingleton<UIManager>.Singleton.OnDataChange("JuiceFestival", new object[] { "showReward", EXIT_TYPE.PAUSE });
        }
        else
        {
            GamePanelControl.instance.CloseGame();
        }
        Dictionary<StatEventParam, string> dictionary = new Dictionary<StatEventParam, string>();
        dictionary.Add(StatEventParam.Level, GridManager.instance.getLevelConfig().levelname);
        StatManager.instance.Event(StatEvent.Level_Quit, dictionary);
        OnDestroy();
    }
    public void Target()
    {
        int i = 0;
        foreach (var item in GridManager.instance.targetManager.targetsDic)
        {
            // Targets beyond the number of text slots are dropped. Because i is also used to index
            // reqImages, that array needs at least as many entries as rqeTexts.
            if (i < rqeTexts.Length)
            {
                rqeTexts[i].text = item.Value.ToString();
                reqImages[i].gameObject.SetActive(true);
                reqImages[i].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(item.Key);
                i++;
            }
        }
        
    }
}
