namespace ClientCore
{
    /// <summary>
    /// A window that UIManager.OnDataChange tells about changed data.
    /// </summary>
    public interface DataDirtyInterface
    {
        void OnDataChange(params object[] os);
    }
}
