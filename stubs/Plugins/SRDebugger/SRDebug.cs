// Stand-in for the SRDebugger plug-in: its entry point and the options' change delegate.
using System;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public static class SRDebug
{
    private static bool initialized;

    /// <summary>
    /// Starts the debug panel once; the player's "option" command plays the panel's part.
    /// </summary>
    public static void Init()
    {
        if (!initialized)
        {
            initialized = true;
            Console.WriteLine("SRDebugger: initialized");
        }
    }
}
