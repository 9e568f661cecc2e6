/*
 * Forwards game analytics calls to the AppsFlyer SDK. Level start and finish become events that
 * carry the level, and every event reaches AppsFlyer.trackRichEvent with an "afc_"-prefixed
 * lowercase name and lowercase string keys. The constructor runs Init, so the SDK is configured as
 * soon as an instance exists.
 */
using System.Collections.Generic;

public class AFStat : IStat
{
    public AFStat()
    {
        Init(string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Sets the key and the app ID first, then calls AppsFlyer.init with the key and the name of
    /// the callback object.
    /// </summary>
    public void Init(string appKey, string appId, string channel)
    {

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    public void StartLevel(string level)
    {
        Dictionary<StatEventParam, string> attributes = new Dictionary<StatEventParam, string>();
        attributes.Add(StatEventParam.Level, level);
        Event(StatEvent.Level_Start, attributes);
    }

    public void FailLevel(string level)
    {
    }

    public void FinishLevel(string level)
    {
        Dictionary<StatEventParam, string> attributes = new Dictionary<StatEventParam, string>();
        attributes.Add(StatEventParam.Level, level);
        Event(StatEvent.Level_Clear, attributes);
    }

    public void SetUserLevel(int level)
    {
    }

    /// <summary>
    /// Adds a single Default entry so that a parameterless event still reaches trackRichEvent with
    /// a non-empty map.
    /// </summary>
    public void Event(StatEvent eventType)
    {
        Dictionary<StatEventParam, string> attributes = new Dictionary<StatEventParam, string>();
        attributes.Add(StatEventParam.Default, "default");
        Event(eventType, attributes);
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        AppsFlyer.trackRichEvent(GetEventName(eventType), ConvertEventParams(attributes));
    }

    /// <summary>
    /// Turns each enum key into lowercase text, so StatEventParam.Level becomes "level". The
    /// indexer assignment overwrites rather than throws, so if two keys lowercase to the same text,
    /// the one enumerated later wins.
    /// </summary>
    Dictionary<string, string> ConvertEventParams(Dictionary<StatEventParam, string> attributes)
    {
        Dictionary<string, string> args = new Dictionary<string, string>();
        var enumerator = attributes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string key = enumerator.Current.Key.ToString().ToLower();
            args[key] = enumerator.Current.Value;
        }

        return args;
    }


    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
    }

    /// <summary>
    /// For example, StatEvent.Level_Start is sent as "afc_level_start".
    /// </summary>
    string GetEventName(StatEvent eventType)
    {
        return "afc_" + eventType.ToString().ToLower();
    }

    public void Buy(string item, int amount, double price)
    {
    }

    public void Bonus(double coin, StatBonusSource source)
    {
    }

    public void Bonus(string item, int amount, double price, StatBonusSource source)
    {
    }

    public void Use(string item, int amount, double price)
    {
    }

    public void OnApplicationPause(bool pauseStatus)
    {
    }

    public void Pay(double cash, StatPaySource source, string item, int amount, double price)
    {
    }

    public void Pay(double cash, StatPaySource source, double coin)
    {
    }

    public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
    }
}
