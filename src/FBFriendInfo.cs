using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One Facebook friend row. In the friend window (WFriendInteraction) a click on the row
/// (OnClickRequest) selects or unselects the friend for asking or sending lives, through
/// GoodsManager._requestId. In the news list (FriendsNews) RegisterEvent makes AcceptButton answer
/// the friend's message: a life sent is collected, a life asked for is sent.
/// </summary>
public class FBFriendInfo : MonoBehaviour
{
    /// <summary>
    /// Lives that may be sent in a day, counted through UserSetting.FBSendId.
    /// </summary>
    private const int MAX_SEND_PER_DAY = 10;

    public Text NameText;
    public Text NewsText;
    /// <summary>
    /// The selection mark, shown while the row is selected.
    /// </summary>
    public Image ChooseImage;
    public Button AcceptButton;

    public string FBid;
    public string FBname;
    public bool isClick;
    public GameRequestType gameRequestType;

    private bool _isRegistered = false;

    public void RegisterEvent()
    {
        if (_isRegistered || AcceptButton == null)
        {
            return;
        }
        _isRegistered = true;
        AcceptButton.onClick.AddListener(OnAccept);
    }

    public void OnClickRequest()
    {
        isClick = !isClick;
        AddClick();
    }

    /// <summary>
    /// Puts the friend in or out of the selected ids as isClick says, and shows the mark.
    /// </summary>
    public void AddClick()
    {
        List<string> selected = TSingleton<GoodsManager>.Singleton._requestId;
        if (isClick)
        {
            if (!selected.Contains(FBid))
            {
                selected.Add(FBid);
            }
        }
        else
        {
            selected.Remove(FBid);
        }
        if (ChooseImage != null)
        {
            ChooseImage.gameObject.SetActive(isClick);
        }
    }

    /// <summary>
    /// Answers the message once, remembers the friend as answered for today (FBGetId or FBSendId,
    /// which FriendsNews skips) and removes the row.
    /// </summary>
    private void OnAccept()
    {
        UserSetting user = GameRecord.User;
        if (gameRequestType == GameRequestType.SendLife || gameRequestType == GameRequestType.CheckGiveLife)
        {
            new TakeLifeRequest(FBid).Send();
            if (!user.FBGetId.Contains(FBid))
            {
                user.FBGetId.Add(FBid);
            }
            LifeManager.instance.RemoveSender(FBid);
        }
        else if (gameRequestType == GameRequestType.RequestLife || gameRequestType == GameRequestType.CheckRequestLife)
        {
            if (user.FBSendId.Count >= MAX_SEND_PER_DAY && !user.FBSendId.Contains(FBid))
            {
                Debug.LogError("已赠送十人!");
                return;
            }
            LifeManager.instance.SendMessage(GameRequestType.SendLife, new List<string> { FBid });
            if (!user.FBSendId.Contains(FBid))
            {
                user.FBSendId.Add(FBid);
            }
            LifeManager.instance.RemoveRequester(FBid);
        }
        else
        {
            return;
        }
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        if (AcceptButton != null)
        {
            AcceptButton.interactable = false;
        }
        Destroy(gameObject);
    }
}
