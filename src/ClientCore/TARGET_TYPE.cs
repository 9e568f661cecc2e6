namespace ClientCore
{
    /// <summary>
    /// The kind of goal a level has; Level.initTargets picks it from the level config.
    /// </summary>
    public enum TARGET_TYPE
    {
        COMMON,
        COOKY,
        STREAM,
        COLLECT,
        BOSS,
        WEEKLY,
        HIDDEN
    }
}
