/*
 * Debug options exposed as a single static instance. Its public methods and the level property are
 * actions: they reset progress, complete goals, show a test ad, change stamina, energy and line
 * power, or make a test purchase. The nested attributes attach range, step, sort order and display
 * name metadata to properties and methods. PropertyChanged lets listeners hear of a change
 * whenever OnPropertyChanged is called.
 */
using System;
using ClientCore;
using UnityEngine;

public class SROptions
{
    /// <summary>
    /// Created when the class is first used; Current always returns this same instance.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;

        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    public static SROptions Current { get { return _current; } }


    public void Choose()
    {
        MainPanelControl.instance.HideXuanZe();
    }

    /// <summary>
    /// Resets the saved user to level 1 and the first plot step, with no silver, points, map data
    /// or purchases, and refills stamina. It saves the user before wiping PlayerPrefs, so anything
    /// kept only in PlayerPrefs is lost as well.
    /// </summary>
    public void Clear()
    {
        var user = GameRecord.User;
        GameRecord.User.level = 1;
        GameRecord.User.progressPlot = 1;
        user.silver = 0;
        user.currentPoint.Clear();
        user.finishPoint.Clear();
        // Adds the maximum from the default game config row instead of setting stamina to it, and
        // records the source as Buy.
        Stamina.instance.IncreaseStamina(TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID].m_MaxStamina, IncreaseStaminaSource.Buy);
        GameRecord.User.ThroughCount = 0;
        GameRecord.User.LargeMapData.Clear();
        GameRecord.User.HaveBuyID.Clear();
        TSingleton<GameRecord>.Singleton.SaveUser(true);

        PlayerData.instance.FoodProgress = 0;
        PlayerPrefs.DeleteAll();
    }

    public void CompleteTarget()
    {
        var targets = GridManager.instance.targetManager.targetsDic;
        foreach (var target in targets)
        {
            // Marks each target as reached by copying its target value into its current value;
            // nothing else is notified here.
            target.Value.curVal = target.Value.targetVal;

        }
    }

    public void ShowTestAd()
    {
        AdManager.instance.ShowAd("TEST_AD_PLACEMENT_ID", new AdShowCallback());
    }

    public void UseStamina()
    {
        Stamina.instance.DecreaseStamina();
    } 

    public void AddStamina()
    {
        Stamina.instance.IncreaseStamina();
    }

    public void EnableLog()
    {

    }

    public void TestBuy()
    {
        IAPManager.instance.BuyProductID("1", (IAPItem iap) => {
            Debug.Log("购买成功");
        }, () => {
            Debug.Log("购买失败");
        });
    }

    public void AddEngrey()
    {
        // Each call adds 0.2 to rainbowCount, so five calls add about 1.0, subject to float
        // rounding.
        TSingleton<ItemManager>.Singleton.rainbowCount += 0.2f;
    }

    public void AddAP()
    {
        LinePower.instance.AddLinePower(1);
    }

    #region Properties

    /// <summary>
    /// Setting the level flags a test load, keeps the old level in LoadTestLevel, stores the new
    /// level and opens the StartLevel popup. Reading it returns the saved level.
    /// </summary>
    public int level
    {
        set
        {
            PlayerData.instance.LoadTest = true;
            PlayerData.instance.LoadTestLevel = GameRecord.User.level;
            GameRecord.User.level = value;
            TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0], UILayer.Popup);
        }

        get
        {
            return GameRecord.User.level;
        }
    }

    public void CloseGuide()
    {
        PlayerData.instance.IsFinishGuide = true;
    }

    #endregion

    #region INotifyPropertyChanged
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }
    #endregion
}
