namespace ClientCore
{
    /// <summary>
    /// A section of the local record: Format writes it to a string, Parse reads it back, Clear
    /// resets it to a new player's values.
    /// </summary>
    public interface ISettingInterface
    {
        void Clear();

        string Format();

        void Parse(string s);
    }
}
