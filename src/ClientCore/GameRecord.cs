/*
 * Keeps three persisted setting objects (system, item and user), each stored under its own key
 * through the base class's Save, Load and HasKey and turned to and from text by the object's
 * Format and Parse. The static System, Items and User getters load lazily. On first access the
 * shared singleton's field is null, so the matching loader runs, and later accesses return that
 * same instance. Loaders reuse an existing object and parse the stored text into it when there is
 * any, otherwise they Clear it. Savers write nothing while the object is still null. Every load
 * and save catches exceptions and only logs them.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace ClientCore
{
    public class GameRecord : TRecord<GameRecord>
    {
        private SystemSetting system;
        private ItemSetting items;
        private UserSetting user;

        private GameRecord()
            : base()
        {
        }

        public static SystemSetting System
        {
            get
            {
                // Because load failures are logged rather than thrown, this getter can still
                // return null if LoadSystem failed before assigning system.
                if (TSingleton<GameRecord>.Singleton.system == null)
                {
                    TSingleton<GameRecord>.Singleton.LoadSystem();
                }
                return TSingleton<GameRecord>.Singleton.system;
            }
        }

        public void SaveSystem()
        {
            try
            {
                if (this.system != null)
                {
                    Save("systemSetting", system.Format());
                }
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        private void LoadSystem()
        {
            try
            {
                if (system == null)
                {
                    system = new SystemSetting();
                }
                string record;
                // A missing or empty record falls through to Clear, so a first run gets a cleared
                // object instead of a parse of an empty string.
                if (!(string.IsNullOrEmpty(record = Load("systemSetting"))))
                {
                    // Parse writes into the existing instance, so references already handed out by
                    // the System getter see the reloaded values.
                    system.Parse(record);
                    return;
                }
                system.Clear();
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }
        
        public void SaveItem()
        {
            try
            {
                if (this.items != null)
                {
                    Save("itemSetting", items.Format());
                }
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        private void LoadItem()
        {
            try
            {
                if (items == null)
                {
                    items = new ItemSetting();
                }
                string record;
                if (!(string.IsNullOrEmpty(record = Load("itemSetting"))))
                {
                    items.Parse(record);
                    return;
                }
                items.Clear();
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        public static ItemSetting Items
        {
            get
            {
                if (TSingleton<GameRecord>.Singleton.items == null)
                {
                    TSingleton<GameRecord>.Singleton.LoadItem();
                }
                return TSingleton<GameRecord>.Singleton.items;
            }
        }
        
        /// <summary>
        /// Being public, this can be called again to reload; it parses into the same UserSetting
        /// object rather than replacing it.
        /// </summary>
        public void LoadUser()
        {
            try
            {
                if (this.user == null)
                {
                    this.user = new UserSetting();
                }
                string record;
                if (!(string.IsNullOrEmpty(record = this.Load("userSetting"))))
                {
                    this.user.Parse(record);
                    return;
                }
                this.user.Clear();
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        /// <summary>
        /// Fills the user object from caller-supplied text that Parse reads in the same format as
        /// the stored record. Nothing is saved here, so the local "userSetting" record is unchanged
        /// until SaveUser runs.
        /// </summary>
        public void LoadUserFromJson(string jsonContent)
        {
            try
            {
                if (this.user == null)
                {
                    this.user = new UserSetting();
                }
                if (!string.IsNullOrEmpty(jsonContent))
                {
                    this.user.Parse(jsonContent);
                    return;
                }
                this.user.Clear();
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        /// <summary>
        /// Reports whether a local user record exists without loading or parsing it.
        /// </summary>
        public bool exsitLoaclUser
        {
            get
            {
                return this.HasKey("userSetting");
            }
        }

        public void SaveUser(bool bSaveLastSaveTime = true)
        {
            try
            {
                string activeSceneName = SceneManager.GetActiveScene().name;

                // Saving only happens while the active scene is the game or main scene; from any
                // other scene, the login scene included, the call writes nothing.
                if (activeSceneName == Global.GAME_SCENE_NAME ||
                    activeSceneName == Global.MAIN_SCENE_NAME)
                {
                    if (this.user != null)
                    {
                        // The same formatted string goes to the local record and, when isFBLogin
                        // is true, to the server request, so both copies hold identical content.
                        string content = user.Format();
                        this.Save("userSetting", content);

                        if (LoginGame.instance.isFBLogin())
                        {
                            Debug.Log("SaveUser:FB Login:" + LoginGame.instance.loginUserId);
                            ReqSaveData data = new ReqSaveData();
                            data.loginId = LoginGame.instance.loginUserId;
                            data.loginType = 1;
                            data.data = content;

                            SaveDataRequest request = new SaveDataRequest(data);
                            // The local save above has already happened, so an exception from
                            // building or sending the request is only logged and does not undo it.
                            request.Send();
                        }
                        else
                        {
                            Debug.Log("SaveUser:FB Login:false");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        public static UserSetting User
        {
            get
            {
                if (TSingleton<GameRecord>.Singleton.user == null)
                {
                    TSingleton<GameRecord>.Singleton.LoadUser();
                }
                return TSingleton<GameRecord>.Singleton.user;
            }
        }
    }
}
