/*
 * Item-choice window for a map object, fed either by a press-and-hold gesture or by a first-time
 * reward placement. OnShow works in two modes. In first-create mode it picks the reward for the
 * current story point. In hold mode it tracks hold progress until it reaches 1, then takes the
 * reward and object from the parameters. Init then fills the slots with the reward's alternative
 * items. The slot buttons preview an alternative through ChooseState, which swaps the placed model
 * and flashes it. OnChange commits the choice to the user record. OnSure rebuilds the model of the
 * item already placed. Both close through MoveEnd. rewardId, chooseItem, chooseItemId, curItem,
 * modelObj and timerId are shared across these calls, so Init must run before any slot is chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UIHoldBar : BaseWindow
{
    public Image imgHold;
    public Image ArrowDi;

    public GameObject btnContainer;
    public GameObject closeButton;
    public GameObject chooseButton;

    public GameObject[] itemObj;
    public Image[] itemsImage;
    public Image[] XianshiImage;
    public Image[] GoldImage;
    public Text[] furnNameText;
    public Text[] purchasedText;
    public Text[] GoldCountText;
    /// <summary>
    /// Model last built by ChooseState or OnSure. When curItem tests null, the next rebuild removes
    /// this model and reuses its parent.
    /// </summary>
    private GameObject modelObj;
    /// <summary>
    /// ItemsTable id whose m_UnlockContent lists the offered alternatives. In first-create mode it
    /// is the story point's reward. In hold mode it is the map object id from param[3] minus 100.
    /// </summary>
    private int rewardId;
    /// <summary>
    /// Slot index 0 to 2 set by the slot buttons and reset to 0 by Init.
    /// </summary>
    private int chooseItem;
    /// <summary>
    /// ItemsTable id at m_UnlockContent[chooseItem], recomputed whenever the slot changes.
    /// </summary>
    private int chooseItemId;


    private Transform curItem;

    /// <summary>
    /// Completion callback taken from param[1] in first-create mode and invoked at the end of
    /// CreateNew.
    /// </summary>
    private Action _onPlayEnd;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one referenced.
    /// </summary>
    public static UIHoldBar instance;

    /// <summary>
    /// Routes OnChange and OnSure to CreateNew and makes ChooseState skip price and ownership
    /// markers.
    /// </summary>
    private bool isFirstCreate;
    /// <summary>
    /// Flash timer from ChooseState. It is deleted before a new one is added and again in MoveEnd,
    /// so at most one is pending.
    /// </summary>
    private uint timerId;

    void Awake()
    {
        instance = this;
    }

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        // Cleared on every show so that hold mode never inherits first-create routing.
        isFirstCreate = false;
        closeButton.gameObject.SetActive(true);
        chooseButton.gameObject.SetActive(true);
        // Re-enables map camera input each time the window is shown.
        if (MapCamera.current != null)
        {
            MapCamera.current.operable = true;
        }
        // With zero or one parameter only the buttons and camera are reset, and no reward state
        // changes.
        if (param.Length <= 1)
        {
            return;
        }

        // First-create mode: param[1] must be an Action. The reward's map object is found at
        // rewardId + 100, the inverse of the minus 100 used in hold mode.
        if ((bool) param[0])
        {
            _onPlayEnd = (Action) param[1];
            imgHold.gameObject.SetActive(false);
            btnContainer.SetActive(true);
            // Close and choose stay hidden here. ChooseState shows choose again once a slot is
            // picked.
            closeButton.gameObject.SetActive(false);
            chooseButton.gameObject.SetActive(false);
            isFirstCreate = (bool)param[0];
            rewardId = TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_RewardId;
            curItem = MapObjectManager.instance.GetMapObject(rewardId + 100).transform;
            Init();
        }
        else
        {
            isFirstCreate = (bool) param[0];
            // Hold mode expects param[1] as float progress and param[2] as a Vector3. At progress
            // 1 or more it also expects param[3] as an int object id and param[4] as a Transform.
            float lerpParam = (float) param[1];
            // -1 hides the hold image, values between -1 and 1 show it, and 1 or more is clamped
            // to 1 and opens the choice. For example, 0.5 shows the image with the arrow half
            // filled.
            if (lerpParam == -1)
            {
                imgHold.gameObject.SetActive(false);
            }

            if (lerpParam > -1 && lerpParam < 1)
            {
                imgHold.gameObject.SetActive(true);
            }

            if (lerpParam >= 1)
            {
                lerpParam = 1;
                imgHold.gameObject.SetActive(false);
                btnContainer.SetActive(true);
                // Object ids are offset by 100 from reward ids, so object 205 yields reward 105.
                rewardId = (int) param[3] - 100;
                curItem = (Transform) param[4];
                Init();
            }

            Vector3 targetPos = (Vector3) param[2];
            imgHold.transform.localPosition = targetPos;
            // Image clamps fillAmount to 0..1, so -1 shows an empty arrow.
            ArrowDi.fillAmount = lerpParam;
        }
    }

    void Start()
    {
    }

    void Init()
    {
        // Every freshly filled set starts on slot 0, matching the chooseItemId computed at the
        // end.
        chooseItem = 0;
        // All slots are hidden first so that slots past the count of m_UnlockContent stay hidden.
        // Each slot array must have at least that many entries.
        for (int i = 0; i < itemObj.Length; i++)
        {
            itemObj[i].SetActive(false);
        }

        TableItems items = TSingleton<TableDB>.Singleton.ItemsTable[rewardId];

        for (int i = 0; i < items.m_UnlockContent.Length; i++)
        {
            itemObj[i].SetActive(true);
            // Each visible slot shows the alternative's picture at native size, its price and its
            // name, with all selection markers off until ChooseState runs.
            itemsImage[i].sprite = TSingleton<RTexture>.Singleton.LoadItemsSprite(
                TSingleton<TableDB>.Singleton.ItemsTable[items.m_UnlockContent[i]].m_PictureName);
            itemsImage[i].SetNativeSize();
            GoldCountText[i].text = TSingleton<TableDB>.Singleton.ItemsTable[items.m_UnlockContent[i]].m_BuyPrice.ToString();
            furnNameText[i].text = TSingleton<TableDB>.Singleton.ItemsTable[items.m_UnlockContent[i]].m_ItemName;
            XianshiImage[i].gameObject.SetActive(false);
            purchasedText[i].gameObject.SetActive(false);
            GoldImage[i].gameObject.SetActive(false);
        }

        // Requires a non-empty m_UnlockContent for this reward.
        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
    }

    public void OnChange()
    {
        // First-create mode places the choice without charging silver.
        if (isFirstCreate)
        {
            CreateNew();
        }
        else
        {
            // Only unowned items the player cannot afford are blocked, and owned items can be
            // re-placed for free. For example, with silver 50, price 80 and the item not owned, it
            // shows TiShiFanKui with TiShiType 3 and returns without closing.
            if (GameRecord.User.silver < TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_BuyPrice && !GameRecord.User.HaveBuyID.Contains(chooseItemId))
            {
                TSingleton<GoodsManager>.Singleton.TiShiType = 3;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui");
                return;
            }

            // Removes every alternative of this reward from LargeMapData so that only one of the
            // set ends up placed.
            for (int i = 0;
                 i < TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent.Length;
                 i++)
            {
                if (GameRecord.User.LargeMapData.Contains(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]))
                {
                    GameRecord.User.LargeMapData.Remove(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]);
                }
            }

            chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
            
            if (!GameRecord.User.LargeMapData.Contains(chooseItemId))
            {
                GameRecord.User.LargeMapData.Add(chooseItemId);
            }

            // Silver is deducted only on the first purchase. After that the id is in HaveBuyID and
            // choosing it again costs nothing.
            if (!GameRecord.User.HaveBuyID.Contains(chooseItemId))
            {
                GameRecord.User.HaveBuyID.Add(chooseItemId);
                GameRecord.User.silver -= TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_BuyPrice;
            }
            // Saves the placement and the silver change before the window closes.
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        // Every path except the unaffordable one ends by closing.
        StartCoroutine(MoveEnd());
    }

    public void OnSure()
    {
        if (isFirstCreate)
        {
            CreateNew();
        }
        else
        {
            // Restores the committed choice over any preview. For each alternative still in
            // LargeMapData the model is rebuilt, so the last match wins.
            for (int i = 0;
                 i < TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent.Length;
                 i++)
            {
                if (GameRecord.User.LargeMapData.Contains(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]))
                {
                    // Rebuilds under curItem's parent while curItem is non-null, otherwise under
                    // the parent of the last built model.
                    if (curItem != null)
                    {
                        MapObjectManager.instance.RemoveObject(curItem.GetComponent<MapItemObject>());
                        modelObj = MapObjectManager.instance.BuildModel(
                            TSingleton<TableDB>.Singleton.ItemsTable[
                                TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]].m_ModleName, curItem.parent);
                    }
                    else
                    {
                        MapObjectManager.instance.RemoveObject(modelObj.GetComponent<MapItemObject>());
                        modelObj = MapObjectManager.instance.BuildModel(
                            TSingleton<TableDB>.Singleton.ItemsTable[
                                TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]].m_ModleName, modelObj.transform.parent);
                    }
                }
            }
        }

        StartCoroutine(MoveEnd());
    }

    IEnumerator MoveEnd()
    {
        // Stops the pending flash so it cannot tint the model after closing.
        TimerHeap.DelTimer(timerId);
        transform.GetComponent<Animator>().SetInteger("state", 1);
        // Waits 0.4 s for the closing animation before restoring the hold image and hiding the
        // item buttons.
        yield return new WaitForSeconds(0.4f);
        imgHold.gameObject.SetActive(true);
        btnContainer.SetActive(false);
    }

    

    void CreateNew()
    {
        // Follows the same single-placement rule as OnChange: remove all alternatives, then add
        // the chosen one.
        for (int i = 0;
            i < TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent.Length;
            i++)
        {
            if (GameRecord.User.LargeMapData.Contains(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]))
            {
                GameRecord.User.LargeMapData.Remove(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]);
            }
        }

        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];

        if (!GameRecord.User.LargeMapData.Contains(chooseItemId))
        {
            GameRecord.User.LargeMapData.Add(chooseItemId);
        }

        // Requires modelObj, so a slot must have been chosen through ChooseState beforehand.
        if (modelObj.GetComponentInChildren<Animator>() != null)
        {
            modelObj.GetComponentInChildren<Animator>().enabled = true;
        }

        // Ids are collected first and removed afterwards, because removing inside the foreach
        // would invalidate its enumerator.
        List<int> replacedNormalIds = new List<int>();
        foreach (int normalId in GameRecord.User.NormalLargeMapData)
        {
            // A normal item is dropped when its first unlock entry equals the chosen item's first
            // unlock entry. For example, both holding 12 at index 0 removes that normal id.
            if (TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_UnlockContent[0] ==
                TSingleton<TableDB>.Singleton.NormalItemTable[normalId].m_UnlockContent[0])
            {
                replacedNormalIds.Add(normalId);
            }
        }

        foreach (int i in replacedNormalIds)
        {
            GameRecord.User.NormalLargeMapData.Remove(i);
        }
        // Marks the item owned without deducting silver.
        if (!GameRecord.User.HaveBuyID.Contains(chooseItemId))
        {
            GameRecord.User.HaveBuyID.Add(chooseItemId);
        }
        // The caller's callback runs last, after all record changes.
        if (_onPlayEnd != null)
        {
            _onPlayEnd();
        }
    }

    /// <summary>
    /// The three slot buttons set index 0, 1 or 2 and then refresh the selection and preview.
    /// </summary>
    public void btnFirst()
    {
        chooseItem = 0;
        ChooseState();
    }

    public void btnSecond()
    {
        chooseItem = 1;
        ChooseState();
    }

    public void btnThird()
    {
        chooseItem = 2;
        ChooseState();
    }

    private void ChooseState()
    {
        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
        // Outside first-create mode only the chosen slot shows its marker. It adds purchased text
        // if the item is in HaveBuyID, otherwise the gold icon. Three slots are indexed.
        if (!isFirstCreate)
        {
            for (int i = 0; i < 3; i++)
            {
                XianshiImage[i].gameObject.SetActive(false);
                purchasedText[i].gameObject.SetActive(false);
                GoldImage[i].gameObject.SetActive(false);
            }

            XianshiImage[chooseItem].gameObject.SetActive(true);

            if (GameRecord.User.HaveBuyID.Contains(chooseItemId))
            {
                purchasedText[chooseItem].gameObject.SetActive(true);
            }
            else
            {
                GoldImage[chooseItem].gameObject.SetActive(true);
            }
        }
        else
        {
            chooseButton.gameObject.SetActive(true);
        }


        // Preview step: removes the current map object and builds the chosen item's model under
        // the same parent.
        if (curItem != null)
        {
            MapObjectManager.instance.RemoveObject(curItem.GetComponent<MapItemObject>());
            modelObj = MapObjectManager.instance.BuildModel(
                TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_ModleName, curItem.parent);
        }
        else
        {
            MapObjectManager.instance.RemoveObject(modelObj.GetComponent<MapItemObject>());
            modelObj =
                MapObjectManager.instance.BuildModel(TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_ModleName,
                    modelObj.transform.parent);
        }

        // Replaces any earlier flash timer, so rapid re-selection never leaves two running.
        TimerHeap.DelTimer(timerId);
        // Each SpriteRenderer tweens to grey 0.8, white, grey and white again, four chained 0.25 s
        // steps totalling 1 s.
        timerId = TimerHeap.AddTimer(0, 1000, () =>
        {
            SpriteRenderer[] rs = modelObj.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer r in rs)
            {
                // The closures capture this per-iteration copy, binding each chain to its own
                // renderer.
                SpriteRenderer item = r;
                LeanTween.color(item.gameObject, new Color(0.8f, 0.8f, 0.8f), 0.25f).setOnComplete(() =>
                {
                    LeanTween.color(item.gameObject, new Color(1f, 1f, 1f), 0.25f).setOnComplete(() =>
                    {
                        LeanTween.color(item.gameObject, new Color(0.8f, 0.8f, 0.8f),0.25f).setOnComplete(() =>
                        {
                            LeanTween.color(item.gameObject, new Color(1f, 1f, 1f),0.25f);
                        });
                    });
                });
            }
        });
    }
}
