/*
 * Declares what each analytics provider must support: setup with an app key, app id and channel;
 * level start, failure and finish; the player's level; events, optionally with attributes and a
 * value; virtual goods bought, granted as a bonus and used; real payments; and app pause.
 */
using System.Collections.Generic;

/// <summary>
/// One analytics provider. StatManager hands every call to each provider it holds.
/// </summary>
public interface IStat
{
    void Init(string appKey, string appId, string channel);

    void StartLevel(string level);

    void FailLevel(string level);

    void FinishLevel(string level);

    void SetUserLevel(int level);

    void Event(StatEvent eventType);

    void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes);

    void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value);

    void Buy(string item, int amount, double price);

    void Bonus(double coin, StatBonusSource source);

    void Bonus(string item, int amount, double price, StatBonusSource source);

    void Use(string item, int amount, double price);

    void OnApplicationPause(bool pauseStatus);

    void Pay(double cash, StatPaySource source, string item, int amount, double price);

    /// <summary>
    /// This Pay form records cash spent on coin rather than on an item.
    /// </summary>
    void Pay(double cash, StatPaySource source, double coin);

    void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value);
}
