using ClientCore;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One goods slot of the shop. WShop fills the labels and GoodsId, then calls GiftOnClick or
/// GoldOnClick once, which makes the slot's buy button buy that GoodsTable row through the store.
/// </summary>
public class ShopItems : MonoBehaviour
{
    public Image ItemImage;
    public Text ItemCount;
    public Text ItemPrice;
    public Text GiftName;

    public Image SmallBombImage;
    public Text SmallBombCount;
    public Image RainbowImage;
    public Text RainbowCount;
    public Image MiddleBombImage;
    public Text MiddleBombText;
    public Image HammerImage;
    public Text HammerCount;

    public Button BuyButton;

    public int GoodsId;

    private bool _isGift;
    private bool _bound;

    /// <summary>
    /// A gift gives its gold and its boosters.
    /// </summary>
    public void GiftOnClick()
    {
        _isGift = true;
        Bind();
    }

    /// <summary>
    /// A gold pack gives its gold only.
    /// </summary>
    public void GoldOnClick()
    {
        _isGift = false;
        Bind();
    }

    private void Bind()
    {
        if (_bound)
        {
            return;
        }
        Button button = BuyButton != null ? BuyButton : GetComponentInChildren<Button>(true);
        if (button == null)
        {
            Debug.LogError("ShopItems has no buy button: " + name);
            return;
        }
        _bound = true;
        button.onClick.AddListener(Buy);
    }

    private void Buy()
    {
        TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[GoodsId];
        bool isGift = _isGift;
        IAPManager.instance.BuyProductID(goods.m_IAPId.ToString(), (iap) => {
            GameRecord.User.silver += goods.m_Count;
            if (isGift)
            {
                GameRecord.User.itemZhaDanCount += goods.m_ZhadanItem;
                GameRecord.User.itemZhaYaoCount += goods.m_ZhayaoItem;
                GameRecord.User.itemCaihongCount += goods.m_CaihongItem;
                GameRecord.User.itemChuiziCount += goods.m_ChuiziItem;
            }
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            TSingleton<GoodsManager>.Singleton.TiShiType = 2;
            TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new object[0], UILayer.Popup, null);
            StatManager.instance.Pay((double)goods.m_Price, StatPaySource.GooglePlay, goods.m_ID.ToString(), 1, (double)goods.m_Price);
            StatManager.instance.Buy(goods.m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            PlayerData.instance.GoldPayCount += goods.m_Price;
        }, () => {
            Debug.Log("Purchase failed: goods " + GoodsId);
        });
    }
}
