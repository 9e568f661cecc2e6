/*
 * Gives the game one lazily created PlayerData whose properties pass straight through to
 * GameRecord.User, or to GameRecord.System for the two sound switches, and keeps no copy here.
 * Because nothing is cached, a read reflects the record as it stands at that moment, and a write
 * changes the record at once. The two Vector3 properties convert on every access: the getter
 * parses the stored text with ParseVector3 and the setter builds it with FormatVector3. Both use
 * the invariant culture, so the text means the same under any device locale.
 */
using System.Globalization;
using ClientCore;
using UnityEngine;

/// <summary>
/// Typed front on the saved user record (GameRecord.User): every member reads and writes the live
/// record, and the callers save it. Flags stored as 0/1 ints are bools here, and the actor's
/// position and rotation, stored as "x|y|z" text, are Vector3s. IsUpdateVersion is not saved.
/// </summary>
public class PlayerData
{
    /// <summary>
    /// Holds the single PlayerData, made on the first read of instance; the object itself stores
    /// nothing but IsUpdateVersion.
    /// </summary>
    private static PlayerData _instance;

    public static PlayerData instance
    {
        get
        {
            // Creating it late or early changes nothing, since the constructor is empty and the
            // data lives in GameRecord.
            if (_instance == null)
            {
                _instance = new PlayerData();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Private, so instance is the only way to reach a PlayerData.
    /// </summary>
    private PlayerData()
    {
    }

    /// <summary>
    /// True for this run once VersionManager finds the game updated since the last run; the
    /// update reward clears it.
    /// </summary>
    public bool IsUpdateVersion { get; set; }

    /// <summary>
    /// Vector3 is a struct, so the getter hands back a fresh copy; changing mariaPosition.x on the
    /// result does not reach the record, and the whole vector must be assigned back.
    /// </summary>
    public Vector3 mariaPosition
    {
        // Parsed anew on each read, so a loop reading this repeatedly splits and parses the text
        // each time.
        get { return ParseVector3(GameRecord.User.mariaPosition); }
        set { GameRecord.User.mariaPosition = FormatVector3(value); }
    }

    /// <summary>
    /// Stored in the same "x|y|z" text form as mariaPosition and read the same way.
    /// </summary>
    public Vector3 mariaRotation
    {
        get { return ParseVector3(GameRecord.User.mariaRotation); }
        set { GameRecord.User.mariaRotation = FormatVector3(value); }
    }

    public int GuideId
    {
        get { return GameRecord.User.GuideID; }
        set { GameRecord.User.GuideID = value; }
    }

    public bool IsFinishGuide
    {
        // Any nonzero stored value reads as true: a stored 2 reads true, and writing that back
        // saves 1.
        get { return GameRecord.User.IsFinishGuide != 0; }
        set { GameRecord.User.IsFinishGuide = value ? 1 : 0; }
    }

    public bool IsFinishDrama
    {
        get { return GameRecord.User.IsFinishDrama != 0; }
        set { GameRecord.User.IsFinishDrama = value ? 1 : 0; }
    }

    /// <summary>
    /// Its own saved int, separate from IsFinishDrama; setting one leaves the other as it was.
    /// </summary>
    public int IntFinishDrama
    {
        get { return GameRecord.User.IntFinishDrama; }
        set { GameRecord.User.IntFinishDrama = value; }
    }

    public int PlayerAbility
    {
        get { return GameRecord.User.PlayerAbility; }
        set { GameRecord.User.PlayerAbility = value; }
    }

    public int ContinuousPassLevels
    {
        get { return GameRecord.User.ContinuousPassLevels; }
        set { GameRecord.User.ContinuousPassLevels = value; }
    }

    public int ContinuousFailLevels
    {
        get { return GameRecord.User.ContinuousFailLevels; }
        set { GameRecord.User.ContinuousFailLevels = value; }
    }

    public int mariaState
    {
        get { return GameRecord.User.mariaState; }
        set { GameRecord.User.mariaState = value; }
    }

    public string playerName
    {
        get { return GameRecord.User.playerName; }
        set { GameRecord.User.playerName = value; }
    }

    public int lastDay
    {
        get { return GameRecord.User.lastDay; }
        set { GameRecord.User.lastDay = value; }
    }

    /// <summary>
    /// Unlike the 0/1 flags above, this and the flags below are bools in the record and pass
    /// through unchanged.
    /// </summary>
    public bool IsFirstTime
    {
        get { return GameRecord.User.IsFirstTime; }
        set { GameRecord.User.IsFirstTime = value; }
    }

    public string LastDayTime
    {
        get { return GameRecord.User.LastDayTime; }
        set { GameRecord.User.LastDayTime = value; }
    }

    public bool IsGetReward
    {
        get { return GameRecord.User.IsGetReward; }
        set { GameRecord.User.IsGetReward = value; }
    }

    public int NewLuckly
    {
        get { return GameRecord.User.NewLuckly; }
        set { GameRecord.User.NewLuckly = value; }
    }

    public int NewFirstLuckly
    {
        get { return GameRecord.User.NewFirstLuckly; }
        set { GameRecord.User.NewFirstLuckly = value; }
    }

    public int NewDailyLogin
    {
        get { return GameRecord.User.NewDailyLogin; }
        set { GameRecord.User.NewDailyLogin = value; }
    }

    public int NewFoodActive
    {
        get { return GameRecord.User.NewFoodActive; }
        set { GameRecord.User.NewFoodActive = value; }
    }

    public string FoodActivityTime
    {
        get { return GameRecord.User.FoodActivityTime; }
        set { GameRecord.User.FoodActivityTime = value; }
    }

    public bool IsFirstFood
    {
        get { return GameRecord.User.IsFirstFood; }
        set { GameRecord.User.IsFirstFood = value; }
    }

    public bool IsFoodActiveOpen
    {
        get { return GameRecord.User.IsFoodActiveOpen; }
        set { GameRecord.User.IsFoodActiveOpen = value; }
    }

    /// <summary>
    /// Passed through with no clamping, so whatever range the caller writes is what is saved.
    /// </summary>
    public float FoodProgress
    {
        get { return GameRecord.User.FoodProgress; }
        set { GameRecord.User.FoodProgress = value; }
    }

    public float FoodLastProgress
    {
        get { return GameRecord.User.FoodLastProgress; }
        set { GameRecord.User.FoodLastProgress = value; }
    }

    public bool IsJuiceActiveOpen
    {
        get { return GameRecord.User.IsJuiceActiveOpen; }
        set { GameRecord.User.IsJuiceActiveOpen = value; }
    }

    public string LastJuiceTime
    {
        get { return GameRecord.User.LastJuiceTime; }
        set { GameRecord.User.LastJuiceTime = value; }
    }

    public string JusicCheckTime
    {
        get { return GameRecord.User.JusicCheckTime; }
        set { GameRecord.User.JusicCheckTime = value; }
    }

    public int JuiceHasCollect
    {
        get { return GameRecord.User.JuiceHasCollect; }
        set { GameRecord.User.JuiceHasCollect = value; }
    }

    public bool ActivityRed
    {
        get { return GameRecord.User.ActivityRed; }
        set { GameRecord.User.ActivityRed = value; }
    }

    public string ShowActivity
    {
        get { return GameRecord.User.ShowActivity; }
        set { GameRecord.User.ShowActivity = value; }
    }

    public bool LoadTest
    {
        get { return GameRecord.User.LoadTest; }
        set { GameRecord.User.LoadTest = value; }
    }

    public int LoadTestLevel
    {
        get { return GameRecord.User.LoadTestLevel; }
        set { GameRecord.User.LoadTestLevel = value; }
    }

    /// <summary>
    /// The music and sound switches are the system settings, which AudioManager reads too, saved
    /// as they are set.
    /// </summary>
    public bool IsMusicOpen
    {
        get { return GameRecord.System.IsMusicOn(); }
        set { GameRecord.System.SetMusicToggle(value); }
    }

    public bool isSoundOpen
    {
        get { return GameRecord.System.IsEffectMusicOn(); }
        set { GameRecord.System.SetEffectMusicToggle(value); }
    }

    public bool IsFirstGiftBox
    {
        get { return GameRecord.User.IsFirstGiftBox; }
        set { GameRecord.User.IsFirstGiftBox = value; }
    }

    public bool IsSecondGiftBox
    {
        get { return GameRecord.User.IsSecondGiftBox; }
        set { GameRecord.User.IsSecondGiftBox = value; }
    }

    public bool IsThirdGiftBox
    {
        get { return GameRecord.User.IsThirdGiftBox; }
        set { GameRecord.User.IsThirdGiftBox = value; }
    }

    public bool IsShowGiftBox
    {
        get { return GameRecord.User.IsShowGiftBox; }
        set { GameRecord.User.IsShowGiftBox = value; }
    }

    public int IntFirstGiftBox
    {
        get { return GameRecord.User.IntFirstGiftBox; }
        set { GameRecord.User.IntFirstGiftBox = value; }
    }

    public int IntSecondGiftBox
    {
        get { return GameRecord.User.IntSecondGiftBox; }
        set { GameRecord.User.IntSecondGiftBox = value; }
    }

    public int IntThirdGiftBox
    {
        get { return GameRecord.User.IntThirdGiftBox; }
        set { GameRecord.User.IntThirdGiftBox = value; }
    }

    public bool IsRateUs
    {
        get { return GameRecord.User.IsRateUs; }
        set { GameRecord.User.IsRateUs = value; }
    }

    public bool IsHaveRate
    {
        get { return GameRecord.User.IsHaveRate; }
        set { GameRecord.User.IsHaveRate = value; }
    }

    public int IntRateUs
    {
        get { return GameRecord.User.IntRateUs; }
        set { GameRecord.User.IntRateUs = value; }
    }

    public int IntWatchVideo
    {
        get { return GameRecord.User.IntWatchVideo; }
        set { GameRecord.User.IntWatchVideo = value; }
    }

    public int WatchVideoCount
    {
        get { return GameRecord.User.WatchVideoCount; }
        set { GameRecord.User.WatchVideoCount = value; }
    }

    public string WatchVideoTime
    {
        get { return GameRecord.User.WatchVideoTime; }
        set { GameRecord.User.WatchVideoTime = value; }
    }

    public bool IsWatchVideo
    {
        get { return GameRecord.User.IsWatchVideo; }
        set { GameRecord.User.IsWatchVideo = value; }
    }

    /// <summary>
    /// ShopItems adds each bought goods' price here after a successful purchase, so this is a
    /// running total of what was paid.
    /// </summary>
    public float GoldPayCount
    {
        get { return GameRecord.User.GoldPayCount; }
        set { GameRecord.User.GoldPayCount = value; }
    }

    public int ActivePlayerDay
    {
        get { return GameRecord.User.ActivePlayerDay; }
        set { GameRecord.User.ActivePlayerDay = value; }
    }

    /// <summary>
    /// Missing or unreadable parts count as 0.
    /// </summary>
    private static Vector3 ParseVector3(string text)
    {
        // Starts at zero so any part that is missing or fails to parse stays 0.
        Vector3 v = Vector3.zero;
        // A null or empty text, as in a record never given a position, reads as (0, 0, 0).
        if (string.IsNullOrEmpty(text))
        {
            return v;
        }
        // Parts past the third are ignored and missing ones stay 0: "1.5|2" gives (1.5, 2, 0),
        // "a|2|3" gives (0, 2, 3) and "1|2|3|4" gives (1, 2, 3).
        string[] parts = text.Split('|');
        float f;
        // NumberStyles.Float accepts surrounding spaces, a sign, a decimal point and an exponent
        // but no thousands separator; the invariant culture makes '.' the decimal point, matching
        // what FormatVector3 writes.
        if (parts.Length > 0 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            v.x = f;
        }
        if (parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            v.y = f;
        }
        if (parts.Length > 2 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            v.z = f;
        }
        return v;
    }

    private static string FormatVector3(Vector3 v)
    {
        // The "R" round-trip format yields text that parses back to the same float, so a save and
        // reload does not drift; for example (1.5, 0, -2) is stored as "1.5|0|-2".
        return v.x.ToString("R", CultureInfo.InvariantCulture) + "|" + v.y.ToString("R", CultureInfo.InvariantCulture) + "|" + v.z.ToString("R", CultureInfo.InvariantCulture);
    }
}
