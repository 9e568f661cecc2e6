/*
 * Keeps the single scene state that moves the client between the hall and a game level. EnterScene
 * tears down the previous scene, picks the level, reads the scene row from TableDB and opens the
 * Loading window, whose end callback depends on the scene type. PreLoadObject and PreLoadUI set
 * the readiness flags. OnLoadingEnd marks the loading screen as done. Tick starts the scene once
 * both flags are set, and after loading has ended it forwards time to LogicMain in game scenes.
 */
using System;
using ClientCore;

namespace ClientCore
{
	public sealed class Scene: TSingleton<Scene>
	{
		public LogicMain logicMain;

		private bool m_LoadingEnd;

		public bool m_LoadObjectEnd;

		private bool m_LoadUIEnd;

		private bool m_SceneStart;

		public int level { get; set; }

		public TableRowSceneConfig SceneConfigTable { get; set; }

		public string SceneName { get; set; }

		public int SceneTableID { get; set; }

		public SceneType SceneType { get; set; }

		Scene() { }

		void _LoadScene()
		{
			// The Loading window is shown after _UnLoadScene has destroyed all windows, so it is
			// the first window of the new scene.
			var loader = (WLoader) TSingleton<UIManager>.Singleton.ShowWindow("Loading", new object[0], UILayer.Popup, null);
			if (SceneType == SceneType.GAME)
			{
				loader.onLoadingEnd = _ShowGameStartHint;
			}
			else if (SceneType == SceneType.HALL)
			{
				loader.onLoadingEnd = _ShowBigMap;
			}
		}

		void _ShowBigMap() { }

		void _ShowGameStartHint() { }

		void _UnLoadScene()
		{
			// ExitLevel runs only when a LogicMain existed, so an unload from the hall leaves the
			// grid alone.
			if (logicMain != null)
			{
				GridManager.instance.ExitLevel();
			}

			logicMain = null;

			// -1 is the same default that EnterScene takes for levelid.
			level = -1;

			TSingleton<UIManager>.Singleton.DestroyWindows();

			LeanTween.cancelAll(false);

			MoveHelper.resetPiece();

			ComboManager.ClearComboAnimations();

			TSingleton<PrefabPoolManager>.Singleton.ClearMap();
		}

		public static bool checkIsBossUnlock(int level)
		{
			return false;
		}

		public void EnterScene(int tableID, int levelid = -1)
		{
			_UnLoadScene();

			// This branch is a one-shot override for table id 2. The flag is cleared, so the next
			// entry uses levelid again.
			if (PlayerData.instance.LoadTest && tableID == 2)
			{
				PlayerData.instance.LoadTest = false;

				GameRecord.User.level = PlayerData.instance.LoadTestLevel;

				level = GameRecord.User.level;
			}
			else
			{
				level = levelid;
			}

			Init(tableID);
			_LoadScene();
		}

		public void Init(int tableID)
		{
			SceneTableID = tableID;

			SceneConfigTable = null;

			// When the id is missing, only the error is logged. SceneConfigTable stays null, and
			// SceneType, SceneName and the flags keep their earlier values, yet EnterScene still
			// goes on to _LoadScene.
			if (!TSingleton<TableDB>.Singleton.SceneConfigTable.ContainsRow(tableID))
			{
				ToolsFunctions.LogError("Init Scene Error! table id error! table id is["
				                        + tableID + "]");
			}
			else
			{
				SceneConfigTable = TSingleton<TableDB>.Singleton.SceneConfigTable[SceneTableID];

				SceneType = (SceneType) SceneConfigTable.m_SceneType;

				SceneName = SceneConfigTable.m_SceneName;

				// All flags are reset here, so IsGetReady, SceneLoadEnd and Tick wait for the new
				// scene's preload and loading end.
				m_SceneStart = false;

				m_LoadingEnd = false;
				m_LoadUIEnd = false;
				m_LoadObjectEnd = false;
			}
		}

		public bool IsGetReady()
		{
			return m_LoadUIEnd && m_LoadObjectEnd;
		}

		public static bool IsLoading()
		{
			// This returns true only when the Loading window exists and is active in the
			// hierarchy. A hidden or missing window counts as not loading.
			BaseWindow w = TSingleton<UIManager>.Singleton.GetWindow("Loading");
			var ret = false;
			if (w != null)
			{
				ret = w.gameObject.activeInHierarchy;
			}
			return ret;
		}

		public bool IsLoadingEnd()
		{
			return m_LoadingEnd;
		}

		public void OnLoadingEnd()
		{
			m_LoadingEnd = true;
		}

		public void OperationIsDone() { }

		public void PreLoadObject()
		{
			try
			{
				TSingleton<UIManager>.Singleton.PreLoadWindow((int) Singleton.SceneType, null);

				if (SceneType == SceneType.GAME)
				{
					// For GAME, this method does not set m_LoadObjectEnd. IsGetReady stays false
					// until that public field is set elsewhere.
					logicMain = new LogicMain(level);
				}
				else if (SceneType == SceneType.HALL)
				{
					m_LoadObjectEnd = true;
				}
			}
			catch (Exception e)
			{
				// An exception is logged and swallowed, which leaves the object flag false.
				ToolsFunctions.LogException(e);
			}
		}

		public void PreLoadUI()
		{
			try
			{
				if (SceneType == SceneType.HALL)
				{
					TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", new UnityEngine.Object[0], UILayer.Popup, null);
				}
				else if (SceneType == SceneType.GAME)
				{
					TSingleton<UIManager>.Singleton.ShowWindow("GamePanel", new UnityEngine.Object[0], UILayer.Popup, null);
				}
				// This is set for any scene type, even one that opens no panel. It is skipped if
				// ShowWindow throws.
				m_LoadUIEnd = true;
			}
			catch (Exception e)
			{
				ToolsFunctions.LogException(e);
			}
		}

		public bool SceneLoadEnd()
		{
			return (IsGetReady() && m_SceneStart);
		}

		public void Tick(long deltaTimeInMillisecond)
		{
			// m_SceneStart goes true on the first tick that sees both preloads done, and it stays
			// true until the next Init.
			if (IsGetReady() && !m_SceneStart)
			{
				m_SceneStart = true;
			}

			// LogicMain advances only in GAME scenes, after the scene has started and OnLoadingEnd
			// has run.
			if (m_SceneStart && IsLoadingEnd() && SceneType == SceneType.GAME)
			{
				if (logicMain != null)
				{
					logicMain.Tick(deltaTimeInMillisecond);
				}
			}
		}
	}
}
