/*
 * Boots the game from an object that persists across scenes. Awake sets up platform tools,
 * logging, tweening, analytics providers and ads, then starts config and version setup. Start
 * shows the BeginGame window, creates the ClientManager once that window is shown, and starts the
 * game when the window's onBeforeBegin fires. Update then drives the timer heap and the client's
 * main loop every frame.
 */
using UnityEngine;
using ClientCore;

public class GameLauncher : MonoBehaviour
{
    private ClientManager _client;


    private void Awake()
    {
        if (Debug.isDebugBuild)
        {
            LoggerHelper.Debug("GameLauncher Awake");
        }
        AndroidTools.instance.Init();
        // Stops the device screen from dimming or locking while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Keeps this object, and with it the Update loop driving ClientManager, alive across scene
        // loads.
        GameObject.DontDestroyOnLoad(gameObject);

        // Disable Debug Log on Release
        Debug.logger.logEnabled = Debug.isDebugBuild;
        if (Debug.isDebugBuild)
        {
            SRDebug.Init();
        }
        
        // Lets LeanTween run up to 800 tweens at once.
        LeanTween.init(800);
        // Analytics providers are added before the First_Open event below is sent.
        InitStat();
        InitAd();
        StatManager.instance.FirstEvent(StatEvent.First_Open);
        ServerConfig.instance.Init();
        VersionManager.instance.Init();
    }
    
    private void InitStat()
    {
        StatManager.instance.Add(new AFStat());
        StatManager.instance.Add(new FBStat());
        StatManager.instance.Add(new FirebaseStat());
        StatManager.instance.Add(new UMengStat());
    }

    private void InitAd()
    {
        AdManager.instance.Init();
        AdManager.instance.PreloadAd(null);
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        EncryptUtil.InitKey();
        Constants.pieceDropSpeed = 0.01f;
        Constants.pieceDropAccelerate = 0.0063f;
        StatManager.instance.Event(StatEvent.GameLaunch);
        // _client is created in the callback that runs once BeginGame is shown, and onBeforeBegin
        // then starts the game on that instance.
        BaseWindow wnd = UIManager.instance.ShowWindow("BeginGame", null, UILayer.Popup, (BaseWindow shownWindow) =>
        {
            _client = new ClientManager(gameObject);
        });
        WBeginGame wBeginGame = wnd as WBeginGame;
        wBeginGame.onBeforeBegin = () =>
        {
            _client.StartGame();
            
        };
    }

    private void Update()
    {
        TimerHeap.Tick();
        // MainLoop gets the frame time in whole milliseconds: a 0.0167 s frame passes 16, with the
        // fraction dropped by the cast.
        if (_client != null) _client.MainLoop((long)(Time.deltaTime * 1000));
        if (Input.GetKeyDown(KeyCode.Home))
        {
            StatManager.instance.OperateEvent((int)UMengOperation.BackstageLight);
        }
    }
}
