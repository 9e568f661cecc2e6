/*
 * Sells goods 3007 through an in-app purchase. On success it adds the goods' gold and four item
 * counts to the user and saves. It then shows the feedback window, reports payment statistics,
 * records the offer state and time, saves again and closes. A failed purchase is only logged.
 */
using ClientCore;
using UnityEngine;

public class WSpecialOffer : BaseWindow {

    private static System.Action done;

    public void Close()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
    }

    public void Buy()
    {
        TableGoods giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[3007];
        // The product id passed to the store is the goods' m_IAPId.
        IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), (iap) => {
            Debug.Log("购买成功");
            //人民币购买
            GameRecord.User.silver += giftGoods.m_Count;

            GameRecord.User.itemZhaDanCount += giftGoods.m_ZhadanItem;
            GameRecord.User.itemZhaYaoCount += giftGoods.m_ZhayaoItem;
            GameRecord.User.itemCaihongCount += giftGoods.m_CaihongItem;
            GameRecord.User.itemChuiziCount += giftGoods.m_ChuiziItem;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            // TiShiType is set before TiShiFanKui opens.
            TSingleton<GoodsManager>.Singleton.TiShiType = 2;
            TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new object[0], UILayer.Popup, null);
            //发起数据统计
            StatManager.instance.Pay((double)giftGoods.m_Price, StatPaySource.GooglePlay, giftGoods.m_ID.ToString(), 1, (double)giftGoods.m_Price);
            StatManager.instance.Buy(giftGoods.m_StatisticsId.ToString(), giftGoods.m_Count, giftGoods.m_Price);
           PlayerData.instance.GoldPayCount+= giftGoods.m_Price;

            // Sets IntSpecialPark to 3 with the current time, then saves a second time so these
            // fields persist as well.
            GameRecord.User.IntSpecialPark = 3;
            GameRecord.User.SpecialParkTime = System.DateTime.Now.ToString();
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            Close();
        }, () => {
            Debug.Log("购买失败");
        });
        
    }

}
