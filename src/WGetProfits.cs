/*
 * Reward claim popup for gold plus an optional item. OnShow resets all counts and then reads the
 * parameters: gold, a has-item flag, the item type and the item count. The item type also selects
 * the sprite. GetReward disables the claim button and runs waitForGet. That coroutine flies the
 * gold to the main panel's gold icon and any item to its StartImage. After 0.8 s it plays their
 * isGet animations, adds gold and items to the player record, saves, and then closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
public class WGetProfits : BaseWindow
{
    public GameObject itemsObj;
    public Image itemsImage;
    public Text itemsText;
    public Sprite[] itemSprite;
    public Text goldText;
    public Image goldImage;
    public GameObject personObj;
    public GameObject rewardObj;
    public GameObject goldFly;
    public GameObject itemFly;
    private int goldCount;
    private int itemsCount;
    /// <summary>
    /// Stays None unless an item is passed, and None skips both the item flight and the item
    /// credit.
    /// </summary>
    RewardType rewardtype = RewardType.None;
    protected override void OnCreated()
    {
        base.OnCreated();
        personObj.gameObject.SetActive(false);
        itemsObj.SetActive(false);
    }

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
        }
        // The fly objects are moved back to their source icons, since an earlier claim left them
        // at the main panel targets.
        goldFly.transform.position = goldImage.transform.position;
        itemFly.transform.position = itemsImage.transform.position;
        rewardObj.GetComponent<Button>().enabled = true;
        goldCount = 0;
        goldText.text = goldCount.ToString();
        itemsCount = 0;
        rewardtype = RewardType.None;
        personObj.gameObject.SetActive(true);
        // Expected parameters are [0] gold as int, [1] has-item as bool, and, when that is true,
        // [2] the RewardType and [3] the count as int. With no parameters the popup shows 0 gold
        // and no item.
        if (param.Length > 0)
        {
            goldCount = (int)param[0];
            goldText.text = goldCount.ToString();
            if ((bool)param[1])
            {
                itemsObj.SetActive(true);
                rewardtype = (RewardType)param[2];
                // The RewardType value is the sprite index, so itemSprite must follow the enum's
                // order.
                itemsImage.sprite = itemSprite[(int)param[2]];
                itemFly.GetComponent<Image>().sprite = itemSprite[(int)param[2]];
                itemFly.GetComponent<Image>().SetNativeSize();
                itemsCount = (int)param[3];
                itemsText.text = itemsCount.ToString();
            }
        }


    }
    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetReward()
    {
        // Disabling the button stops a second click from starting another coroutine and crediting
        // the reward twice.
        rewardObj.GetComponent<Button>().enabled = false;
        StartCoroutine(waitForGet());
    }

    IEnumerator waitForGet()
    {
        goldFly.gameObject.SetActive(true);
        RewardFly(goldFly, goldFly.transform.position, MainPanelControl.instance.GoldImage.transform.position);
        if (rewardtype != RewardType.None)
        {
            itemFly.gameObject.SetActive(true);
            RewardFly(itemFly, itemFly.transform.position, MainPanelControl.instance.StartImage.transform.position);
        }
        yield return new WaitForSeconds(0.8f);
        MainPanelControl.instance.GoldImage.GetComponent<Animator>().SetBool("isGet",true);
        if(rewardtype!=RewardType.None)
        {
            MainPanelControl.instance.StartImage.GetComponent<Animator>().SetBool("isGet",true);
        }
        GameRecord.User.silver += goldCount;
        // Only the record field that matches the type grows by itemsCount; any other type adds no
        // items.
        if(rewardtype==RewardType.BoomType)
        {
            GameRecord.User.itemZhaDanCount += itemsCount;
        }
        if(rewardtype==RewardType.RainbowType)
        {
            GameRecord.User.itemCaihongCount += itemsCount;
        }
        if (rewardtype == RewardType.ZhaYaoType)
        {
            GameRecord.User.itemZhaYaoCount += itemsCount;
        }
        if(rewardtype==RewardType.HammerType)
        {
            GameRecord.User.itemChuiziCount += itemsCount;
        }
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        personObj.gameObject.SetActive(false);
        itemsObj.SetActive(false);
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        }
       
    }
    /// <summary>
    /// Uses the same downward-dipping curve as the victory effects, but over 0.8 s, and hides the
    /// object at the end instead of returning it to a pool.
    /// </summary>
    private void RewardFly(GameObject obj, Vector3 from, Vector3 to)
    {
        Vector3 middle1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 middle2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] guides = new Vector3[] { from, middle1, middle2, to };
        LTBezierPath bezierPath = new LTBezierPath(guides);
        float length =0.8f;
        LeanTween.move(obj, bezierPath.pts, length).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>
        {
            obj.SetActive(false);
        });
    }
}
