namespace ClientCore
{
    /// <summary>
    /// Resets every field it is handed: numbers to 0, bools to false, strings to null and arrays
    /// to empty arrays. TableInterface runs it from its constructor.
    /// </summary>
    public class ClearSerializer : ISerializer
    {
        public void Parse(ref int value)
        {
            value = 0;
        }

        public void Parse(ref long value)
        {
            value = 0L;
        }

        public void Parse(ref float value)
        {
            value = 0f;
        }

        public void Parse(ref bool value)
        {
            value = false;
        }

        public void Parse(ref string value)
        {
            value = null;
        }

        public void Parse(ref int[] value)
        {
            value = new int[0];
        }

        public void Parse(ref float[] value)
        {
            value = new float[0];
        }

        public void Parse(ref string[] value)
        {
            value = new string[0];
        }

        public void SetCurrentID(int id)
        {
        }
    }
}
