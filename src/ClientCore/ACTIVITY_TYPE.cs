namespace ClientCore
{
    /// <summary>
    /// The map's pop-up windows; the queue shows them in value order.
    /// </summary>
    public enum ACTIVITY_TYPE
    {
        GIFTBOX,
        LUCKLY,
        DAILY,
        GOURMET,
        JUICE,
        DRAMA,
        RATEUS,
        PROFITS,
        SPECIAL
    }
}
