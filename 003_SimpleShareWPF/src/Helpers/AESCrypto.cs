using System;
using System.Text;
using SimpleShareWPF.Utilities;

namespace SimpleShareWPF.Helpers
{
    /// <summary>
    /// The AES encryption of MSUtils (Encrypt, Decrypt) under the name the transactions use, with
    /// the plain Base64 encoding they send passwords in.
    /// </summary>
    public class AESCrypto : MSUtils
    {
        public static string EncodeTo64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
