namespace ClientCore
{
    /// <summary>
    /// A window that UIManager.OnDateChange tells about changed data.
    /// </summary>
    public interface DataDirtyInterface
    {
        void OnDateChange(params object[] os);
    }
}
