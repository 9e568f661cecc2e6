using System;
using System.Text;

namespace ClientCore
{
    public static class StringUtils
    {
        /// <summary>
        /// Encodes an int for the save: its four bytes, masked with EncryptUtil's key, in Base64.
        /// </summary>
        public static string IntToBase64String(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            EncryptUtil.Mask(bytes);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// The inverse of IntToBase64String. Text that is not such a code is read as a decimal
        /// number (the "0" of a new record), and as 0 when it is neither.
        /// </summary>
        public static int Base64StringToInt(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            if (text.Length == 8 && text.EndsWith("=="))
            {
                try
                {
                    byte[] bytes = Convert.FromBase64String(text);
                    if (bytes.Length == 4)
                    {
                        EncryptUtil.Mask(bytes);
                        return BitConverter.ToInt32(bytes, 0);
                    }
                }
                catch (FormatException)
                {
                }
            }
            return StringToInt(text);
        }

        public static string LinkText(params object[] args)
        {
            if (args == null)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] != null)
                {
                    builder.Append(args[i]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// 0 for text that is not an int.
        /// </summary>
        public static int StringToInt(string text)
        {
            int value;
            if (string.IsNullOrEmpty(text) || !int.TryParse(text.Trim(), out value))
            {
                return 0;
            }
            return value;
        }
    }
}
