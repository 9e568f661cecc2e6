using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands every analytics call to each provider added, in the order they were added. A provider
/// that throws is logged and skipped, so the others still receive the call.
/// </summary>
public class StatManager
{
    private const string FIRST_EVENT_KEY = "StatFirstEvent_";

    private static StatManager _instance;

    public static StatManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StatManager();
            }
            return _instance;
        }
    }

    private List<IStat> _stats = new List<IStat>();

    private StatManager()
    {
    }

    public void Add(IStat stat)
    {
        if (stat == null || _stats.Contains(stat))
        {
            return;
        }
        _stats.Add(stat);
    }

    public void Event(StatEvent eventType)
    {
        Each(s => s.Event(eventType));
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        Each(s => s.Event(eventType, attributes));
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        Each(s => s.Event(eventType, attributes, value));
    }

    /// <summary>
    /// Sent once per install: the event is remembered in PlayerPrefs, so later calls, in this run
    /// or after a restart, send nothing.
    /// </summary>
    public void FirstEvent(StatEvent eventType)
    {
        string key = FIRST_EVENT_KEY + eventType.ToString();
        if (PlayerPrefs.GetInt(key) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        Event(eventType);
    }

    /// <summary>
    /// An operation id (UMengOperation) goes out as the custom event "Operate_" + its name.
    /// </summary>
    public void OperateEvent(int operation)
    {
        Dictionary<StatEventParam, string> attributes = new Dictionary<StatEventParam, string>();
        attributes.Add(StatEventParam.Default, operation.ToString());
        CustomEvent("Operate_" + ((UMengOperation)operation).ToString(), attributes, 1);
    }

    public void SetUserLevel(int level)
    {
        Each(s => s.SetUserLevel(level));
    }

    public void StartLevel(string level)
    {
        Each(s => s.StartLevel(level));
    }

    public void FinishLevel(string level)
    {
        Each(s => s.FinishLevel(level));
    }

    public void FailLevel(string level)
    {
        Each(s => s.FailLevel(level));
    }

    public void Buy(string item, int amount, double price)
    {
        Each(s => s.Buy(item, amount, price));
    }

    public void Use(string item, int amount, double price)
    {
        Each(s => s.Use(item, amount, price));
    }

    public void Bonus(double coin, StatBonusSource source)
    {
        Each(s => s.Bonus(coin, source));
    }

    public void Bonus(string item, int amount, double price, StatBonusSource source)
    {
        Each(s => s.Bonus(item, amount, price, source));
    }

    public void Pay(double cash, StatPaySource source, string item, int amount, double price)
    {
        Each(s => s.Pay(cash, source, item, amount, price));
    }

    public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        Each(s => s.CustomEvent(eventType, attributes, value));
    }

    private void Each(Action<IStat> call)
    {
        for (int i = 0; i < _stats.Count; i++)
        {
            try
            {
                call(_stats[i]);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
