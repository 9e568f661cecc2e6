using System.Security.Cryptography;
using System.Text;

public static class MD5Hash
{
    /// <summary>
    /// The MD5 of the bytes as 32 lower-case hex digits.
    /// </summary>
    public static string Get(byte[] data)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(data);
        }
        StringBuilder builder = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("x2"));
        }
        return builder.ToString();
    }
}
