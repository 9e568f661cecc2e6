/*
 * Writes debug messages to the Unity console with a "[Debug]" prefix.
 */
using UnityEngine;

public static class LoggerHelper
{
    public static void Debug(string message)
    {
        UnityEngine.Debug.Log("[Debug] " + message);
    }
}
