/*
 * Wraps the Facebook Unity SDK for login, logout, link sharing and reading the friend list,
 * exposed through one lazily created instance. A successful login stores the returned user id in
 * PlayerPrefs, starts a friend-list request, then runs the caller's callback. The friend
 * response's raw JSON is parsed into FbInfoDic, which maps friend id to name, and then the friends
 * view is re-initialised if one exists. Login failures and share failures are only logged.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginGame {
    private static LoginGame _instance;
    /// <summary>
    /// Created on first read and then reused; there is no locking around the creation.
    /// </summary>
    public static LoginGame instance {
        get {
            if (_instance == null)
                _instance = new LoginGame();

            return _instance;
        }
    }

    static string LOGIN_USER_ID_KEY = "MyFBId";

    /// <summary>
    /// Friend id to name; entries are overwritten when an id repeats and never removed here, so
    /// friends from earlier fetches remain.
    /// </summary>
    private Dictionary<string, string> _fbInfoDic = new Dictionary<string, string>();

    /// <summary>
    /// Returns the live dictionary itself, so holders see later fetches.
    /// </summary>
    public Dictionary<string, string> FbInfoDic {
        get {
            return _fbInfoDic;
        }
    }

    /// <summary>
    /// Reads give an empty string until a value is stored. Setting does not call PlayerPrefs.Save,
    /// so it reaches disk only when Unity next saves preferences.
    /// </summary>
    public string loginUserId {
        get {
            return PlayerPrefs.HasKey(LOGIN_USER_ID_KEY) ? PlayerPrefs.GetString(LOGIN_USER_ID_KEY) : string.Empty;
        }
        set { PlayerPrefs.SetString(LOGIN_USER_ID_KEY, value); }
    }


    //FaceBook  login
    private void OnFBLoginSucced(AccessToken token) {

        //登录 获得好友信息
        instance.OnClickFriendsInfo();

        // The friend request has already started before this logging. The permission list shows
        // whether user_friends was granted.
        Debug.Log("FB---------OnFBLoginSucced------" + token.UserId);
        foreach (var item in token.Permissions) {
            Debug.Log("FB---------OnFBLoginSucced------" + item);
        }
    }

    /// <summary>
    /// isCancel separates a player cancel from an SDK error; in both cases only a log line results.
    /// </summary>
    private void OnFBLoginFaild(bool isCancel, string errorInfo) {
        if (isCancel)
            Debug.Log("FB---------OnFBLoginFaild------" + "isCancel");
        else
            Debug.Log("FB---------OnFBLoginFaild------" + errorInfo);
    }

    /// <summary>
    /// Does nothing until FB is initialized. When a session already exists it only logs, so
    /// onLoggedIn runs only from StartFBLogin's success branch.
    /// </summary>
    public void Login(Action onLoggedIn)    //尝试登入fb
    {
        if (FB.IsInitialized) {
            if (FB.IsLoggedIn) {
                Debug.Log("Is Logged In");
            } else {
                StartFBLogin(onLoggedIn);
            }
        }
    }

    private void StartFBLogin(Action onLoggedIn) {
        // user_friends must be granted for the me/friends query in GetFBFriendInGame to return
        // entries.
        List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, result => {
            // Success is judged by FB.IsLoggedIn after the dialog, not by fields of the result.
            if (FB.IsLoggedIn) {
                Debug.Log("FBLoginSucceed:" + result.ResultDictionary);
                //FBLogin会有返回user_id，但是前端FB.UserId依旧是等于null,因此必须要在回调中存储返回的user_id
                if ((result.ResultDictionary).ContainsKey("user_id"))
                    loginUserId = result.ResultDictionary["user_id"].ToString();
                // The user id is stored before the friend fetch starts. onLoggedIn then runs
                // without waiting for the friend list, which arrives later through FB.API's
                // callback.
                this.OnFBLoginSucced(AccessToken.CurrentAccessToken);
                onLoggedIn();
            } else {
                Debug.Log("FBLoginFaild:" + result.RawResult);
                Debug.Log(result.RawResult);
                this.OnFBLoginFaild(result.Cancelled, result.Error);
            }
        });
    }

    public void OnClickFBLoginOut() {
        if (FB.IsInitialized) {
            FB.LogOut();
        }
    }



    public bool isFBLogin() {
        return FB.IsInitialized && FB.IsLoggedIn;
    }


    //FaceBook share
    string uri = "https://play.google.com/store/apps/details?id=com.example.match3puzzle";
    string contentTitle = "Dream Cafe - Match 3 crush";
    string contentDesc = "Clear ingredients by matching at least 3 of them. Collect stars to renovate your restaurant. The exciting story will lead you to success! What are you waiting for?";
    string picUri = "https://lh3.googleusercontent.com/OTc9ymm4XpOAWpnOY9xFZQ6mLQxosWfLLLKOXcCn82RkeWOT0XwPByzwXBYNe8fqWeK-=s180-rw";

    private void OnFBShareLinkSucced(string postId) {
        Debug.Log("FB---------OnFBShareLinkSucced------" + postId);
    }

    private void OnFBShareLinkFaild(bool isCancel, string errorInfo) {
        if (isCancel)
            Debug.Log("FB---------OnFBShareLinkFaild------" + "isCancel");
        else
            Debug.Log("FB---------OnFBShareLinkFaild------" + errorInfo);
    }

    public void OnClickFBShare() {
        FBStat.FBShareLink(uri, contentTitle, contentDesc, picUri, OnFBShareLinkSucced, OnFBShareLinkFaild);
    }


    //FaceBook get friends info
    public void GetFBFriendInGame() {
        // Without an active session the request is skipped and FbInfoDic is left unchanged.
        if (!FB.IsLoggedIn) {
            Debug.Log("Not Login in");

            return;
        }

        //当玩家第一次登录，并未授权“user_friends”，此时得到的数据是空的
        string query = "me/friends?fields=id,name";
        // The raw response text is passed on unparsed, and error responses reach the same parser.
        FB.API(query, HttpMethod.GET, result => {
            Debug.Log("GetFBFriendInGame");
            Debug.Log(result.RawResult);
            this.OnGotFBFriendInGame(result.RawResult);
        });
    }

    private void OnGotFBFriendInGame(string info) {
        Debug.Log("FB---------OnGotFBFriendInGame------" + info);

        // MiniJSON yields Dictionary<string, object> for objects and List<object> for arrays,
        // which matches the casts below. For example, {"data":[{"id":"12","name":"n1"}]} sets
        // FbInfoDic["12"] = "n1".
        Dictionary<string, object> jsonInfo = Json.Deserialize(info) as Dictionary<string, object>;

        // A response without a data key adds nothing but still reaches the friends-view refresh
        // below.
        if (jsonInfo.ContainsKey("data")) {
            List<object> listData = jsonInfo["data"] as List<object>;

            for (int i = 0; i < listData.Count; i++) {
                Dictionary<string, object> itemData = listData[i] as Dictionary<string, object>;
                string id = itemData["id"].ToString();
                string name = itemData["name"].ToString();
                // Indexer assignment, so a repeated id replaces the stored name instead of
                // throwing.
                FbInfoDic[id] = name;
            }
        }

        // Runs whether or not any entries were added.
        if (FriendsNews.instance != null) { FriendsNews.instance.Init(); }
    }

    public void OnClickFriendsInfo() { //登录之后就可以调用获取好友信息
        GetFBFriendInGame();
    }



}
