/*
 * A stamina window. It shows the current stamina, or ∞ when unlimited, and either a full label or
 * the refill countdown copied from the main panel text, refreshed once a second while visible.
 * Reinstate buys a full refill with silver, or sends the player to the shop. Request and Giving
 * log in to Facebook if needed, record the choice in chooseCount and open FriendInteraction.
 * instance points at the last window woken.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ClientCore;


public class WPhysica : BaseWindow
{
    public Button RequestButton;
    public Button GiveButton;
    public Button ReinstateButton;

    public Text XingText;
    public Text FullText;
    public Text StaminaTimeText;
    public Text StaminaPrice;
    public GameObject TXshengming;

    public static WPhysica instance;
    /// <summary>
    /// Reset to 0 on every show, and set to 1 or 2 just before the friend window opens.
    /// </summary>
    public int chooseCount;    //0默认，1@， 2给

	private const float checekTime=1f;

	/// <summary>
	/// Starts at the check interval so the first visible Update refreshes the labels at once.
	/// </summary>
	private float _updeteTime = 1f;

    # region  go method
    void Awake()
    {
        instance = this;
    }

    protected override void OnCreated()
    {
        base.OnCreated();
        TXshengming.SetActive(false);
    }

    protected override void OnShow(params object[] param)
    {
        chooseCount = 0;

        // The silver price is shown from GameCofnigTable[1].m_StaminaPiece, the same value
        // Reinstate charges.
        StaminaPrice.text = TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece.ToString();

        TXshengming.SetActive(true);

        if (Stamina.instance.staminaIsInfinite)
        {
            XingText.text = "∞";
        }
        else
        {
            XingText.text = Stamina.instance.stamina.ToString();
        }

        FullText.gameObject.SetActive(Stamina.instance.isFullStamina || Stamina.instance.staminaIsInfinite);


        StaminaTimeText.gameObject.SetActive(!Stamina.instance.isFullStamina && !Stamina.instance.staminaIsInfinite);
        StaminaTimeText.text = MainPanelControl.instance.textStaminaStatus.text;

        // The refill button is hidden when stamina is enough but neither full nor infinite, and
        // shown when stamina is not enough. Otherwise it keeps its last state.
        if (Stamina.instance.enoughStamina) {
            if (!Stamina.instance.staminaIsInfinite && !Stamina.instance.isFullStamina) {
                ReinstateButton.gameObject.SetActive(false);
            }
        }
        else {
            ReinstateButton.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (!visible)
            return;

		_updeteTime += Time.deltaTime;
		// Refreshes once per second instead of every frame, then restarts the count.
		if (_updeteTime >= checekTime) {
            FullText.gameObject.SetActive(Stamina.instance.isFullStamina || Stamina.instance.staminaIsInfinite);

            StaminaTimeText.gameObject.SetActive(!Stamina.instance.isFullStamina && !Stamina.instance.staminaIsInfinite);
            StaminaTimeText.text = MainPanelControl.instance.textStaminaStatus.text;

            _updeteTime = 0f;
		}

        // The Escape key, which is the Android back button, closes the window the same way the
        // close button does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }
    #endregion

    #region action button func method
    public void Close()
    {
        // The close animation runs in the coroutine, but the mask is cleared immediately.
        StartCoroutine(waitForClose());
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Buys when silver is at least the price (for example 900 silver against a price of 900 buys).
    /// It logs the purchase, increments buyHeartCount, deducts the price, adds m_MaxStamina
    /// stamina, saves and closes. Without enough silver it closes and opens Shop, then TiShiFanKui.
    /// The mask is cleared in both cases.
    /// </summary>
    public void Reinstate()
    {
        UserSetting us = GameRecord.User;
        if (us.silver >= TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece)
        {
           
            //购买体力
            StatManager.instance.Use(TSingleton<TableDB>.Singleton.GoodsTable[1008].m_StatisticsId.ToString(), TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece, TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece);

            //单局第一次体力
            StatManager.instance.FirstEvent(StatEvent.FirstBuy_Heart);
            GameRecord.User.buyHeartCount++;
            Dictionary<StatEventParam, string> dic = new Dictionary<StatEventParam, string>();
            dic.Add(StatEventParam.Buy_Count, GameRecord.User.buyHeartCount.ToString());
            StatManager.instance.Event(StatEvent.Buy_Heart, dic);


            us.silver = us.silver - TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece;
            Stamina.instance.IncreaseStamina(TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_MaxStamina,IncreaseStaminaSource.Buy);
            TSingleton<GameRecord>.Singleton.SaveUser();
            StartCoroutine(waitForClose());           
        }
        else {
            StartCoroutine(waitForClose());
            TSingleton<ClientCore.UIManager>.Singleton.ShowWindow( "Shop");
            // TiShiType is set before TiShiFanKui is shown, presumably so that window can tell
            // which message to display.
            TSingleton<ClientCore.GoodsManager>.Singleton.TiShiType = 3;
           TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("TiShiFanKui");
        }
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        }
    }

    public void Request()
    {


        // If already logged in, it opens at once. Otherwise the same two steps run from the
        // callback passed to Login.
        if (LoginGame.instance.isFBLogin() != false)
        {
            chooseCount = 1;
            StartCoroutine(openFriend());
        }
        else {
         LoginGame.instance.Login(()=>{
            chooseCount = 1;
            StartCoroutine(openFriend());
          });
        }
    }

    public void Giving()
    {
        if (LoginGame.instance.isFBLogin() != false)
        {
            
            chooseCount = 2;
            StartCoroutine(openFriend());
        }
        else {
         LoginGame.instance.Login(()=>{
            chooseCount = 2;
            StartCoroutine(openFriend());
          });
        }
    }
    /// <summary>
    /// Same animation as waitForClose, but it opens FriendInteraction after 0.33 s instead of
    /// destroying this window.
    /// </summary>
    IEnumerator openFriend()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        TXshengming.SetActive(false);
        yield return new WaitForSeconds(0.33f);
        TSingleton<ClientCore.UIManager>.Singleton.ShowWindow( "FriendInteraction");
    }
    IEnumerator waitForClose()
    {
        GetComponent<Animator>().SetInteger("state", 1);
        TXshengming.SetActive(false);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
    }
    #endregion
}
