/*
 * Bootstraps the game as a component that survives scene loads. Awake registers analytics,
 * preloads ads with result events, and sets tweening, keys, frame rate and piece drop constants.
 * Update then initialises in stages: the audio table and audio system first, then, once
 * m_bShowSpecial is true, the ClientManager and start window. After that, each frame drives the
 * ClientManager main loop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientCore;
using Facebook.Unity;

public class ClientApp : MonoBehaviour
{
	private	bool	m_bCheckUpdate = false;
	private	bool	m_bDownloadedUpdates = false;
	private	bool	m_bInitedAfterDownload = false;
	private	bool	m_bInitedBeforeDownload = false;
	private	bool	m_bSdkInit = false;
	private	bool	m_bShowBegin = false;
	public	bool m_bShowSpecial = true;
    public static ClientManager m_ClientManager;

    private void android_messgae(string str){
    }

    private void InitStat()
    {
        StatManager.instance.Add(new AFStat());
        StatManager.instance.Add(new FirebaseStat());
    }

	public	void	Awake()
	{
		//--------------SRDebugger------------
		if (Debug.isDebugBuild) {
			SRDebug.Init ();
		}
		//------------------------------------

        InitStat();
        AdManager.instance.Init();
        AdPreloadCallback callback = new AdPreloadCallback();
        // Preload outcomes are reported as LoadVideo_Result, with Result_Type "1" for success and
        // "0" for failure.
        callback.onPreloadSuccess = (string id) => {
            Dictionary<StatEventParam, string> dict = new Dictionary<StatEventParam, string>();
            dict.Add(StatEventParam.Result_Type, "1");
            StatManager.instance.Event(StatEvent.LoadVideo_Result, dict);
        };
        callback.onPreloadFailed = (string id) => {
            Dictionary<StatEventParam, string> dict = new Dictionary<StatEventParam, string>();
            dict.Add(StatEventParam.Result_Type, "0");
            StatManager.instance.Event(StatEvent.LoadVideo_Result, dict);
        };
        AdManager.instance.PreloadAd(callback);
        // Reserves LeanTween capacity for 800 simultaneous tweens.
        LeanTween.init(800);

		// Keeping this object across scene loads keeps the init flags, so the stages run only
		// once.
		DontDestroyOnLoad(transform.gameObject);

		EncryptUtil.InitKey();

		Application.targetFrameRate = 60;
		Constants.pieceDropSpeed = 0.01f;
		Constants.pieceDropAccelerate = 0.0063f;

        // Logging stays on only in debug builds.
        Debug.logger.logEnabled = Debug.isDebugBuild;
	}

	public bool bSDKInit
	{
		get { return m_bSdkInit; }
		set { m_bSdkInit = value; }
	}



	private	void	ClientManagerUpdate()
	{
		if (m_ClientManager != null)
		{
			// Elapsed time is passed in whole milliseconds, so a 0.0166 second frame becomes 16.
			m_ClientManager.MainLoop((long)(Time.deltaTime * 1000));
		}
	}




	public	void	InitAfterDownload()
	{
        m_ClientManager = new ClientManager(this.gameObject);
	}

	public	void	InitBeforeDownload()
	{
		TSingleton<TableDB>.Singleton.LoadAudioTable();
		TSingleton<AudioMain>.Singleton.Init(this.gameObject);
	}

	public	void	LoadBeginGAME(string strSceneName)
	{
		// StartScene shows the BeginGame window, Editor turns on editor mode, and other scenes do
		// nothing.
		switch (strSceneName)
		{
		case "StartScene":
			TSingleton<UIManager>.Singleton.ShowWindow("BeginGame");
			break;
		// 编辑关卡场景
		case "Editor":
			Constants.IsEditorMode = true;
			break;
		default:
			break;
		}
	}

	public	void	OnApplicationPause (bool bPause)
	{
		if (bPause)
		{
			OnApplicationPauseToBackground();
		}
		else
		{
			OnApplicationPauseToForeground();
		}
	}

	private void	OnApplicationPauseToBackground()
	{
		try
		{
		}
		catch(Exception e)
		{
			ToolsFunctions.LogException(e);
		}
	}

	private void	OnApplicationPauseToForeground()
	{
		try
		{
		}
		catch(Exception e)
		{
			ToolsFunctions.LogException(e);
		}
	}

	public	void	OnApplicationQuit()
	{
		
	}

	private	void	OnDestory()
	{
		
	}

	public	void	ShowBeginPanel()
	{
		LoadBeginGAME(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	public	void	Update()
	{
		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// In the LevelEditor scene both stages are marked done and ClientManager is created
		// directly, skipping the audio setup and begin panel. The main loop starts on the next
		// frame.
		if (!m_bInitedAfterDownload && sceneName.Equals("LevelEditor"))
		{
			m_bInitedAfterDownload = true;
			m_bInitedBeforeDownload = true;
			InitAfterDownload();
			return;
		}

		try
		{
			// Each flag is set before its stage runs, so a stage that throws is logged below and
			// not retried.
			if (!m_bInitedBeforeDownload)
			{
				m_bInitedBeforeDownload = true;
				ToolsFunctions.Log("ClientApp::Update::InitBeforeDownload start");
				InitBeforeDownload();
				ToolsFunctions.Log("ClientApp::Update::InitBeforeDownload end");
			}

			// While false, Update stops after the audio stage and no ClientManager exists.
			if (!m_bShowSpecial)
			{
				return;
			}

			// This stage can run in the same frame as the audio stage, and returning delays the
			// first main loop call to the next frame.
			if (!m_bInitedAfterDownload)
			{
				m_bInitedAfterDownload = true;
				InitAfterDownload();
				ShowBeginPanel();
				return;
			}

			ClientManagerUpdate();
		}
		catch(Exception e)
		{
			// Exceptions are logged and swallowed, so a failing frame does not stop later frames.
			ToolsFunctions.LogException(e);
		}
	}
}
