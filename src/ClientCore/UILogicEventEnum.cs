namespace ClientCore
{
    /// <summary>
    /// What the match engine tells the game panel: a goal count changed, the moves changed, the
    /// rainbow energy changed.
    /// </summary>
    public enum UILogicEventEnum
    {
        ORDER,
        STEP,
        UPDATE_ENGREY
    }
}
