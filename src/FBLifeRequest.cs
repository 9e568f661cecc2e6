/*
 * Posts a life-related command with no content of its own, so callers can add signed fields before
 * calling Send. A failure with code 1001 shows the server's message in a notice window. On success
 * a statistics event is recorded for SendLife or RequestLife, and a "Send success" notice is shown
 * for every request type.
 */
using ClientCore;
using UnityEngine;

public class FBLifeRequest : BaseGameRequest
{

    public FBLifeRequest(GameRequestType requestType)
        : base(requestType, BestHTTP.HTTPMethods.Post)
    {
    }
    protected override void OnResponseFailure(int errorCode, string errorMsg)
    {
        base.OnResponseFailure(errorCode, errorMsg);
        if (errorCode == 1001)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("VersionTip", new object[] { "Tip", errorMsg, false }, UILayer.Notice);
        }
    }
    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        if (_requestType == GameRequestType.SendLife)
        {
            StatManager.instance.Event(StatEvent.SendLife);
        }
        else if (_requestType == GameRequestType.RequestLife)
        {
            StatManager.instance.Event(StatEvent.RequestLife);
        }
        TSingleton<UIManager>.Singleton.ShowWindow("VersionTip", new object[] { "Tip", "Send success", false }, UILayer.Notice);
    }
}
