/*
 * Closing plays the child animator's state 1 and hides the main panel mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class WNoLevel : BaseWindow
{
    public void Close()
    {
        GetComponentInChildren<Animator>().SetInteger("state", 1);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
    }
}
