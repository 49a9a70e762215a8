using System.Security.Cryptography;
using System.Text;

namespace AlertLib.Util
{
    public static class PasswordUtils
    {
        /// <summary>
        /// The MD5 hash of the text's UTF-8 bytes as 32 lower-case hex digits.
        /// </summary>
        public static string CalculateMD5(string text)
        {
            StringBuilder hex = new StringBuilder();
            using (MD5 md5 = MD5.Create())
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                    hex.Append(b.ToString("x2"));
            return hex.ToString();
        }
    }
}
