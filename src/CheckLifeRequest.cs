/*
 * Asks the server, with the logged-in user's id as content, for a list of user ids. Each non-empty
 * id is registered with LifeManager as a sender for CheckGiveLife or as a requester for
 * CheckRequestLife. SendStatus and FriendID are plain serializable data classes holding a sender
 * id and a list of receiver ids.
 */
using UnityEngine;

public class CheckLifeRequest : BaseGameRequest
{
    public CheckLifeRequest(GameRequestType requestType)
        : base(requestType, BestHTTP.HTTPMethods.Get)
    {
        // Content is set in the constructor, so the signature is final once the object exists and
        // no fields can be added to it afterwards.
        content = "{\"fbId\":\"" + LoginGame.instance.loginUserId + "\"}";
    }
    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        if (retContent != null)
        {
            var retDatas = retContent as System.Collections.Generic.Dictionary<string, object>;
            if (retDatas.ContainsKey("sender_list"))
            {
                var ids = retDatas["sender_list"] as System.Collections.Generic.List<object>;
                Debug.Log("sender list:" + ids.Count);
                for (int i = 0; i < ids.Count; i++)
                {
                    string id = ids[i].ToString();
                    if (!string.IsNullOrEmpty(id))
                    {
                        // For any other request type the ids are read but not stored.
                        if (_requestType == GameRequestType.CheckGiveLife)
                        {
                            LifeManager.instance.AddSender(id);
                        }
                        else if (_requestType == GameRequestType.CheckRequestLife)
                        {
                            LifeManager.instance.AddRequester(id);
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// JsonUtility-style data: one sender and its receivers, each wrapped in a FriendID with a single
/// id.
/// </summary>
[System.Serializable]
public class SendStatus
{
    public string sender_id;
    public FriendID[] receiver_list;
}

[System.Serializable]
public class FriendID
{
    public string id;
}
