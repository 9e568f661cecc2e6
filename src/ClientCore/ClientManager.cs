/*
 * Starts the client's core services in a fixed order and drives their per-frame ticks. The
 * constructor loads the data tables first, then initialises the audio, UI, time, scene, prefab
 * pool and level singletons, and finally builds the in-app purchase product list from the IAP
 * table. StartGame initialises stamina and line power, and MainLoop advances the scene, system
 * time and stamina. The fields are static, so every instance shares the services the last
 * constructor stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
    public class ClientManager
    {
        #region	Variable
        /// <summary>
        /// Assigned at type initialisation, unlike the other fields, which the constructor fills.
        /// </summary>
        private static TableDB    		m_TableDB = TSingleton<TableDB>.Singleton;
        private static AudioMain		m_AudioMain;
		private static LevelManager       m_LevelManager;
        private static PrefabPoolManager m_PrefabPoolManager;
        private static Scene m_Scene;
        private static SystemTime                m_SystemTime;
        private static UIManager m_UIManager;
        #endregion

        #region	Constructor
        public ClientManager(GameObject mainObject)
        {
            #region	TableDB
            // Tables are loaded here, before the IAP section reads IAPTable; a null singleton here
            // or below is only logged, and construction carries on with the next service.
            if (m_TableDB != null)
            {
                m_TableDB.LoadTables();
                ToolsFunctions.Log("TableDB Initial OK");
            }
            else
            {
                ToolsFunctions.LogError("TableDB Initial Error");
            }
            #endregion
            #region	UpdateScene
            if (SceneManager.GetActiveScene().name == "LoginScene")
            {
            }
            #endregion
            #region	AudioMain
            m_AudioMain = TSingleton<AudioMain>.Singleton;
            if (m_AudioMain != null)
            {
                // AudioMain is the only service handed the main GameObject.
                m_AudioMain.Init(mainObject);
                ToolsFunctions.Log("AudioMain Initial OK");
            }
            else
            {
                ToolsFunctions.LogError("AudioMain Initial Error!");
            }
            #endregion
            #region	UIManager
            m_UIManager = TSingleton<UIManager>.Singleton;
            if (m_UIManager != null)
            {
                m_UIManager.Init();
                ToolsFunctions.Log("UIManager Initial OK!");
            }
            else
            {
                ToolsFunctions.LogError("UIManager Initial Error!");
            }
            #endregion
            #region	SysTime
            // SystemTime and Scene get no Init call; they are only fetched and logged here, then
            // ticked by MainLoop.
            m_SystemTime = TSingleton<SystemTime>.Singleton;
            if (m_SystemTime != null)
            {
                ToolsFunctions.Log("SystemTime Initial OK");
            }
            else
            {
                ToolsFunctions.LogError("SystemTime Initial Error!");
            }
            #endregion
            #region	Scene
            m_Scene = TSingleton<Scene>.Singleton;
            if (m_Scene != null)
            {
                ToolsFunctions.Log("Scene Initial OK");
            }
            else
            {
                ToolsFunctions.LogError("Scene Initial Error!");
            }
            
            #endregion
            #region Prefab Pool
            m_PrefabPoolManager = TSingleton<PrefabPoolManager>.Singleton;
            if (m_PrefabPoolManager != null)
            {
                m_PrefabPoolManager.Init();
                ToolsFunctions.Log("PrefabPoolManager Initial OK");
            }
            else
            {
                ToolsFunctions.LogError("PrefabPoolManager Initial Error!");
            }
            #endregion
            #region Level Manager
            m_LevelManager = TSingleton<LevelManager>.Singleton;
            if (m_LevelManager != null)
            {
                m_LevelManager.Init();
                ToolsFunctions.Log("LevelManager Initial OK");
            }
            else
            {
                ToolsFunctions.LogError("LevelManager Initial Error!");
            }
			#endregion
            #region IAP ProductItem Init
            // One IAPItem per IAP table row, with the row's numeric m_ID turned into the productId
            // string and the store IDs and product type copied across.
            List<IAPItem> iapItems = new List<IAPItem>();
            //Add IAP Item
            Table<TableIAP> iapTable = m_TableDB.IAPTable;
            for (int i = 0; i < iapTable.RowCount(); i++)
            {
                TableIAP iapRow = iapTable.GetRowByIndex(i);
                iapItems.Add(new IAPItem
                {
                    productId = iapRow.m_ID.ToString(),
                    idGooglePlayStore = iapRow.idGooglePlayStore, 
                    idAppleStore = iapRow.idAppleStore, 
                    productType = iapRow.productType
                });
            }

            IAPManager.instance.Init(iapItems);
            #endregion
        }
        #endregion

        /// <summary>
        /// Initialises stamina and line power, neither of which the constructor touches.
        /// </summary>
        public void StartGame()
        {
            Stamina.instance.Init();
            LinePower.instance.Init();
        }

        #region	Public Methods
        public void Destroy()
        {
        }

		#region Main Loop Mthods
        /// <summary>
        /// Takes elapsed time in milliseconds and relies on the constructor having assigned m_Scene
        /// and m_SystemTime.
        /// </summary>
        public void MainLoop(long deltaTimeInMillisecond)
        {
            m_Scene.Tick(deltaTimeInMillisecond);
            m_SystemTime.Tick(deltaTimeInMillisecond);
            Stamina.instance.Update();
        }
        #endregion
        #endregion
    }
}
