/*
 * Posts the sender's id and the logged-in user's id as receiver. On success it adds one stamina
 * with the Send source and records a statistics event.
 */
using UnityEngine;

public class TakeLifeInfo
{
    public string sender_id;
    public string receiver_id;
}

public class TakeLifeRequest : BaseGameRequest
{
    public TakeLifeRequest(string senderId)
        : base(GameRequestType.TakeLife, BestHTTP.HTTPMethods.Post)
    {
        TakeLifeInfo info = new TakeLifeInfo
        {
            sender_id = senderId,
            receiver_id = LoginGame.instance.loginUserId
        };
        content = JsonUtility.ToJson(info);
    }

    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        Stamina.instance.IncreaseStamina(1, IncreaseStaminaSource.Send);
        StatManager.instance.Event(StatEvent.SendTakeLife);
    }
}
