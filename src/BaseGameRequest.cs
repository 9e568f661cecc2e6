/*
 * Sends one game-server command over HTTP and turns the JSON reply into a success or failure
 * callback for subclasses to override. The constructor adds the command name, a millisecond
 * timestamp, the build version and the store as fields, and starts a signature string with the
 * same values in that order. Each AddField value is appended to that string. Setting content
 * appends the content and APP_KEY, hashes the string with MD5 and adds it as the "sign" field, so
 * every extra field must be added before content is set. Send sets empty content if none was
 * given, so a signature is always present when the request goes out.
 */
using BestHTTP;
using ClientCore;
using UnityEngine;

public class BaseGameRequest
{
    /// <summary>
    /// Appended to the signature string after the content; it is never added as a field.
    /// </summary>
    public static string APP_KEY = "YOUR_APP_KEY";
    protected GameRequestType _requestType;
    protected HTTPRequest _request = null;
    /// <summary>
    /// Only field values go into the signature, never field names, in the order they were added.
    /// </summary>
    private System.Text.StringBuilder _signBuilder = null;
    private string _content = null;
    public BaseGameRequest(GameRequestType requestType, BestHTTP.HTTPMethods method)
    {
        _requestType = requestType;
        // The lowercased enum name is both the URL key and the "cmd" field; for example
        // GameRequestType.Login gives "login".
        string reqStr = _requestType.ToString().ToLower();
        string url = ServerConfig.instance.GetUrl(reqStr);
        UnityEngine.Debug.LogFormat("url:{0}", url);
        _request = new HTTPRequest(new System.Uri(url), method, OnRequestFinish);

        _request.AddField("cmd", reqStr);
        // The same timestamp string is sent and signed, so the server can rebuild the signature
        // from the received fields.
        string timeStr = Org.BouncyCastle.Utilities.Date.DateTimeUtilities.CurrentUnixMs().ToString();
        _request.AddField("time", timeStr);
        _request.AddField("build", Application.version);
        _request.AddField("store", Constants.PLATFORM_SHOTCUT);

        _signBuilder = new System.Text.StringBuilder();
        _signBuilder.Append(reqStr);
        _signBuilder.Append(timeStr);
        _signBuilder.Append(Application.version);
        _signBuilder.Append(Constants.PLATFORM_SHOTCUT);
    }

    /// <summary>
    /// Completion callback passed to HTTPRequest; every outcome ends in exactly one call to
    /// OnResponseSuccess or OnResponseFailure.
    /// </summary>
    private void OnRequestFinish(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            // A null response means the request never got an answer, and it is reported as code
            // -1, as is an answer that is empty or not the server's JSON.
            OnResponseFailure(-1, "异常,可能是网络或服务器问题");
            return;
        }
        string ret = response.DataAsText;
        UnityEngine.Debug.Log("resp:" + ret);
        if (!string.IsNullOrEmpty(ret))
        {
            var retObject = BestHTTP.JSON.Json.Decode(ret);
            if (retObject == null)
            {
                OnResponseFailure(-1, "异常,可能是网络或服务器问题");
                return;
            }
            var dictRet = retObject as System.Collections.Generic.Dictionary<string, object>;
            // A reply that is not an object with a result key is a failure as well.
            if (dictRet == null || !dictRet.ContainsKey("result"))
            {
                OnResponseFailure(-1, "异常,可能是网络或服务器问题");
                return;
            }
            // Only a result of 1 counts as success; any other value reads "errorCode" from the
            // reply and passes it on with the message.
            int result = int.Parse(dictRet["result"].ToString());
            string msg = dictRet["msg"].ToString();
            var msgBytes = System.Text.Encoding.UTF8.GetBytes(msg);
            string message = System.Text.Encoding.UTF8.GetString(msgBytes);
            // Stays null when the reply has no "content" key, so success handlers must accept
            // null.
            object content = null;
            if (dictRet.ContainsKey("content"))
            {
                content = dictRet["content"];
            }
            if (result == 1)
            {
                OnResponseSuccess(message, content);
            }
            else
            {
                int errorCode = int.Parse(dictRet["errorCode"].ToString());
                OnResponseFailure(errorCode, message);
            }
        }
        else
        {
            OnResponseFailure(-1, "异常,可能是网络或服务器问题");
        }
    }

    protected virtual void OnResponseSuccess(string msg, object retContent)
    {
        UnityEngine.Debug.Log("response success");
    }

    protected virtual void OnResponseFailure(int errorCode, string errorMsg)
    {
        UnityEngine.Debug.LogFormat("response failure:{0}:{1}", errorCode, errorMsg);
    }

    /// <summary>
    /// Values added after content is set are sent but are not part of the signature.
    /// </summary>
    public void AddField(string fieldName, string value)
    {
        _request.AddField(fieldName, value);
        _signBuilder.Append(value);
    }
    /// <summary>
    /// Only the first assignment takes effect; later ones log an error and leave content, signature
    /// and fields unchanged. The signature covers cmd, time, build, store, any added values, the
    /// content and then APP_KEY.
    /// </summary>
    public string content
    {
        set
        {
            if (_content != null)
            {
                UnityEngine.Debug.LogError("已經設置過了內容");
                return;
            }
            _content = value;
            _request.AddField("content", _content);
            _signBuilder.Append(_content);
            _signBuilder.Append(APP_KEY);
            string md5 = MD5Hash.Get(System.Text.Encoding.UTF8.GetBytes(_signBuilder.ToString()));
            UnityEngine.Debug.LogFormat("md5:{0}", md5);
            _request.AddField("sign", md5);
        }
        get
        {
            return _content;
        }
    }

    public void Send()
    {
        // Reading content here returns null until the setter has run once.
        if (content == null)
        {
            UnityEngine.Debug.LogWarning("由於你沒有設置conent，將會自動設置為空");
            content = string.Empty;
        }
        if (_request != null)
        {
            _request.Send();
        }
    }
}
