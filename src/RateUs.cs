/*
 * Rating prompt window. Both buttons play closing animation state 1, hide the main panel mask and
 * call DesActiveHit. Only OnRate first opens RateUrl and records that the player rated.
 */
using ClientCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RateUs : BaseWindow
{
    private string RateUrl = "https://play.google.com/store/apps/details?id=com.example.puzzlegame";

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
       
    }

    public void OnRate()
    {
        Application.OpenURL(RateUrl);
        PlayerData.instance.IsHaveRate = true;
        GetComponent<Animator>().SetInteger("state", 1);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        MainPanelControl.instance.DesActiveHit();
    }

   
    public void NoThank()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        // Declining stores false, which overwrites a true value recorded earlier.
        PlayerData.instance.IsHaveRate = false;
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        MainPanelControl.instance.DesActiveHit();
    }

    private void OnApplicationFocus(bool focus)
    {
        
    }
    
   
}
