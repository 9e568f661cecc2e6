/*
 * Sends analytics events to Facebook app events and wraps a few Facebook calls. Events logged
 * before the SDK has initialized are stored as StatEventItem records and replayed inside the
 * FB.Init callback. After initialization they go straight to FB.LogAppEvent under lowercase names.
 * Resuming the app activates the SDK again, or initializes it first. Static helpers share links
 * with success and failure callbacks and query the Graph API for invitable friends.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;

/// <summary>
/// One queued event: its type, its optional parameters, and a numeric value that defaults to 1.
/// Null parameters mean the event is replayed through the one-argument overload.
/// </summary>
public class StatEventItem
{
    public StatEvent eventType;
    public Dictionary<StatEventParam, string> eventParam;
    public int value = 1;
}

public class FBStat : IStat
{
    public delegate void OnFBLoginSucced(AccessToken token);
    public delegate void OnFBLoginFaild(bool isCancel, string errorInfo);
    public delegate void OnFBShareLinkSucced(string postId);
    public delegate void OnFBShareLinkFaild(bool isCancel, string errorInfo);
    public delegate void OnGotFBFriendInGame(string resultJsonStr);
    public delegate void OnFBInvitedSucceed(string resultJsonStr);
    public delegate void OnGotFBMyInfo(string resultJsonStr);

    private static InitDelegate _initializeDelegate;
    private static FacebookDelegate<IGraphResult> _gotMyInfoCallback;

    /// <summary>
    /// Both Event overloads append here while FB.IsInitialized is false; the list is read in the
    /// FB.Init callback of Init.
    /// </summary>
    List<StatEventItem> _delayEventList = new List<StatEventItem>();


    public FBStat()
    {
        Init(string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// If the SDK is already initialized, only ActivateApp runs. Otherwise the callback passed to
    /// FB.Init activates the app and then replays the queue in the order the events were added.
    /// </summary>
    public void Init(string appKey, string appId, string channel)
    {
        if (FB.IsInitialized)
            FB.ActivateApp();
        else
        {
            FB.Init(() =>
            {
                UnityEngine.Debug.Log("FB初始化成功");
                FB.ActivateApp();
                // Items with null parameters go through the one-argument Event; all others go
                // through the three-argument overload with their stored value.
                for (int i = 0; i < _delayEventList.Count; i++)
                {
                    var item = _delayEventList[i];
                    if (item.eventParam == null)
                    {
                        Event(item.eventType);
                    }
                    else
                    {
                        Event(item.eventType, item.eventParam, item.value);
                    }
                }
            });
        }
    }

    public void StartLevel(string level)
    {
        var args = new Dictionary<StatEventParam, string>();
        args.Add(StatEventParam.Level, level);
        Event(StatEvent.Level_Start, args);
    }

    public void FailLevel(string level)
    {
    }

    public void FinishLevel(string level)
    {
        var args = new Dictionary<StatEventParam, string>();
        args.Add(StatEventParam.Level, level);
        Event(StatEvent.Level_Clear, args);
    }

    public void SetUserLevel(int level)
    {
    }

    /// <summary>
    /// Logs the event by name only. Before initialization it is queued with null parameters.
    /// </summary>
    public void Event(StatEvent eventType)
    {
        if (FB.IsInitialized)
        {
            FB.LogAppEvent(GetEventName(eventType));
        }
        else
        {
            UnityEngine.Debug.LogError("FB还未初始化");
            _delayEventList.Add(new StatEventItem { eventType = eventType });
        }
    }

    string GetEventName(StatEvent eventType)
    {
        return eventType.ToString().ToLower();
    }

    string GetEventParam(StatEventParam eventParam)
    {
        return eventParam.ToString().ToLower();
    }

    /// <summary>
    /// Same conversion as in AFStat, except that values are typed as object because LogAppEvent
    /// takes a Dictionary&lt;string, object&gt;.
    /// </summary>
    Dictionary<string, object> ConvertEventParams(Dictionary<StatEventParam, string> attributes)
    {
        Dictionary<string, object> args = new Dictionary<string, object>();
        var enumerator = attributes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string key = enumerator.Current.Key.ToString().ToLower();
            args[key] = enumerator.Current.Value;
        }

        return args;
    }

    /// <summary>
    /// Uses 1 as the event value. For example, StartLevel("3") logs "level_start" with value 1 and
    /// parameters {"level": "3"}.
    /// </summary>
    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        Event(eventType, attributes, 1);
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        if (FB.IsInitialized)
        {
            FB.LogAppEvent(GetEventName(eventType), value, ConvertEventParams(attributes));
        }
        else
        {
            UnityEngine.Debug.LogError("FB没有初始化");
            _delayEventList.Add(new StatEventItem { eventType = eventType, eventParam = attributes, value = value });
        }
    }

    public void Buy(string item, int amount, double price)
    {
    }

    public void Bonus(double coin, StatBonusSource source)
    {
    }

    public void Bonus(string item, int amount, double price, StatBonusSource source)
    {
    }

    public void Use(string item, int amount, double price)
    {
    }

    /// <summary>
    /// Only a resume (pauseStatus false) does anything. When the SDK is not yet initialized, this
    /// FB.Init callback only activates the app and does not replay queued events.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
                FB.ActivateApp();
            else
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
    }

    public void Pay(double cash, StatPaySource source, string item, int amount, double price)
    {
    }

    public void Pay(double cash, StatPaySource source, double coin)
    {
    }

    /// <summary>
    /// Converts both strings to Uri first. A null or malformed uri or picUri throws before FB is
    /// called.
    /// </summary>
    public static void FBShareLink(string uri, string contentTitle, string contentDesc, string picUri, OnFBShareLinkSucced onFBShareLinkSucced = null, OnFBShareLinkFaild onFBShareLinkFaild = null)
    {
        FBShareLink(new Uri(uri), contentTitle, contentDesc, new Uri(picUri), onFBShareLinkSucced, onFBShareLinkFaild);
    }

    static void FBShareLink(Uri uri, string contentTitle, string contentDesc, Uri picUri, OnFBShareLinkSucced onFBShareLinkSucced = null, OnFBShareLinkFaild onFBShareLinkFaild = null)
    {
        FB.ShareLink(uri, contentTitle, contentDesc, picUri, delegate (IShareResult result)
        {
            // A cancellation or any non-empty error counts as failure. The failure callback gets
            // both values so the caller can tell a cancel from an error.
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                UnityEngine.Debug.Log("ShareLink Faild");

                if (onFBShareLinkFaild != null)
                {
                    onFBShareLinkFaild(result.Cancelled, result.Error);
                }
            }
            else
            {
                UnityEngine.Debug.Log("ShareLink success!");

                if (onFBShareLinkSucced != null)
                {
                    // A missing PostId is passed on as an empty string, never null.
                    onFBShareLinkSucced(string.IsNullOrEmpty(result.PostId) ? string.Empty : result.PostId);

                    Dictionary<StatEventParam, string> args = new Dictionary<StatEventParam, string>();
                    args.Add(StatEventParam.Share_Success, "Share Success!");
                    StatManager.instance.Event(StatEvent.FB_Share, args);

                }
            }
        });
    }

    /// <summary>
    /// Returns with only a log message when nobody is logged in. Otherwise it sends a GET request
    /// for the id and name of invitable friends and logs the raw response.
    /// </summary>
    public static void GetFBFriendInvitable(OnFBInvitedSucceed onFBInvitedSucceed = null)
    {
        if (!FB.IsLoggedIn)
        {
            UnityEngine.Debug.Log("Not Login in");
            return;
        }

        FB.API("me/invitable_friends?fields=id,name", HttpMethod.GET, delegate (IGraphResult result)
        {
            UnityEngine.Debug.Log("result: " + result.RawResult);

        }, null);
    }

    public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
       
    }
}
