using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace SimpleShareWPF.Utilities
{
    /// <summary>
    /// Helpers for encryption, lenient string-to-number conversion, and epoch and relative-time
    /// formatting.
    /// </summary>
    public class MSUtils
    {
        public const string Seconds = " seconds";
        public const string Second = " second";

        public const string Minutes = " minutes";
        public const string Minute = " minute";

        public const string Hours = " hours";
        public const string Hour = " hour";

        public const string Days = " days";
        public const string Day = " day";

        public const string LessThanAMinuteAgo = "Less than a minute ago from ";
        public const string AgoFrom = " ago from ";

        /// <summary>
        /// Returns the ciphertext as Base64. Decrypt(String) reverses it only with the same key and
        /// IV.
        /// </summary>
        public static String Encrypt(String input)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(input)));
        }

        public static byte[] Encrypt(byte[] input)
        {
            MemoryStream ms = new MemoryStream();
            Aes aes = new AesManaged();
            aes.Key = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER_32CHR");
            aes.IV = new byte[16];
            var encryptor = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
            encryptor.Write(input, 0, input.Length);
            // Closing the CryptoStream writes the final padded block. ToArray still works on the
            // closed MemoryStream.
            encryptor.Close();
            return ms.ToArray();
        }

        public static String Decrypt(String input)
        {
            var buffer = Decrypt(Convert.FromBase64String(input));
            return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Input not produced by Encrypt with this key and IV fails padding checks and throws.
        /// </summary>
        public static byte[] Decrypt(byte[] input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Aes aes = new AesManaged())
                {
                    aes.Key = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER_32CHR");
                    aes.IV = new byte[16];
                    using (CryptoStream encryptor = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        encryptor.Write(input, 0, input.Length);
                        encryptor.Close();
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Only "" and "N" give false. Any other value, including null, "n" or "false", gives true.
        /// </summary>
        public static bool ConvertToBool(String booleanString)
        {
            bool booleanValue = false;
            if (booleanString != "")
            {
                if (booleanString != "N")
                {
                    booleanValue = true;
                }
            }
            return booleanValue;
        }

        /// <summary>
        /// Returns 0 for empty, unparseable or out-of-range text.
        /// </summary>
        public static int ConvertToInt(String intString)
        {
            int intValue = 0;
            if (intString != "")
            {
                try
                {
                    intValue = Convert.ToInt32(intString);
                }
                catch (Exception ex)
                {
                }
            }
            return intValue;
        }

        public static long ConvertToLong(String intString)
        {
            long intValue = 0;
            if (intString != "")
            {
                try
                {
                    intValue = Convert.ToInt64(intString);
                }
                catch (Exception ex)
                {
                }
            }
            return intValue;
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC; fractions are truncated.
        /// </summary>
        public static long ReteriveCurrentEpochTime()
        {
            long ticks = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            return ticks;
        }
        /// <summary>
        /// date is subtracted as it is, without regard to its Kind, so a local time gives a value
        /// shifted by the UTC offset.
        /// </summary>
        public static long ReteriveCurrentEpochTime(DateTime date)
        {
            long ticks = (long)(date - new DateTime(1970, 1, 1)).TotalSeconds;
            return ticks;
        }

        /// <summary>
        /// Turns epoch seconds into local time by subtracting the value's age from DateTime.Now,
        /// then formats it.
        /// </summary>
        public static string ConvertTimeStampToString(long seconds,string format)
        {
            long ticks = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            TimeSpan ts = TimeSpan.FromSeconds(ticks-seconds);
            DateTime dt = DateTime.Now.Subtract(ts);
            return dt.ToString(format);
        }
        /// <summary>
        /// Under 61 s gives "Less than a minute ago from X". Minutes, hours and days are floored
        /// below 61, 25 and 361 respectively; 90 s gives "1 minute ago from X". Anything older
        /// yields just from. Future timestamps fall into the first branch.
        /// </summary>
        public static string ReteriveEpochTime(long seconds,string from)
        {
            string returnString = "";
            double timeUnit = 0;
            long ticks = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            TimeSpan ts = TimeSpan.FromSeconds(ticks - seconds);
            if (ts.TotalSeconds < 61)
            {
                timeUnit = Math.Floor(ts.TotalSeconds);
                if (timeUnit < 1)
                {
                    timeUnit = 1;
                }
                returnString += LessThanAMinuteAgo;
            }
            else if (ts.TotalMinutes < 61)
            {
                timeUnit = Math.Floor(ts.TotalMinutes);
                returnString = timeUnit.ToString();
                if (timeUnit > 1)
                {
                    returnString += Minutes;
                }
                else
                {
                    returnString += Minute;
                }
                returnString += AgoFrom;
            }
            else if (ts.TotalHours < 25)
            {
                timeUnit = Math.Floor(ts.TotalHours);
                returnString = timeUnit.ToString();
                if (timeUnit > 1)
                {
                    returnString += Hours;
                }
                else
                {
                    returnString += Hour;
                }
                returnString += AgoFrom;
            }
            else if (ts.TotalDays < 361)
            {
                timeUnit = Math.Floor(ts.TotalDays);
                returnString = timeUnit.ToString();
                if (timeUnit > 1)
                {
                    returnString += Days;
                }
                else
                {
                    returnString += Day;
                }
                returnString += AgoFrom;
            }
            returnString += from;
            return returnString;
        }
    }
}
