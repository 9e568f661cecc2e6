/*
 * Receive plays closing state 1, waits 0.33 seconds, then opens GetProfits with the fixed
 * arguments 100, true, hammer reward type and 1.
 */
using ClientCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WShowProfits : BaseWindow {

    protected override void OnShow(params object[] param) {
        base.OnShow(param);
    }
    public void Receive()
    {
        StartCoroutine(waitFor());
    }
    IEnumerator waitFor()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        // The delay lets the closing animation play before the next window opens.
        yield return new WaitForSeconds(0.33f);
        TSingleton<UIManager>.Singleton.ShowWindow("GetProfits", new object[] { 100, true, RewardType.HammerType, 1 }, UILayer.Popup, null);
    }
}
