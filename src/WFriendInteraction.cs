/*
 * Friend-list popup in which the player picks friends and then requests lives from them or sends
 * lives to them. OnShow shows a share prompt when LoginGame's friend dictionary is empty;
 * otherwise it shows the list and runs Init. Init clears old rows and the shared
 * GoodsManager._requestId selection, resets the select-all toggle, picks request or send mode from
 * WPhysica.chooseCount, then builds one row per friend. Requets and Giving pass that shared
 * selection to LifeManager and then call Init again, which empties the selection and rebuilds the
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
public class WFriendInteraction : BaseWindow {

    /// <summary>
    /// Row template; one clone is made per friend entry and parented under mainContent.
    /// </summary>
    public GameObject test;
    /// <summary>
    /// Friend count, used to compute the height of the scroll content.
    /// </summary>
    private int numRow;

    public RectTransform mainContent;
    public GridLayoutGroup contentGridGroup;
    public ScrollRect scrollRect;
    public GameObject friendContent;
    public GameObject newsContent;

    public Text tieleText;
    public Button RequestButton;
    public Button GivingButton;
    public Button ShareButton;

    public Image allImage;

    /// <summary>
    /// Tells ChooseAll which way to toggle next; each call flips it.
    /// </summary>
    private bool  isAll;
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Close();
        }
    }

    protected override void OnShow(params object[] param)
    {
        // With no friends there is nothing to list, so the share prompt is shown instead and Init
        // is skipped.
        if(LoginGame.instance.FbInfoDic.Count==0)
        {
            friendContent.gameObject.SetActive(false);
            newsContent.gameObject.SetActive(true);
            ShareButton.gameObject.SetActive(true);
        }
        else
        {
            friendContent.gameObject.SetActive(true);
            newsContent.gameObject.SetActive(false);
            ShareButton.gameObject.SetActive(false);
            Init();
        }
        
    }
    void Init()
    {
        Clear();
        // Forcing true makes the following ChooseAll take its first branch: it hides allImage,
        // marks any rows it finds as selected and leaves isAll false.
        isAll = true;
        ChooseAll();
        // A chooseCount of 1 selects request mode and 2 selects send mode; any other value leaves
        // the title and buttons as they were.
        if(WPhysica.instance.chooseCount==1)
        {
            tieleText.text = "ASK FOR LIFE";
            RequestButton.gameObject.SetActive(true);
            GivingButton.gameObject.SetActive(false);
        }
        else if(WPhysica.instance.chooseCount == 2)
        {
            tieleText.text = "SEND LIFE";
            RequestButton.gameObject.SetActive(false);
            GivingButton.gameObject.SetActive(true);
        }
        
        InitFriend();
    }
    void Clear()
    {
        // Passing true also collects rows on inactive objects, so hidden rows are destroyed too.
        FBFriendInfo[] fbFriendInfos = mainContent.GetComponentsInChildren<FBFriendInfo>(true);
        for(int i=0;i<fbFriendInfos.Length;i++)
        {
            Destroy(fbFriendInfos[i].gameObject);
        }
        // Empties the shared selection so that ids from an earlier showing are not sent again.
        TSingleton<GoodsManager>.Singleton._requestId.Clear();
    }
    void InitFriend()
    {
        int friendCount = LoginGame.instance.FbInfoDic.Count;
        foreach(var item in LoginGame.instance.FbInfoDic)
        {
            GameObject row = Instantiate(test);
            row.transform.SetParent(mainContent);
            row.transform.localScale = Vector3.one;
            row.GetComponent<FBFriendInfo>().NameText.text = item.Value.ToString();
            row.GetComponent<FBFriendInfo>().FBid = item.Key;
            row.GetComponent<FBFriendInfo>().FBname = item.Value.ToString();
            row.GetComponent<FBFriendInfo>().OnClickRequest();
        }
        // The content height assumes two rows per grid line. With 4 friends: spacing.y*(2+1) +
        // 138*2. With 5 friends: spacing.y*(2+2) + 138*3, which gives the half-filled last line
        // its own height.
        numRow = (int)Mathf.Ceil(friendCount);
        if (friendCount % 2 == 0)
        {
            mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x, contentGridGroup.spacing.y * (numRow/2+1) + 138 * (numRow / 2));
        }
        else if (friendCount % 2 != 0)
        {
            mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x, contentGridGroup.spacing.y * (numRow / 2+2) + 138 * (numRow / 2+1));
        }
    }
    public void Close()
    {
        StartCoroutine(waitForClose());
    }
    IEnumerator waitForClose()
    {
        // Animator state 1 plays the closing animation; the 0.33 s wait lets it finish before
        // teardown and before the main panel mask is hidden.
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new UnityEngine.WaitForSeconds(0.33f);
        OnDestroy();
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 请求体力回调
    /// </summary>
    public void Requets()
    {
        // Nothing is sent while no friend is selected; after sending, Init clears the selection
        // and rebuilds the rows.
        if(TSingleton<GoodsManager>.Singleton._requestId.Count>0)
        {
            Debug.LogError("请求体力");
            LifeManager.instance.SendMessage(GameRequestType.RequestLife,TSingleton<GoodsManager>.Singleton._requestId);
            Init();
        }
        
        
    }
    /// <summary>
    /// 赠送体力回调
    /// </summary>
    public void Giving()
    {
        if(TSingleton<GoodsManager>.Singleton._requestId.Count>0)
        {
            // FBSendId holds the friends already sent to, with a cap of 10. For example, with 7
            // already sent, 3 selected friends pass the check and 4 are rejected.
            if (GameRecord.User.FBSendId.Count < 10)
            {
                if (TSingleton<GoodsManager>.Singleton._requestId.Count <= 10 - GameRecord.User.FBSendId.Count)
                {
                    Debug.LogError("赠送体力");
                    LifeManager.instance.SendMessage(GameRequestType.SendLife, TSingleton<GoodsManager>.Singleton._requestId);
                    Init();
                }
                else
                {
                    Debug.LogError("即将赠送的人数超过上限!");
                }

            }
            else
            {
                Debug.LogError("已赠送十人!");
            }
        }
       
        

    }

    public void Share()
    {
        LoginGame.instance.OnClickFBShare();
    }

    /// <summary>
    /// Sets every row's isClick to the current isAll value and calls AddClick on it, then flips
    /// isAll; allImage is hidden when rows become selected and shown when they are cleared.
    /// </summary>
    public void ChooseAll()
    {
        
        FBFriendInfo[] fbFriendInfos = mainContent.GetComponentsInChildren<FBFriendInfo>(true);
        if (isAll)
        {
            allImage.gameObject.SetActive(false);
            for (int i = 0; i < fbFriendInfos.Length; i++)
            {
                fbFriendInfos[i].isClick = isAll;
                fbFriendInfos[i].AddClick();
            }
            isAll = false;
        }
        else
        {
            allImage.gameObject.SetActive(true);
            for (int i = 0; i < fbFriendInfos.Length; i++)
            {
                fbFriendInfos[i].isClick = isAll;
                fbFriendInfos[i].AddClick();
            }
            isAll = true;
        }
    }
}
