/*
 * Start screen flow. OnShow checks the version and, if a new one exists, waits for the version tip
 * to close. It then starts the asynchronous hall load, the daily reset, the hall sound and the
 * loading text animation. Each frame Update advances the progress bar toward the load progress.
 * Once the bar passes 100 it activates the scene and, a single time, preloads hall windows, plays
 * music and either logs in through Facebook or shows the start button. BeginGame destroys this
 * window and fades into MainPanel. LoginFB and SendLoginRequest use isLoging to refuse overlapping
 * logins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 开始界面
/// </summary>
public class WBeginGame : BaseWindow
{
    /// <summary>
    /// Cycled by LoadTextAni, one string every 0.2 s.
    /// </summary>
    private string[] loadStr = {"Loading", "Loading.", "Loading..", "Loading...",} ;
    
    /// <summary>
    /// 过渡动画
    /// </summary>
    public Animator animator;

    /// <summary>
    /// 进度条
    /// </summary>
    public Image imageProgress;

    public const float CHECK_TIMER_MAX = 3F;

    public Button FbButton;
    public Text loadText;

    /// <summary>
    /// Optional hook run first in BeginGame.
    /// </summary>
    public Action onBeforeBegin;

    private float _checkTimer;
    private AsyncOperation _asyncLoad;
    /// <summary>
    /// Whole percent the bar has reached. It rises by one per frame while at or below the target.
    /// </summary>
    private int _curProgress;
    private bool _isLoaded = false;
    
    /// <summary>
    /// Set while a Facebook login or a server or profile request is in flight. LoginFB returns
    /// early while it is true.
    /// </summary>
    public  bool  isLoging = false;

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);

        // Wrapped in a delegate so it runs either at once or after the version tip is closed.
        Action onContinue = (() =>
        {
            _checkTimer = CHECK_TIMER_MAX;

            StatManager.instance.Event(StatEvent.Start_Loading);
            // LoadScene sets _asyncLoad, which UpdateProgressBar polls on every frame.
            StartCoroutine(LoadScene((int)SceneType.HALL));
            NewDay();
            SoundManager.instance.SwitchScene(SceneType.HALL);
            
            StartCoroutine(LoadTextAni());
            
        });

        VersionManager.instance.CheckVersion(hasNewVersion =>
        {
            if (hasNewVersion)
            {
                // Loading continues only from the tip's onClose, so nothing loads until the tip is
                // dismissed.
                WVersionTip tip = TSingleton<UIManager>.Singleton.ShowWindow("VersionTip", new object[] {"New Version", "New activity rewards detected, please update and receive it!"}, UILayer.Notice) as WVersionTip;
                tip.onClose = () =>
                {
                    onContinue();
                };
            }
            else
            {
                onContinue();
            }
        });
    }
    
    private IEnumerator LoadTextAni()
    {
        int count = 0;
        // Loops for the component's lifetime. count % 4 picks the string, so count 5 shows
        // "Loading.".
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            loadText.text = loadStr[count % 4];
            count++;
        }
    }

    void Update()
    {
        UpdateProgressBar();
    }

    public void BeginGame()
    {
        if (onBeforeBegin != null)
        {
            onBeforeBegin();
        }

        StatManager.instance.FirstEvent(StatEvent.FirstClick_Start);

        MapObjectManager.instance.PreLoad();
        animator.SetInteger("state", 2);
        TSingleton<UIManager>.Singleton.DestroyWindow("BeginGame", true);

        UIBlackScreen.FadeIn(() =>
        {
            TSingleton<UIManager>.Singleton.ShowWindow("MainPanel");
         
        });
    }

    public void ShowButton()
    {
        animator.SetInteger("state", 1);
    }

    private IEnumerator LoadScene(int tableID)
    {
        // An unknown scene id only logs an error. _asyncLoad then stays null and the bar never
        // moves.
        if (!TSingleton<TableDB>.Singleton.SceneConfigTable.ContainsRow(tableID))
        {
            string error = StringUtils.LinkText("Init Scene Error! table id error! table id is[", tableID, "]");
            ToolsFunctions.LogError(error);
        }
        else
        {
            TableRowSceneConfig sceneConfig = TSingleton<TableDB>.Singleton.SceneConfigTable[tableID];
            if (sceneConfig != null)
            {
                _asyncLoad = SceneManager.LoadSceneAsync(sceneConfig.m_SceneName);
                // Activation is held back so the scene switches only once UpdateProgressBar
                // reaches 100.
                _asyncLoad.allowSceneActivation = false;
                // With activation disabled, Unity holds progress at 0.9 and isDone stays false, so
                // the loop ends at 0.8 instead.
                while ((!_asyncLoad.isDone) && (_asyncLoad.progress < 0.8f))
                {
                    yield return _asyncLoad;
                }
            }
        }
    }

    private void UpdateProgressBar()
    {
        if (_asyncLoad == null)
        {
            return;
        }

        int targetProgress = 0;
        // Below 0.8 the target is the real percent, so 0.45 gives 45. At 0.8 or above it jumps
        // straight to 100.
        if ((_asyncLoad.progress < 0.8))
        {
            targetProgress = (int) (_asyncLoad.progress*100.0f);
        }
        else
        {
            targetProgress = 100;
        }

        // Equality lets _curProgress reach 101 before the else branch runs. The fill moves toward
        // it with a cap of 30 per second, so it effectively snaps.
        if (_curProgress <= targetProgress)
        {
            _curProgress++;
            imageProgress.fillAmount = Mathf.MoveTowards(imageProgress.fillAmount,_curProgress/100.0f, 30 * Time.deltaTime);
        }
        else if (targetProgress == 100)
        {
            //场景完成加载
            _isLoaded = true;
            _asyncLoad.allowSceneActivation = true;

            imageProgress.transform.parent.gameObject.SetActive(false);
            

            // The branch above repeats on every frame after loading, so isPlay limits preload,
            // music, stats and login to the first pass.
            if (isPlay)
            {
                isPlay = false;
                TSingleton<UIManager>.Singleton.PreLoadWindow((int)SceneType.HALL, null);

                SoundManager.instance.PlayMusic("bgm_main");
                StatManager.instance.Event(StatEvent.End_Loading);

                // Players with a Facebook session log in directly. Others get the start button
                // through animator state 1.
                if (LoginGame.instance.isFBLogin())
                {
                    LoginFB();
                }
                else
                {
                    animator.SetInteger("state", 1);
                }
            }
        }
    }

    private bool isPlay =true;

    private void NewDay()
    {
        // Runs on first launch or when the system day differs from lastDay, for example lastDay 14
        // with Day 15. It resets all daily flags to 1 and saves.
        if (SystemTime.instance.Day != PlayerData.instance.lastDay||PlayerData.instance.IsFirstTime)
        {
            
            PlayerData.instance.IsFirstTime = false;
            PlayerData.instance.lastDay = SystemTime.instance.Day;
            PlayerData.instance.NewLuckly = 1;
            PlayerData.instance.NewFirstLuckly = 1;
            PlayerData.instance.NewDailyLogin = 1;
            PlayerData.instance.IntFirstGiftBox = 1;
            PlayerData.instance.IntSecondGiftBox = 1;
            PlayerData.instance.IntThirdGiftBox = 1;
            PlayerData.instance.IntWatchVideo = 1;

            GameRecord.User.DailyUpdate = 1;
            GameRecord.User.GetFirstProfits = 1;
            GameRecord.User.GetSecondProfits = 1;
            GameRecord.User.GetThirdProfits = 1;

            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
    }

    public void LoginFB()
    {
        if (isLoging)
        {
            Debug.Log("正在登陆中");
            return;
        }

        Debug.Log("登陆fb");

        // An existing Facebook session goes straight to the server request. Otherwise Facebook
        // login runs first, and if a local user save exists it is loaded and the game begins
        // without a server request.
        if (LoginGame.instance.isFBLogin())
        {
            SendLoginRequest();
        }
        else
        {
            isLoging = true;
            LoginGame.instance.Login(() =>
            {
                isLoging = false;
                StatManager.instance.Event(StatEvent.FB_Login);

                if (TSingleton<GameRecord>.Singleton.exsitLoaclUser)
                {
                    TSingleton<GameRecord>.Singleton.LoadUser();
                    Debug.Log("exsit local user");
                    BeginGame();
                }
                else
                {
                    Debug.Log("load server user");
                    SendLoginRequest();
                }
            });
        }
    }

    private void SendLoginRequest()
    {
        // Sends the server login with loginType 1 when a user id is known.
        if (!string.IsNullOrEmpty(LoginGame.instance.loginUserId))
        {
            isLoging = true;

            LoginRequest req = new LoginRequest(new ReqLoginInfo()
            {
                loginId = LoginGame.instance.loginUserId,
                loginType = 1
            });
            req.Send();
        }
        else
        {
            // With an empty id it asks the Graph API for the profile. A returned id retries
            // SendLoginRequest, otherwise the game begins without a server login.
            isLoging = true;
            Debug.LogError("尝试从FB登陆，但是FB ID为空，重新请求个人信息");
            FB.API("me?fields=id,name", HttpMethod.GET, result =>
            {
                isLoging = false;
                foreach (var item in result.ResultDictionary)
                {
                    Debug.Log("SendLoginRequest Key:" + item.Key);
                }

                if (result.ResultDictionary.ContainsKey("id"))
                {
                    LoginGame.instance.loginUserId = result.ResultDictionary["id"].ToString();
                    SendLoginRequest();
                }
                else
                {
                    BeginGame();
                }
            });
        }
    }

    private void QuitGame()
    {
        // Quits only on Android, when Escape, which is the back key there, went down this frame.
        if (Input.GetKeyDown(KeyCode.Escape)
            && Application.platform == RuntimePlatform.Android)
        {
            Application.Quit();
        }
    }
}
