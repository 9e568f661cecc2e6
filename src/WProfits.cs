/*
 * A profits window. OnShow shows the deposit box count and a bar filled as count/1000. Collect is
 * enabled only while the box holds gold. OnShow disables all three receive buttons, then Init
 * enables those whose time slot contains the current time and whose claim flag is still 1.
 * ReceiveProfits marks a slot claimed (flag 2), shows its reward through ProfitManager, saves and
 * animates closed. CollectGold animates closed, then after 0.33 s asks ProfitManager to pay out
 * the box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;


public class WProfits : BaseWindow
{
    public Image progressImage;
    public Text CollectCount;
    public Text morningGold;
    public Text noonGold;
    public Text nightGold;

    public Button[] receiveButton;

    public Button collectButton;

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        CollectCount.text = ClientCore.GameRecord.User.DepositBoxCount.ToString();
        // Example: 250 gives 0.25. Image.fillAmount clamps to 0..1, so 1000 or more shows a full
        // bar.
        progressImage.fillAmount = 
            ClientCore.GameRecord.User.DepositBoxCount*1f / 1000f;

        // Usable only while the box holds gold, whatever an earlier show left.
        if (ClientCore.GameRecord.User.DepositBoxCount <= 0)
        {
            collectButton.enabled = false;
        }
        else
        {
            collectButton.enabled = true;
        }
        if (MainPanelControl.instance!=null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
        }

        // All buttons are disabled first, so only Init's checks can turn them on for this show.
        for (int i = 0; i < receiveButton.Length; i++)
        {
            receiveButton[i].enabled = false;
        }
        
        Init();
        morningGold.text = ProfitManager.instance.morningCount.ToString();
        noonGold.text = ProfitManager.instance.noonCount.ToString();
        nightGold.text = ProfitManager.instance.nightCount.ToString();
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser();
    }
    
    private void Init()
    {
        //领取分红
        TimeSpan myTime = Convert.ToDateTime(ClientCore.SystemTime.instance.GetNowTime()).TimeOfDay;
        string morningBegin = "09:00";
        string morningEnd = "12:59";
        // Parsing "HH:mm" yields today's date at that time; TimeOfDay keeps only the time,
        // matching myTime.
        TimeSpan beginTime = DateTime.Parse(morningBegin).TimeOfDay;
        TimeSpan endTime = DateTime.Parse(morningEnd).TimeOfDay;
        // A slot runs from its first minute to the end of its last, so 12:59:30 is still in the
        // morning slot; 00:00-09:00 enables no button.
        if (myTime >= beginTime && myTime < endTime.Add(TimeSpan.FromMinutes(1)) && ClientCore.GameRecord.User.GetFirstProfits == 1)
        {
            receiveButton[0].enabled = true;
        }

        string afteronsBegin = "13:00";
        string afteronsEnd = "19:59";
        TimeSpan beginTime1 = DateTime.Parse(afteronsBegin).TimeOfDay;
        TimeSpan endTime1 = DateTime.Parse(afteronsEnd).TimeOfDay;
        if (myTime >= beginTime1 && myTime < endTime1.Add(TimeSpan.FromMinutes(1)) && ClientCore.GameRecord.User.GetSecondProfits == 1)
        {
            receiveButton[1].enabled = true;
        }

        string nightBegin = "20:00";
        string nightEnd = "23:59";
        TimeSpan beginTime2 = DateTime.Parse(nightBegin).TimeOfDay;
        TimeSpan endTime2 = DateTime.Parse(nightEnd).TimeOfDay;
        if (myTime >= beginTime2 && myTime < endTime2.Add(TimeSpan.FromMinutes(1)) && ClientCore.GameRecord.User.GetThirdProfits == 1)
        {
            receiveButton[2].enabled = true;
        }

    }

    /// <summary>
    /// id is 1-based and maps to receiveButton[0..2]: 1 morning, 2 noon, 3 night. Any other id only
    /// saves and animates.
    /// </summary>
    public void ReceiveProfits(int id)
    {
        if (id == 1)
        {
            ClientCore.GameRecord.User.GetFirstProfits = 2;
            ProfitManager.instance.ShowProfitReward(ProfitManager.instance.morningId, ProfitManager.instance.morningCount);
        }else if(id == 2)
        {
            ClientCore.GameRecord.User.GetSecondProfits = 2;
            ProfitManager.instance.ShowProfitReward(ProfitManager.instance.noonId, ProfitManager.instance.noonCount);
        }
        else if (id == 3)
        {
            ClientCore.GameRecord.User.GetThirdProfits = 2;
            ProfitManager.instance.ShowProfitReward(ProfitManager.instance.nightId, ProfitManager.instance.nightCount);
        }

        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser();
        // Only plays the close animation; unlike Close, it leaves the main panel mask as it is.
        GetComponent<Animator>().SetInteger("state", 1);
    }



    public void CollectGold()
    {
        StartCoroutine(waitForCollect());
    }
    IEnumerator waitForCollect()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        // Waits for the 0.33 s close animation before ProfitManager shows the collection step.
        yield return new WaitForSeconds(0.33f);
        //调用显示分红收集界面函数
        
        ProfitManager.instance.GetDepositBoxMoney();
        
    }


    public void Close()
    {
        // Plays the close animation and hides the main panel mask when a main panel exists.
        GetComponent<Animator>().SetInteger("state", 1);
        if (MainPanelControl.instance!=null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        }
    }
}
