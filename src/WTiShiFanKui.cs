/*
 * Shows a short message chosen by GoodsManager.TiShiType, then after 1.5 seconds sets the
 * Animator's state to 1 to close it.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class WTiShiFanKui : BaseWindow {
    public Text TiShiText;

    protected override void OnShow(params object[] param) {
        // Type 4, or any value outside 1, 2, 3, 5 and 6, leaves the previous text in place.
        if (TSingleton<GoodsManager>.Singleton.TiShiType == 1) {
            TiShiText.text = "Unlocked Item!";
        }
        if (TSingleton<GoodsManager>.Singleton.TiShiType == 2) {
            TiShiText.text = "Purchase Succeed!";
        }
        if (TSingleton<GoodsManager>.Singleton.TiShiType == 3) {
            TiShiText.text = "Purchase Failed,insufficient balance!";
        }
        if (TSingleton<GoodsManager>.Singleton.TiShiType == 5) {
            TiShiText.text = "Not Enough Stars!";
        }
        if (TSingleton<GoodsManager>.Singleton.TiShiType == 6) {
            TiShiText.text = "Refresh！";
        }
        StartCoroutine(Wait());
    }
    void Update() {

    }

    System.Collections.IEnumerator Wait() {
        yield return new WaitForSeconds(1.5f);
        transform.GetComponent<Animator>().SetInteger("state", 1);
    }



    /// <summary>
    /// On hide, the map camera, if one exists, is left with operable set to false.
    /// </summary>
    protected override void OnHide() {
        base.OnHide();
        if (MapCamera.current != null) {
            MapCamera.current.operable = false;
        }
    }
}
