/*
 * Fills a five-slot reward popup from activity table row 14 when the window is created, showing
 * only awards above zero, each with a spinning image. GetReward plays an ad, and its success
 * handler adds all five amounts to the user record, clears three gift-box flags in PlayerData,
 * saves, hides the main panel's openFree object and closes. Close clears IsShowGiftBox, sets the
 * Animator to state 1 and hides the main panel's mask.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class WGiftBox : BaseWindow
{

    /// <summary>
    /// GiftObj and texiaoImage are parallel arrays: index i in both belongs to one award, in the
    /// order gold, ChuiZi, ZhaDan, CaiHong, ZhaYao. Each needs at least five entries when all five
    /// awards are positive.
    /// </summary>
    public RewardItems[] GiftObj;
    public Image[] texiaoImage;
    public Button FreeButton;

    protected override void OnCreated()
    {
        base.OnCreated();
        InitGift();
    }

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        // Re-enabled on every show because the ad success handler disables it. InitGift runs only
        // from OnCreated, so the amounts shown are set once per window instance.
        FreeButton.enabled = true;
    }

    void Update()
    {
        if (!visible)
            return;

        // Turns each active image 1.5 degrees about the z axis per frame (Vector3.back points
        // along negative z), so the spin speed follows the frame rate.
        for(int i = 0; i < texiaoImage.Length; i++)
        {
            if (texiaoImage[i].IsActive())
                texiaoImage[i].transform.Rotate(Vector3.back * 1.5f);
        }
    }

    void InitGift()
    {
        // All slots and images start hidden, and only awards above zero are shown again below. For
        // example, a zero ZhaDan amount leaves slot 2 and image 2 hidden.
        for (int i = 0; i < GiftObj.Length; i++)
        {
            GiftObj[i].itemsObj.SetActive(false);
        }
        for (int i = 0; i < texiaoImage.Length; i++)
        {
            texiaoImage[i].gameObject.SetActive(false);
        }
        TableActivity table = TSingleton<TableDB>.Singleton.ActivityTable[14];
        if (table.m_GoldAward > 0)
        {
            GiftObj[0].itemsObj.SetActive(true);
            GiftObj[0].itemsText.text = table.m_GoldAward.ToString();
            texiaoImage[0].gameObject.SetActive(true);
        }
        if (table.m_ChuiZiAward > 0)
        {
            GiftObj[1].itemsObj.SetActive(true);
            GiftObj[1].itemsText.text = table.m_ChuiZiAward.ToString();
            texiaoImage[1].gameObject.SetActive(true);
        }
        if (table.m_ZhaDanAward > 0)
        {
            GiftObj[2].itemsObj.SetActive(true);
            GiftObj[2].itemsText.text = table.m_ZhaDanAward.ToString();
            texiaoImage[2].gameObject.SetActive(true);
        }
        if (table.m_CaiHongAward > 0)
        {
            GiftObj[3].itemsObj.SetActive(true);
            GiftObj[3].itemsText.text = table.m_CaiHongAward.ToString();
            texiaoImage[3].gameObject.SetActive(true);
        }
        if (table.m_ZhaYaoAward > 0)
        {
            GiftObj[4].itemsObj.SetActive(true);
            GiftObj[4].itemsText.text = table.m_ZhaYaoAward.ToString();
            texiaoImage[4].gameObject.SetActive(true);
        }
    }

    public void GetReward()
    {
        AdShowCallback callback = new AdShowCallback();
        // Only the success handler is set, so other ad outcomes grant nothing from this method and
        // leave the window open.
        callback.onRewardSuccess = (str) =>
        {
            FreeButton.enabled = false;
            // Row 14 is read again here, so the amounts granted match the table at reward time.
            // Zero amounts add nothing.
            TableActivity table = TSingleton<TableDB>.Singleton.ActivityTable[14];
            GameRecord.User.silver += table.m_GoldAward;
            GameRecord.User.itemChuiziCount += table.m_ChuiZiAward;
            GameRecord.User.itemZhaDanCount += table.m_ZhaDanAward;
            GameRecord.User.itemCaihongCount += table.m_CaiHongAward;
            GameRecord.User.itemZhaYaoCount += table.m_ZhaYaoAward;
            PlayerData.instance.IsFirstGiftBox = false;
            PlayerData.instance.IsSecondGiftBox = false;
            PlayerData.instance.IsThirdGiftBox = false;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            MainPanelControl.instance.openFree.gameObject.SetActive(false);
            // Passes the current local hour, 0 to 23.
            AndroidTools.instance.TakeSuperGift(System.DateTime.Now.Hour);
            Close();
        };
        AdManager.instance.ShowAd("YOUR_AD_PLACEMENT_ID", callback);
    }

    public void Close()
    {
        // State 1 on the Animator starts the closing animation; this method does not destroy the
        // window.
        PlayerData.instance.IsShowGiftBox = false;
        GetComponent<Animator>().SetInteger("state", 1);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        MainPanelControl.instance.DesActiveHit();
    }

}
