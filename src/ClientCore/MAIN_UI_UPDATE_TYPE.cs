namespace ClientCore
{
    /// <summary>
    /// Which currency a change notice is about.
    /// </summary>
    public enum MAIN_UI_UPDATE_TYPE
    {
        DIAMOND,
        SILVER
    }
}
