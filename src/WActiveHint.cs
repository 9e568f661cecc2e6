/*
 * Festival hint window. OnShow casts param[0] to ACTIVITY_TYPE and sets the title. Update rewrites
 * a countdown to that activity's stored end time every frame. Both buttons play closing state 1
 * and wait 0.33 s. Close then hides the main panel mask, while OpenStartGame opens StartLevel and,
 * when the gourmet activity is open, Gourmetfestival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WActiveHint : BaseWindow
{
    public TextMeshProUGUI TitleText;
    public Image ActiveImage;
    public Text TimeText;

    /// <summary>
    /// Selects which end time Update reads. Types other than GOURMET and JUICE leave the timer text
    /// as it is.
    /// </summary>
    private ClientCore.ACTIVITY_TYPE currentType;
    
    private enum ActivitySprite
    {
        activity_meishijiehuodongtu =1,
        activity_guozhijiehuodongtu =2,
    }

    void Start()
    {
    }

    /// <summary>
    /// Countdown refreshed every frame. Both timers add whole days to the hours, so 1 day 3 h
    /// shows as 27.
    /// </summary>
    void Update()
    {
        if (currentType ==ACTIVITY_TYPE.GOURMET)
        {
            // foodTime must parse with DateTime.Parse, and it is parsed again on every frame.
            DateTime endTime = DateTime.Parse(GameRecord.User.foodTime);
            TimeSpan haveTime = endTime - DateTime.Now;
            int h = haveTime.Hours + haveTime.Days * 24;
            // Each part is padded to two digits. For example, 27 h 4 min 9 s shows 27:04:09, and
            // hours over 99 take three digits.
            TimeText.text = h.ToString().PadLeft(2, '0') + ":" + haveTime.Minutes.ToString().PadLeft(2, '0') + ":" +
                            haveTime.Seconds.ToString().PadLeft(2, '0');
        }
        if (currentType == ClientCore.ACTIVITY_TYPE.JUICE)
        {
            // The juice end time comes from PlayerData rather than the user record.
            DateTime endTime = DateTime.Parse(PlayerData.instance.LastJuiceTime);
            TimeSpan haveTime = endTime - DateTime.Now;
            int h = haveTime.Hours + haveTime.Days * 24;
            TimeText.text = h.ToString().PadLeft(2, '0') + ":" + haveTime.Minutes.ToString().PadLeft(2, '0') + ":" +
                            haveTime.Seconds.ToString().PadLeft(2, '0');
        }
    }

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        // param[0] must be a boxed int.
        showActivityContent((int)param[0]);
    }

    void showActivityContent(int activityType)
    {
        currentType = (ClientCore.ACTIVITY_TYPE) activityType;
        TableActivity sourceTable = null;
        // Gourmet reads ActivityTable row 8 and juice reads row 9. Any other type sets neither the
        // title nor the row.
        switch ((ClientCore.ACTIVITY_TYPE) activityType)
        {
            case ClientCore.ACTIVITY_TYPE.GOURMET:
                sourceTable = TSingleton<TableDB>.Singleton.ActivityTable[8];
                TitleText.text = "GOURMET\r\nFESTIVAL";
                
                break;
            case ACTIVITY_TYPE.JUICE:
                sourceTable = TSingleton<TableDB>.Singleton.ActivityTable[9];
                TitleText.text ="JUICE\r\nFESTIVAL";

                break;
        }
    }

    public void Close()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        StartCoroutine(waitForClose());
    }

    IEnumerator waitForClose()
    {
        // The 0.33 s delay lets closing animation state 1 play before the mask is hidden.
        yield return new WaitForSeconds(.33f);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        MainPanelControl.instance.DesActiveHit();
    }

    public void OpenStartGame()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        StartCoroutine(waitForStart());
    }
    

    IEnumerator waitForStart()
    {
        yield return new WaitForSeconds(.33f);
        TSingleton<UIManager>.Singleton.ShowWindow("StartLevel");
        // Gourmetfestival is opened after StartLevel only for the gourmet type with
        // IsFoodActiveOpen set.
        if (currentType ==ACTIVITY_TYPE.GOURMET)
        {
            if (PlayerData.instance.IsFoodActiveOpen)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("Gourmetfestival");
            }
        }
        OnDestroy();
    }
}
