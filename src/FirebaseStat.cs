/*
 * Maps analytics calls onto Firebase Analytics. Level start and finish become events with a level
 * parameter, and event names and parameter keys are the enum names in lowercase. The constructor
 * and Init do nothing, so an instance can log events as soon as it is created.
 */
using Firebase.Analytics;
using System.Collections.Generic;

public class FirebaseStat : IStat
{
    public FirebaseStat()
    {
    }

    public void Init(string appKey, string appId, string channel)
    {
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

    public void Event(StatEvent eventType)
    {
        FirebaseAnalytics.LogEvent(GetEventName(eventType));
    }

    /// <summary>
    /// For example, Level_Clear becomes "level_clear"; unlike AFStat, no prefix is added.
    /// </summary>
    string GetEventName(StatEvent eventType)
    {
        return eventType.ToString().ToLower();
    }

    string GetEventParam(StatEventParam eventParam)
    {
        return eventParam.ToString().ToLower();
    }

    /// <summary>
    /// Builds a Parameter array sized to the dictionary and fills it in enumeration order with
    /// lowercased keys, so {Level: "5"} becomes Parameter("level", "5"). An empty dictionary logs
    /// the event with an empty array, and a null one throws at attributes.Count.
    /// </summary>
    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        Parameter[] args = new Parameter[attributes.Count];
        var enumerator = attributes.GetEnumerator();
        int i = 0;
        while (enumerator.MoveNext())
        {
            args[i++] = new Parameter(GetEventParam(enumerator.Current.Key), enumerator.Current.Value);
        }

        FirebaseAnalytics.LogEvent(GetEventName(eventType), args);
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
    }

    #region IStat implementation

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

    #endregion
}
