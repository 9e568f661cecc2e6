namespace ClientCore
{
    /// <summary>
    /// Fills a row's fields one column at a time, in the order MapData asks for them.
    /// </summary>
    public interface ISerializer
    {
        void Parse(ref int value);
        void Parse(ref long value);
        void Parse(ref float value);
        void Parse(ref bool value);
        void Parse(ref string value);
        void Parse(ref int[] value);
        void Parse(ref float[] value);
        void Parse(ref string[] value);

        /// <summary>
        /// The id of the row being read, so errors can name it.
        /// </summary>
        void SetCurrentID(int id);
    }
}
