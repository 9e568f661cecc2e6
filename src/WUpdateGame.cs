/*
 * A post-update reward window. Showing it raises the main mask. GetReward hides the mask, clears
 * IsUpdateVersion, adds 500 silver, saves the user and sets the Animator's state to 1.
 */
using ClientCore;
using UnityEngine;

public class WUpdateGame : BaseWindow {

    protected override void OnShow(object[] param) {
        base.OnShow(param);
        //遮罩表面
        MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
    }

    public void GetReward() {
        //遮罩隐藏
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        //更新过
        PlayerData.instance.IsUpdateVersion = false;
        //领取金币
        GameRecord.User.silver += 500;
        //数据保持
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        //界面关毙
        GetComponent<Animator>().SetInteger("state", 1);
    }

}
