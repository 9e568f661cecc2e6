namespace ClientCore
{
    /// <summary>
    /// The window layers of the UI root, one canvas node each; a higher value draws over a lower.
    /// </summary>
    public enum UILayer
    {
        Popup,
        Notice,
        Guide
    }
}
