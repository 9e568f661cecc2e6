/*
 * Keeps the player's saved state and preferences in one serializable UserData object and exposes
 * each field through a matching property on UserSetting. Parse replaces that object from a JSON
 * string with JsonUtility, and Format writes it back. Clear resets a fixed subset of fields in
 * place, taking the starting stamina from the game config table when its default row exists and 25
 * otherwise. Diamond, silver, stamina, unlimitedStamina and linePower are held as strings from
 * StringUtils.IntToBase64String and are decoded on every read. Setting diamond or silver notifies
 * several windows through UIManager, changing level is reported to StatManager, and item counts
 * never go below zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    //用户配置信息
    public class UserSetting : ISettingInterface
    {
        /// <summary>
        /// JsonUtility writes and reads the public fields of this class, so each field name is its
        /// key in the saved JSON; renaming a field stops values saved under the old key from
        /// reaching it.
        /// </summary>
        [Serializable]
        public class UserData
        {
            /// <summary>
            /// Clear assigns a new empty list here rather than emptying the old one, so a list a
            /// caller fetched from a getter before Clear is no longer part of the saved data
            /// afterwards.
            /// </summary>
            public List<int> propsHaveBuy = new List<int>();
            /// <summary>
            /// The "0" initializers of the encoded fields never survive construction, because the
            /// constructor calls Clear, which stores the encoded form of 0 (or of the given
            /// stamina) instead.
            /// </summary>
            public string diamond = "0";
            public int level = 1;
            public string silver = "0";
            public string stamina = "0";
            public string linePower = "0";
            public string unlimitedStamina = "0";
            /// <summary>
            /// A server-time stamp taken from SystemTime in Clear, kept as a raw long, unlike the
            /// encoded amounts above.
            /// </summary>
            public long staminaLastTime;
            public int staminaIsInfinite;
            /// <summary>
            /// Clear zeroes this count and the next three; itemSwitchCount is not in Clear's list
            /// and keeps its value.
            /// </summary>
            public int itemZhaDanCount;
            public int itemZhaYaoCount;
            public int itemCaihongCount;
            public int itemChuiziCount;
            public int itemSwitchCount;
            public int progressPlot = 0;
            public int currentProgress = 0;
            public List<int> currentPoint = new List<int>();
            public List<int> finishPoint = new List<int>();
            public int stuckCount;
            public int OnDay = 1;
            public List<int> DailyLoginData = new List<int>();
            /// <summary>
            /// Clear runs on every construction and replaces this DateTime.Now string with an empty
            /// string, so a freshly built UserData has myTime empty; foodTime below behaves the
            /// same way.
            /// </summary>
            public string myTime = DateTime.Now.ToString();
            //是否通关
            public int ThroughCount = 0;

            public int FoodOverLevel = 0;

            public string foodTime = DateTime.Now.ToString();

            /// <summary>
            /// Clear replaces LargeMapData and HaveBuyID; NormalLargeMapData, CloudOfLargeMapDate
            /// and UnlockFoods are left as they are.
            /// </summary>
            public List<int> LargeMapData = new List<int>();
            public List<int> NormalLargeMapData = new List<int>();
            public List<int> HaveBuyID = new List<int>();
            public List<int> CloudOfLargeMapDate = new List<int>();

            public List<int> UnlockFoods = new List<int>();

            // 限购的商品次数
            public int purchaseCount;
            public int buyHeartCount;
            public int lastDay = 0;
            /// <summary>
            /// Clear replaces fBRequestId and fBSendId but not fbGetId; the JSON keys use these
            /// three names exactly as written, including their differing case.
            /// </summary>
            public List<string> fBRequestId = new List<string>();
            public List<string> fBSendId = new List<string>();
            public List<string> fbGetId = new List<string>();
            public int DailyUpdate = 0;
            /// <summary>
            /// Starts at -2. Clear leaves this field and the fields after it untouched, except
            /// IsFoodActiveOpen, which it sets to false.
            /// </summary>
            public int GuideID = -2;
            public int IsFinishGuide;
            public int PlayerAbility;
            public int ContinuousPassLevels;
            public int ContinuousFailLevels;
            /// <summary>
            /// Position and rotation are stored as strings of three numbers joined by '|', so any
            /// reader has to split on that character.
            /// </summary>
            public string mariaPosition = "-29.5|0|0";
            public string mariaRotation = "0|240|0";
            public int mariaState;
            public string playerName = string.Empty;
            // 0 没完成  1完成
            public int IsFinishDrama;
            public int IntFinishDrama;
            public bool IsDay;

            //      NewsPaper
            public bool IsFirstTime = true;
            public string LastDayTime = DateTime.Now.ToString();
            public bool IsGetReward;

            //NewFood
            public int NewLuckly;
            public int NewFirstLuckly;
            public int NewDailyLogin;
            public int NewFoodActive;
            public string FoodActivityTime = System.DateTime.Now.ToString();
            public bool IsFirstFood = true;
            public bool IsFoodActiveOpen;
            public float FoodProgress = 0;
            public float FoodLastProgress = 0;

            //Juice
            public bool IsJuiceActiveOpen;
            public string LastJuiceTime = System.DateTime.Now.ToString();
            public string JusicCheckTime = System.DateTime.Now.ToString();
            public int JuiceHasCollect;

            //PlayerAvtionRed
            public bool ActivityRed;
            public string ShowActivity = string.Empty;

            public bool LoadTest;
            public int LoadTestLevel;

            public bool IsMusicOpen = true;
            public bool isSoundOpen = true;

            //GiftBox
            public bool IsFirstGiftBox = false;
            public bool IsSecondGiftBox = false;
            public bool IsThirdGiftBox = false;
            public bool IsShowGiftBox = false;
            public int IntFirstGiftBox = 0;
            public int IntSecondGiftBox;
            public int IntThirdGiftBox;

            //peasant System
            public bool IsRateUs;
            public bool IsHaveRate;
            public int IntRateUs = 0;
            public int IntWatchVideo = 0;
            public int WatchVideoCount = 0;
            public string WatchVideoTime = DateTime.Now.ToString();
            public bool IsWatchVideo = false;
            public float GoldPayCount = 0;
            public int ActivePlayerDay = 0;
            public int DepositBoxCount = 0;
            public bool IsFirstProfits = true;
            /// <summary>
            /// This initializer reads SystemTime.instance, and Clear reads
            /// TSingleton&lt;SystemTime&gt;.Singleton, so SystemTime must be usable whenever a
            /// UserData is constructed, including through UserSetting's field initializer.
            /// </summary>
            public string ProfitsTime = SystemTime.instance.ServerTime.ToString();
            //GiftFood
            public bool isFoodOpen = false;

            public int GetFirstProfits;
            public int GetSecondProfits;
            public int GetThirdProfits;
            //SpecialPark
            public int IntSpecialPark;
            public string SpecialParkTime = DateTime.Now.ToString();
            public bool IsShowSpecial = false;

            /// <summary>
            /// A new UserData starts with 25 stamina; UserSetting.Clear is what substitutes the
            /// configured amount.
            /// </summary>
            public UserData()
            {
                Clear(25);
            }

            /// <summary>
            /// Resets only the fields assigned here, on this existing object. Every other field,
            /// including purchaseCount and the gift-box, video, audio and activity fields, keeps
            /// its current value.
            /// </summary>
            public void Clear(int stamina)
            {


                // Amounts are stored encoded: Clear(25) stores IntToBase64String(25), and the
                // stamina property decodes it back to 25.
                this.stamina = StringUtils.IntToBase64String(stamina);
                this.unlimitedStamina = StringUtils.IntToBase64String(0);
                this.staminaLastTime = TSingleton<SystemTime>.Singleton.ServerTime;
                this.level = 1;
                this.diamond = StringUtils.IntToBase64String(0);
                this.silver = StringUtils.IntToBase64String(0);
                this.linePower = StringUtils.IntToBase64String(0);
                this.propsHaveBuy = new List<int>();
                this.staminaIsInfinite = 0;
                this.itemZhaDanCount = 0;
                this.itemZhaYaoCount = 0;
                this.itemCaihongCount = 0;
                this.itemChuiziCount = 0;
                this.progressPlot = 0;
                this.currentPoint = new List<int>();
                this.finishPoint = new List<int>();
                this.currentProgress = 0;
                this.OnDay = 1;
                this.DailyLoginData = new List<int>();
                this.stuckCount = 0;
                this.myTime = string.Empty;
                this.ThroughCount = 0;
                this.FoodOverLevel = 0;
                this.foodTime = string.Empty;
                this.IsFoodActiveOpen = false;
                this.LargeMapData = new List<int>();
                this.HaveBuyID = new List<int>();
                this.fBRequestId = new List<string>();
                this.fBSendId = new List<string>();
                this.DailyUpdate = 0;
            }
        }

        /// <summary>
        /// The single data object behind every property. Parse may swap it for a freshly
        /// deserialized one, while Clear resets it in place.
        /// </summary>
        UserData userData = new UserData();

        public UserSetting()
        {
        }

        /// <summary>
        /// Uses the initial stamina from the default game-config row; without that row it falls
        /// back to the same 25 that the UserData constructor uses.
        /// </summary>
        public void Clear()
        {
            if (TSingleton<TableDB>.Singleton.GameCofnigTable.ContainsRow(TableGameConfig.GAME_CONFIG_DEFAULT_ID))
            {
                userData.Clear(TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID].m_InitStamina);
            }
            else
            {
                userData.Clear(25);
            }
        }

        /// <summary>
        /// Serializes every public field of the current UserData, so the encoded amounts appear in
        /// the JSON as their encoded strings, not as numbers.
        /// </summary>
        public string Format()
        {
            return JsonUtility.ToJson(userData);
        }

        /// <summary>
        /// Null or empty input resets the data in place through Clear. Otherwise the object is
        /// replaced only when JsonUtility returns a non-null result; on a null result the error is
        /// logged and the earlier data stays.
        /// </summary>
        public void Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                Clear();
            }
            else
            {
                UserData d = JsonUtility.FromJson<UserData>(s);
                if (d == null)
                {
                    ToolsFunctions.LogError("load user data error!");
                }
                else
                {
                    userData = d;
                }
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so callers that add or remove items change
        /// the saved data without calling the setter; the same holds for every list property below.
        /// </summary>
        public List<int> propsHaveBuy
        {
            get
            {
                return userData.propsHaveBuy;
            }
            set
            {
                userData.propsHaveBuy = value;
            }
        }


        public List<int> currentPoint
        {
            get { return userData.currentPoint; }
            set { userData.currentPoint = value; }
        }

        public List<int> finishPoint
        {
            get { return userData.finishPoint; }
            set { userData.finishPoint = value; }
        }

        public int stuckCount
        {
            get { return userData.stuckCount; }
            set { userData.stuckCount = value; }
        }

        public int purchaseCount
        {
            get { return userData.purchaseCount; }
            set { userData.purchaseCount = value; }
        }

        /// <summary>
        /// Decoded from the stored string on every read. The setter notifies before it stores, so a
        /// handler that reads diamond during a notification still sees the old amount.
        /// </summary>
        public int diamond
        {
            get { return StringUtils.Base64StringToInt(userData.diamond); }
            set
            {
                // UIMainTop, Event and Shop each receive { DIAMOND, old, new }; going from 10 to
                // 15 sends { DIAMOND, 10, 15 }.
                object[] param = new object[] { MAIN_UI_UPDATE_TYPE.DIAMOND, StringUtils.Base64StringToInt(userData.diamond), value };
                TSingleton<UIManager>.Singleton.OnDataChange("UIMainTop", true, param);

                // UIGetAward gets only the type and the old amount, without the new value.
                object[] paramOpen = new object[] { MAIN_UI_UPDATE_TYPE.DIAMOND, StringUtils.Base64StringToInt(userData.diamond) };
                TSingleton<UIManager>.Singleton.OnDataChange("UIGetAward", true, paramOpen);

                object[] param2 = new object[] { MAIN_UI_UPDATE_TYPE.DIAMOND, StringUtils.Base64StringToInt(userData.diamond), value };
                TSingleton<UIManager>.Singleton.OnDataChange("Event", true, param2);

                object[] param3 = new object[] { MAIN_UI_UPDATE_TYPE.DIAMOND, StringUtils.Base64StringToInt(userData.diamond), value };
                TSingleton<UIManager>.Singleton.OnDataChange("Shop", true, param3);
                // The store comes last, and there is no equality check, so assigning the current
                // amount still sends all four notifications.
                userData.diamond = StringUtils.IntToBase64String(value);
            }
        }

        public int level
        {
            get { return userData.level; }
            set
            {
                // Compared with the current level through the getter, so StatManager hears only of
                // real changes: going from 3 to 4 reports once, and assigning 4 again reports
                // nothing.
                if (value != level)
                    StatManager.instance.SetUserLevel(value);
                userData.level = value;
            }
        }

        public int progressPlot
        {
            get { return userData.progressPlot; }
            set { userData.progressPlot = value; }
        }

        public int currentProgress
        {
            get { return userData.currentProgress; }
            set { userData.currentProgress = value; }
        }

        /// <summary>
        /// Like diamond, the notifications carry the old value and the new one; silver is stored
        /// just before MainPanel is told, because its handler reads the amount back.
        /// </summary>
        public int silver
        {
            get { return StringUtils.Base64StringToInt(userData.silver); }
            set
            {
                // Built from the stored amount before it changes, for example { SILVER, 100, 80 }
                // when 20 silver is spent.
                object[] param = new object[] { MAIN_UI_UPDATE_TYPE.SILVER, StringUtils.Base64StringToInt(userData.silver), value };
                TSingleton<UIManager>.Singleton.OnDataChange("UIMainTop", true, param);
                object[] paramOpen = new object[] { MAIN_UI_UPDATE_TYPE.SILVER, StringUtils.Base64StringToInt(userData.silver) };
                TSingleton<UIManager>.Singleton.OnDataChange("UIGetAward", true, paramOpen);

                object[] param2 = new object[] { MAIN_UI_UPDATE_TYPE.SILVER, StringUtils.Base64StringToInt(userData.silver), value };
                TSingleton<UIManager>.Singleton.OnDataChange("Event", true, param2);


                object[] param3 = new object[] { MAIN_UI_UPDATE_TYPE.SILVER, StringUtils.Base64StringToInt(userData.silver), value };
                TSingleton<UIManager>.Singleton.OnDataChange("Shop", true, param3);

                // This array is filled before the store on the next line, so its second element
                // still holds the old amount.
                object[] updateParam = new object[] { MAIN_UI_UPDATE_TYPE.SILVER, StringUtils.Base64StringToInt(userData.silver), value };
                userData.silver = StringUtils.IntToBase64String(value);
                // MainPanel is notified through the OnDataChange overload without the bool and
                // receives { "ChangeGold", updateParam }, with the array nested as the second
                // element.
                TSingleton<UIManager>.Singleton.OnDataChange("MainPanel", new object[] { "ChangeGold", updateParam });
            }
        }

        /// <summary>
        /// Encoded like diamond but sends no UI notification; stamina and unlimitedStamina below
        /// work the same way.
        /// </summary>
        public int linePower
        {
            get { return StringUtils.Base64StringToInt(userData.linePower); }
            set { userData.linePower = StringUtils.IntToBase64String(value); }
        }

        public int stamina
        {
            get { return StringUtils.Base64StringToInt(userData.stamina); }
            set { userData.stamina = StringUtils.IntToBase64String(value); }
        }
        public long staminaLastTime
        {
            get { return userData.staminaLastTime; }
            set { userData.staminaLastTime = value; }
        }

        public int unlimitedStamina
        {
            get { return StringUtils.Base64StringToInt(userData.unlimitedStamina); }
            set { userData.unlimitedStamina = StringUtils.IntToBase64String(value); }
        }

        public int staminaIsInfinite
        {
            get { return userData.staminaIsInfinite; }
            set { userData.staminaIsInfinite = value; }
        }

        /// <summary>
        /// A negative count is clamped to 0, on read and on write.
        /// </summary>
        public int itemZhaDanCount
        {
            get
            {
                // Writing 0 back here repairs a negative count that arrived through Parse, so the
                // next Format saves 0 instead.
                if (userData.itemZhaDanCount < 0)
                {
                    userData.itemZhaDanCount = 0;
                }
                return userData.itemZhaDanCount;
            }
            set
            {
                // A negative assignment stores 0 rather than being rejected, so subtracting 3 from
                // a count of 1 leaves 0.
                if (value < 0)
                {
                    userData.itemZhaDanCount = 0;
                }
                else
                {
                    userData.itemZhaDanCount = value;
                }
            }
        }

        /// <summary>
        /// Clamped to 0 exactly like itemZhaDanCount; itemCaihongCount, itemChuiziCount and
        /// itemSwitchCount below follow the same pattern.
        /// </summary>
        public int itemZhaYaoCount
        {
            get
            {
                if (userData.itemZhaYaoCount < 0)
                {
                    userData.itemZhaYaoCount = 0;
                }
                return userData.itemZhaYaoCount;
            }
            set
            {
                if (value < 0)
                {
                    userData.itemZhaYaoCount = 0;
                }
                else
                {
                    userData.itemZhaYaoCount = value;
                }
            }
        }

        public int itemCaihongCount
        {
            get
            {
                if (userData.itemCaihongCount < 0)
                {
                    userData.itemCaihongCount = 0;
                }
                return userData.itemCaihongCount;
            }
            set
            {
                if (value < 0)
                {
                    userData.itemCaihongCount = 0;
                }
                else
                {
                    userData.itemCaihongCount = value;
                }
            }
        }

        public int itemChuiziCount
        {
            get
            {
                if (userData.itemChuiziCount < 0)
                {
                    userData.itemChuiziCount = 0;
                }
                return userData.itemChuiziCount;
            }
            set
            {
                if (value < 0)
                {
                    userData.itemChuiziCount = 0;
                }
                else
                {
                    userData.itemChuiziCount = value;
                }
            }
        }

        public int itemSwitchCount
        {
            get
            {
                if (userData.itemSwitchCount < 0)
                {
                    userData.itemSwitchCount = 0;
                }
                return userData.itemSwitchCount;
            }
            set
            {
                if (value < 0)
                {
                    userData.itemSwitchCount = 0;
                }
                else
                {
                    userData.itemSwitchCount = value;
                }
            }
        }

        public int OnDay
        {
            get { return userData.OnDay; }
            set { userData.OnDay = value; }
        }

        public List<int> DailyLoginData
        {
            get { return userData.DailyLoginData; }
            set { userData.DailyLoginData = value; }
        }

        /// <summary>
        /// Holds whatever text callers store; right after Clear it is an empty string rather than a
        /// date.
        /// </summary>
        public string myTime
        {
            get { return userData.myTime; }
            set { userData.myTime = value; }
        }

        public int ThroughCount
        {
            get { return userData.ThroughCount; }
            set { userData.ThroughCount = value; }
        }
        public int FoodOverLevel
        {
            get { return userData.FoodOverLevel; }
            set { userData.FoodOverLevel = value; }
        }

        public string foodTime
        {
            get { return userData.foodTime; }
            set { userData.foodTime = value; }
        }

        public List<int> LargeMapData
        {
            get { return userData.LargeMapData; }
            set { userData.LargeMapData = value; }
        }
        //提示小地图
        public List<int> NormalLargeMapData
        {
            get { return userData.NormalLargeMapData; }
            set { userData.NormalLargeMapData = value; }
        }

        public List<int> UnlockFoods
        {
            get { return userData.UnlockFoods; }
            set { userData.UnlockFoods = value; }
        }

        /// <summary>
        /// The property name ends in Data, while the stored field, and therefore the JSON key, ends
        /// in Date.
        /// </summary>
        public List<int> CloudOfLargeMapData
        {
            get { return userData.CloudOfLargeMapDate; }
            set { userData.CloudOfLargeMapDate = value; }
        }

        public List<int> HaveBuyID
        {
            get { return userData.HaveBuyID; }
            set { userData.HaveBuyID = value; }
        }

        /// <summary>
        /// Not reset by Clear, unlike DailyUpdate below, which Clear sets back to 0.
        /// </summary>
        public int buyHeartCount
        {
            get { return userData.buyHeartCount; }
            set { userData.buyHeartCount = value; }
        }

        public int lastDay
        {
            get { return userData.lastDay; }
            set { userData.lastDay = value; }
        }

        public List<string> FBRequestId
        {
            get
            {
                return userData.fBRequestId;
            }
            set
            {
                userData.fBRequestId = value;
            }
        }
        public List<string> FBSendId
        {
            get
            {
                return userData.fBSendId;
            }
            set
            {
                userData.fBSendId = value;
            }
        }
        /// <summary>
        /// Backed by fbGetId, the only one of the three id lists that Clear does not replace.
        /// </summary>
        public List<string> FBGetId
        {
            get
            {
                return userData.fbGetId;
            }
            set
            {
                userData.fbGetId = value;
            }
        }

        public int DailyUpdate
        {
            get
            {
                return userData.DailyUpdate;
            }
            set
            {
                userData.DailyUpdate = value;
            }
        }

        public int GuideID
        {
            get { return userData.GuideID; }
            set { userData.GuideID = value; }
        }

        public int IsFinishGuide
        {
            get
            {
                return userData.IsFinishGuide;
            }
            set
            {
                userData.IsFinishGuide = value;
            }
        }

        public int PlayerAbility
        {
            get
            {
                return userData.PlayerAbility;
            }
            set
            {
                userData.PlayerAbility = value;
            }
        }

        public int ContinuousPassLevels
        {
            get
            {
                return userData.ContinuousPassLevels;
            }
            set
            {
                userData.ContinuousPassLevels = value;
            }
        }

        public int ContinuousFailLevels
        {
            get
            {
                return userData.ContinuousFailLevels;
            }
            set
            {
                userData.ContinuousFailLevels = value;
            }
        }

        /// <summary>
        /// Returned as the raw '|'-joined string; no parsing or checking happens here or in the
        /// setter.
        /// </summary>
        public string mariaPosition
        {
            get
            {
                return userData.mariaPosition;
            }
            set
            {
                userData.mariaPosition = value;
            }
        }

        public string mariaRotation
        {
            get
            {
                return userData.mariaRotation;
            }
            set
            {
                userData.mariaRotation = value;
            }
        }

        public int mariaState
        {
            get
            {
                return userData.mariaState;
            }
            set
            {
                userData.mariaState = value;
            }
        }

        public string playerName
        {
            get
            {
                return userData.playerName;
            }
            set
            {
                userData.playerName = value;
            }
        }

        public int IsFinishDrama
        {
            get { return userData.IsFinishDrama; }
            set { userData.IsFinishDrama = value; }
        }

        public int IntFinishDrama
        {
            get { return userData.IntFinishDrama; }
            set { userData.IntFinishDrama = value; }
        }

        public bool IsDay
        {
            get { return userData.IsDay; }
            set { userData.IsDay = value; }
        }

        public bool IsFirstTime
        {
            get { return userData.IsFirstTime; }
            set { userData.IsFirstTime = value; }
        }

        public int NewLuckly
        {
            get { return userData.NewLuckly; }
            set { userData.NewLuckly = value; }
        }
        public int NewFirstLuckly
        {
            get { return userData.NewFirstLuckly; }
            set { userData.NewFirstLuckly = value; }
        }
        public int NewDailyLogin
        {
            get { return userData.NewDailyLogin; }
            set { userData.NewDailyLogin = value; }
        }

        public string LastDayTime
        {
            get { return userData.LastDayTime; }
            set { userData.LastDayTime = value; }
        }

        public bool IsGetReward
        {
            get { return userData.IsGetReward; }
            set { userData.IsGetReward = value; }
        }

        public int NewFoodActive
        {
            get { return userData.NewFoodActive; }
            set { userData.NewFoodActive = value; }
        }

        public bool IsFoodActiveOpen
        {
            get { return userData.IsFoodActiveOpen; }
            set { userData.IsFoodActiveOpen = value; }
        }

        public bool IsFirstFood
        {
            get { return userData.IsFirstFood; }
            set { userData.IsFirstFood = value; }
        }
 

        public string FoodActivityTime
        {
            get { return userData.FoodActivityTime; }
            set { userData.FoodActivityTime = value; }
        }

        public float FoodProgress
        {
            get { return userData.FoodProgress; }
            set { userData.FoodProgress = value; }
        }

        public float FoodLastProgress
        {
            get { return userData.FoodLastProgress; }
            set { userData.FoodLastProgress = value; }
        }
        public bool IsJuiceActiveOpen
        {
            get { return userData.IsJuiceActiveOpen; }
            set { userData.IsJuiceActiveOpen = value; }
        }

        public string LastJuiceTime
        {
            get { return userData.LastJuiceTime; }
            set { userData.LastJuiceTime = value; }
        }

        public string JusicCheckTime
        {
            get { return userData.JusicCheckTime; }
            set { userData.JusicCheckTime = value; }
        }

        public int JuiceHasCollect
        {
            get { return userData.JuiceHasCollect; }
            set { userData.JuiceHasCollect = value; }
        }

        public bool ActivityRed
        {
            get { return userData.ActivityRed; }
            set { userData.ActivityRed = value; }
        }
        public string ShowActivity
        {
            get { return userData.ShowActivity; }
            set { userData.ShowActivity = value; }
        }

        public bool LoadTest
        {
            get { return userData.LoadTest; }
            set { userData.LoadTest = value; }
        }
        public int LoadTestLevel
        {
            get { return userData.LoadTestLevel; }
            set { userData.LoadTestLevel = value; }
        }

        /// <summary>
        /// Defaults to true for new data and is not touched by Clear, so both audio switches
        /// survive a reset.
        /// </summary>
        public bool IsMusicOpen
        {
            get { return userData.IsMusicOpen; }
            set { userData.IsMusicOpen = value; }
        }

        public bool isSoundOpen
        {
            get { return userData.isSoundOpen; }
            set { userData.isSoundOpen = value; }
        }

        public bool IsFirstGiftBox
        {
            get { return userData.IsFirstGiftBox; }
            set { userData.IsFirstGiftBox = value; }
        }

        public bool IsSecondGiftBox
        {
            get { return userData.IsSecondGiftBox; }
            set { userData.IsSecondGiftBox = value; }
        }

        public bool IsThirdGiftBox
        {
            get { return userData.IsThirdGiftBox; }
            set { userData.IsThirdGiftBox = value; }
        }

        public bool IsShowGiftBox
        {
            get { return userData.IsShowGiftBox; }
            set { userData.IsShowGiftBox = value; }
        }

        public int IntFirstGiftBox
        {
            get { return userData.IntFirstGiftBox; }
            set { userData.IntFirstGiftBox = value; }
        }

        public int IntSecondGiftBox
        {
            get { return userData.IntSecondGiftBox; }
            set { userData.IntSecondGiftBox = value; }
        }

        public int IntThirdGiftBox
        {
            get { return userData.IntThirdGiftBox; }
            set { userData.IntThirdGiftBox = value; }
        }

        public bool IsRateUs
        {
            get { return userData.IsRateUs; }
            set { userData.IsRateUs = value; }
        }

        public bool IsHaveRate
        {
            get { return userData.IsHaveRate; }
            set { userData.IsHaveRate = value; }
        }

        public int IntRateUs
        {
            get { return userData.IntRateUs; }
            set { userData.IntRateUs = value; }
        }

        public int IntWatchVideo
        {
            get { return userData.IntWatchVideo; }
            set { userData.IntWatchVideo = value; }
        }

        public int WatchVideoCount
        {
            get { return userData.WatchVideoCount; }
            set { userData.WatchVideoCount = value; }
        }

        public string WatchVideoTime
        {
            get { return userData.WatchVideoTime; }
            set { userData.WatchVideoTime = value; }
        }

        public bool IsWatchVideo
        {
            get { return userData.IsWatchVideo; }
            set { userData.IsWatchVideo = value; }
        }
        /// <summary>
        /// A float, unlike the other counters here, and saved by JsonUtility as a JSON number.
        /// </summary>
        public float GoldPayCount
        {
            get { return userData.GoldPayCount; }
            set { userData.GoldPayCount = value; }
        }


        public int ActivePlayerDay
        {
            get { return userData.ActivePlayerDay; }
            set { userData.ActivePlayerDay = value; }
        }

        public int DepositBoxCount
        {
            get { return userData.DepositBoxCount; }
            set { userData.DepositBoxCount = value; }
        }
        public bool IsFirstProfits
        {
            get { return userData.IsFirstProfits; }
            set { userData.IsFirstProfits = value; }
        }
        /// <summary>
        /// Holds server time as text, whereas staminaLastTime stores server time as a number.
        /// </summary>
        public string ProfitsTime
        {
            get { return userData.ProfitsTime; }
            set { userData.ProfitsTime = value; }
        }

        public bool isFoodOpen
        {
            get
            {
                return userData.isFoodOpen;
            }
            set
            {
                userData.isFoodOpen = value;
            }
        }

        public int GetFirstProfits
        {
            get { return userData.GetFirstProfits; }
            set { userData.GetFirstProfits = value; }
        }
        public int GetSecondProfits
        {
            get { return userData.GetSecondProfits; }
            set { userData.GetSecondProfits = value; }
        }
        public int GetThirdProfits
        {
            get { return userData.GetThirdProfits; }
            set { userData.GetThirdProfits = value; }
        }
        public int IntSpecialPark
        {
            get { return userData.IntSpecialPark; }
            set { userData.IntSpecialPark = value; }
        }
        public string SpecialParkTime
        {
            get { return userData.SpecialParkTime; }
            set { userData.SpecialParkTime = value; }
        }
        public bool IsShowSpecial
        {
            get { return userData.IsShowSpecial; }
            set { userData.IsShowSpecial = value; }
        }
    }
}
