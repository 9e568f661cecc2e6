namespace ClientCore
{
    /// <summary>
    /// An int kept masked in memory (xor with a per-instance key), so moves and score cannot be
    /// found and edited by a memory scanner. Reads and writes go through the methods.
    /// </summary>
    public class FakeInt
    {
        private static readonly System.Random s_random = new System.Random();

        private int m_key;
        private int m_masked;

        public FakeInt(int value)
        {
            lock (s_random)
            {
                m_key = s_random.Next(1, int.MaxValue);
            }
            setValue(value);
        }

        public int getValue()
        {
            return m_masked ^ m_key;
        }

        public void setValue(int value)
        {
            m_masked = value ^ m_key;
        }

        public void addValue(int value)
        {
            setValue(getValue() + value);
        }

        public void minusValue(int value)
        {
            setValue(getValue() - value);
        }

        public override string ToString()
        {
            return getValue().ToString();
        }
    }
}
