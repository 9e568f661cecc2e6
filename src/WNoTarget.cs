/*
 * Shown when no pink jelly is on screen. It lists the level's remaining targets and turns on the
 * game panel mask. GameOver plays its close animation and, 0.33 s later, opens the GameFail
 * window. If no steps remain, it also closes the BuySteps window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ClientCore;

public class WNoTarget : BaseWindow
{
    public Text TipText;
    public Text[] rqeTexts;
    public Image[] reqImages;

    protected override void OnShow(params object[] param)
    {
        Target();
        TipText.text = "There's no pink jelly in the screen!";
        GamePanelControl.instance.bgMask.gameObject.SetActive(true);
    }
    

    public void GameOver()
    {
        // With zero steps left, any open BuySteps window is animated closed too, since the player
        // goes straight to the fail screen.
        if (GridManager.Instance().targetManager.getStep() == 0)
        {
            WBuySteps buySteps = (WBuySteps)TSingleton<ClientCore.UIManager>.Singleton.GetWindow("BuySteps");
            if (buySteps != null)
            {
                buySteps.GetComponent<Animator>().SetInteger("state", 1);
            }
        }
        GetComponent<Animator>().SetInteger("state", 1);
        StartCoroutine(waitClose());
    }
    IEnumerator waitClose()
    {
        yield return new WaitForSeconds(0.33f);
        TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("GameFail");
    }

    void Target()
    {
        int i = 0;
        foreach (KeyValuePair<string, TargetNum> item in GridManager.instance.targetManager.targetsDic)
        {
            // Targets beyond the number of text slots are skipped. reqImages has to be at least as
            // long as rqeTexts.
            if (i < rqeTexts.Length)
            {
                rqeTexts[i].text = item.Value.ToString();
                reqImages[i].gameObject.SetActive(true);
                reqImages[i].sprite = ClientCore.TSingleton<ClientCore.RTexture>.Singleton.LoadObjSprite(item.Key);
                i++;
            }
        }
    }
}
