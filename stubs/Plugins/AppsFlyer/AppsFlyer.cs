// Stand-in for the AppsFlyer SDK: each tracked event is printed with its values.
using System;
using System.Collections.Generic;

public class AppsFlyer
{
    private static string devKey;
    private static string appId;

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        appId = appleAppId;
    }

    /// <summary>
    /// Starts tracking, which reports the app's launch.
    /// </summary>
    public static void init(string key, string callbackObject)
    {
        devKey = key;
        Console.WriteLine("AppsFlyer: init devKey=" + devKey + " appId=" + appId + " callbacks=" + callbackObject + ", app launch tracked");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        List<string> pairs = new List<string>();
        if (eventValues != null)
        {
            foreach (KeyValuePair<string, string> pair in eventValues)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
        }
        Console.WriteLine("AppsFlyer: trackRichEvent " + eventName + " {" + string.Join(", ", pairs) + "}");
    }
}
