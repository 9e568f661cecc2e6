/*
 * Turns every IStat call into one console line that starts with "UMeng: ". Event names and
 * parameter keys are their enum names in lower case, parameters follow as space-separated
 * key=value pairs, and nothing is sent or kept. Init ignores its arguments, and the constructor
 * calls it with empty strings, so each new instance prints "UMeng: init" at once.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The UMeng analytics provider: each call is printed to standard output, whether or not Debug
/// logging is on.
/// </summary>
public class UMengStat : IStat
{
    public UMengStat()
    {
        Init(string.Empty, string.Empty, string.Empty);
    }

    public void Init(string appKey, string appId, string channel)
    {
        Print("init");
    }

    public void StartLevel(string level)
    {
        Print("startLevel " + level);
    }

    public void FailLevel(string level)
    {
        Print("failLevel " + level);
    }

    public void FinishLevel(string level)
    {
        Print("finishLevel " + level);
    }

    public void SetUserLevel(int level)
    {
        Print("setUserLevel " + level);
    }

    public void Event(StatEvent eventType)
    {
        Print("event " + GetEventName(eventType));
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        Print("event " + GetEventName(eventType) + FormatParams(attributes));
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        Print("event " + GetEventName(eventType) + FormatParams(attributes) + " value=" + value);
    }

    public void Buy(string item, int amount, double price)
    {
        // Numbers are formatted with the current culture, so a price of 0.99 may print as 0,99.
        Print("buy " + item + " x" + amount + " price=" + price);
    }

    public void Bonus(double coin, StatBonusSource source)
    {
        Print("bonus coin=" + coin + " source=" + source);
    }

    public void Bonus(string item, int amount, double price, StatBonusSource source)
    {
        Print("bonus " + item + " x" + amount + " price=" + price + " source=" + source);
    }

    public void Use(string item, int amount, double price)
    {
        Print("use " + item + " x" + amount + " price=" + price);
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        Print(pauseStatus ? "pause" : "resume");
    }

    public void Pay(double cash, StatPaySource source, string item, int amount, double price)
    {
        Print("pay cash=" + cash + " source=" + source + " " + item + " x" + amount + " price=" + price);
    }

    public void Pay(double cash, StatPaySource source, double coin)
    {
        Print("pay cash=" + cash + " source=" + source + " coin=" + coin);
    }

    public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        // Unlike Event, the name is a free string, lowercased as given; a null eventType throws
        // NullReferenceException.
        Print("event " + eventType.ToLower() + FormatParams(attributes) + " value=" + value);
    }

    string GetEventName(StatEvent eventType)
    {
        // An enum value that has no named member prints as its number.
        return eventType.ToString().ToLower();
    }

    string FormatParams(Dictionary<StatEventParam, string> attributes)
    {
        // A null or empty dictionary adds nothing, so the line ends at the event name or goes
        // straight on to " value=".
        if (attributes == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<StatEventParam, string> pair in attributes)
        {
            sb.Append(' ').Append(pair.Key.ToString().ToLower()).Append('=').Append(pair.Value);
        }
        return sb.ToString();
    }

    void Print(string text)
    {
        System.Console.WriteLine("UMeng: " + text);
    }
}
