/// <summary>
/// How a level was left, for the juice event's reward window.
/// </summary>
public enum EXIT_TYPE
{
    PAUSE,
    VICTORY,
    FAILGIVEUP,
    FAILRETRY
}
