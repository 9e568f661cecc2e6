using System.Security.Cryptography;
using System.Text;

namespace ClientCore
{
    /// <summary>
    /// The key that masks the numbers kept in the save. It is derived from a fixed seed, so every
    /// run reads what an earlier one wrote.
    /// </summary>
    public static class EncryptUtil
    {
        private const string KeySeed = "ClientCore.Record";
        private static byte[] s_key;

        public static void InitKey()
        {
            if (s_key == null)
            {
                using (MD5 md5 = MD5.Create())
                {
                    s_key = md5.ComputeHash(Encoding.UTF8.GetBytes(KeySeed));
                }
            }
        }

        /// <summary>
        /// XORs the bytes with the key in place; masking twice gives the bytes back.
        /// </summary>
        public static void Mask(byte[] bytes)
        {
            InitKey();
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= s_key[i % s_key.Length];
            }
        }
    }
}
