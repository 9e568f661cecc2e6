using UnityEngine;

/// <summary>
/// Login credentials, serialized with JsonUtility as the request content.
/// </summary>
public class ReqLoginInfo
{
    public int loginType;
    public string loginId;
}

public class LoginRequest : BaseGameRequest
{

    /// <summary>
    /// Sends the login type and id as JSON. On success the reply's msg, not its content, is passed
    /// to GameRecord as the user's JSON, and the BeginGame window starts the game. On failure that
    /// window shows its button again and clears its isLoging flag so login can be retried.
    /// </summary>
    public LoginRequest(ReqLoginInfo loginInfo) : base(GameRequestType.Login, BestHTTP.HTTPMethods.Get)
    {
        content = JsonUtility.ToJson(loginInfo);
    }

    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        Debug.Log("login resp");
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.LoadUserFromJson(msg);
        WBeginGame window = ClientCore.UIManager.instance.GetWindow<WBeginGame>("BeginGame");
        window.BeginGame();
    }

    protected override void OnResponseFailure(int errorCode, string errorMsg)
    {
        base.OnResponseFailure(errorCode, errorMsg);
        WBeginGame window = ClientCore.UIManager.instance.GetWindow<WBeginGame>("BeginGame");
        window.ShowButton();
        window.isLoging = false;
    }
}
