using System;
using System.Data;
using System.Security.Cryptography;
using SimpleShareWPF.Helpers;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>Issue 3: the crypto helpers and the rules of Utilityhelper that run without WPF.</summary>
    public class UtilTests
    {
        private const string Text = "Report: état 100% ✓";

        [Theory]
        [InlineData("DES", "8bytekey", "8byteiv!")]
        [InlineData("TripleDES", "a24byteTripleDESkey12345", "8byteiv!")]
        [InlineData("RC2", "sixteen byte key", "8byteiv!")]
        [InlineData("Rijndael", "sixteen byte key", "sixteen byte iv!")]
        public void EachCipherDecryptsWhatItEncrypted(string cipher, string key, string iv)
        {
            Func<string, string, string, string> encrypt, decrypt;
            switch (cipher)
            {
                case "DES": encrypt = Crypto.DESEncrypt; decrypt = Crypto.DESDecrypt; break;
                case "TripleDES": encrypt = Crypto.TripleDESEncrypt; decrypt = Crypto.TripleDESDecrypt; break;
                case "RC2": encrypt = Crypto.RC2Encrypt; decrypt = Crypto.RC2Decrypt; break;
                default: encrypt = Crypto.RijndaelEncrypt; decrypt = Crypto.RijndaelDecrypt; break;
            }

            string secret = encrypt(Text, key, iv);

            Assert.NotEqual(Text, secret);
            Assert.Equal(Text, decrypt(secret, key, iv));
        }

        [Fact]
        public void OracleCompliantTripleDESGivesHexThatDecryptsBack()
        {
            string secret = CryptoOracleCompliant.TripleDESEncrypt(Text, "a24byteTripleDESkey12345");

            Assert.Matches("^[0-9A-F]+$", secret);
            Assert.Equal(Text, CryptoOracleCompliant.TripleDESDecrypt(secret, "a24byteTripleDESkey12345"));
        }

        [Fact]
        public void TripleDESDecryptHandsBackTextThatIsNotEncryptedButOtherCiphersThrow()
        {
            Assert.Equal("plain settings", Crypto.TripleDESDecrypt("plain settings", "a24byteTripleDESkey12345", "8byteiv!"));
            Assert.Equal(string.Empty, Crypto.TripleDESEncrypt(string.Empty, "a24byteTripleDESkey12345", "8byteiv!"));

            string secret = Crypto.DESEncrypt(Text, "8bytekey", "8byteiv!");
            Assert.ThrowsAny<CryptographicException>(() => Crypto.DESDecrypt(secret, "otherkey", "8byteiv!"));
        }

        [Fact]
        public void EachHashGivesItsKnownValue()
        {
            Assert.Equal("NSRBwg==", Crypto.CRC32_GetHashValue("abc"));
            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", Crypto.MD5_GetHashValue("abc"));
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", Crypto.SHA1_GetHashValue("abc"));
            Assert.Equal("ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", Crypto.SHA256_GetHashValue("abc"));
            Assert.Equal("ywB1P0WjXou1oD1pmsZQBycsMqsO3tFjGotgWkP/W+2AhgcroefMI1i67KE0yCWn", Crypto.SHA384_GetHashValue("abc"));
            Assert.Equal("3a81oZNherrMQXNJriBBMRLm+k6JqX6iCp7u5ktV05ohkpkqJ0/BqDa6PCOj/uu9RU1EI2Q86A4qmslPpUyknw==", Crypto.SHA512_GetHashValue("abc"));
            // The standard check value of CRC-32, computed in two parts.
            CRC32 crc = new CRC32();
            crc.TransformBlock(new byte[] { (byte)'1', (byte)'2', (byte)'3', (byte)'4' }, 0, 4, null, 0);
            crc.TransformFinalBlock(new byte[] { (byte)'5', (byte)'6', (byte)'7', (byte)'8', (byte)'9' }, 0, 5);
            Assert.Equal(new byte[] { 0xCB, 0xF4, 0x39, 0x26 }, crc.Hash);
        }

        [Fact]
        public void SizesAreShownInTheLargestUnitAndStorageAsAPercentage()
        {
            Assert.Equal("0 B", Utilityhelper.GetFileSize(0));
            Assert.Equal("1.5 KB", Utilityhelper.GetFileSize(1536));
            Assert.Equal("2 GB", Utilityhelper.GetFileSize(2L * 1024 * 1024 * 1024));
            Assert.Equal(25, Utilityhelper.GetPercentage_KB_MB_GB_TB(new[] { "512 MB", "2 GB" }), 6);
            Assert.Equal(0, Utilityhelper.GetPercentage_KB_MB_GB_TB(new[] { "512 MB", "unknown" }));
        }

        [Fact]
        public void UploadNamesLoseQuotesAndBracketsButUrlsStayWhole()
        {
            const string url = "https://me.capture-app.example/media/2A?sub_type=thumbnail_preview&width=150&felix_id=7&_felix_session_id=a%3Db";

            Assert.Equal("my shot 1.png", Utilityhelper.RemoveSpecialCharacters("my \"shot\" <1>.png"));
            Assert.Equal(url, Utilityhelper.RemoveSpecialCharacters(url));
        }

        [Fact]
        public void ServerTimesBecomeLocalDatesAndGroupLabels()
        {
            DateTime date = Utilityhelper.GetDateTime(1584403200);

            Assert.Equal(new DateTime(2020, 3, 17, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), date);
            Assert.Equal("Mar", Utilityhelper.GetMonth(3));
            Assert.StartsWith("Mar " + date.Day + ", 2020 ", Utilityhelper.GetDateFormat(date));
        }

        [Fact]
        public void ServerFlagsAndVideoSizesAreRead()
        {
            Assert.True(Utilityhelper.GetBoolFromString("True"));
            Assert.True(Utilityhelper.GetBoolFromString("1"));
            Assert.False(Utilityhelper.GetBoolFromString("false"));
            Assert.False(Utilityhelper.GetBoolFromString(null));
            Assert.Equal(1916, Utilityhelper.SetDivisibleByFour(1919));
            Assert.Equal(1080, Utilityhelper.SetDivisibleByFour(1080));
        }

        [Fact]
        public void ServerRepliesBecomeTablesNamedAfterTheirObjects()
        {
            DataSet list = DataTableHelper.GetDataFromJSON("{\"ms_response\":{\"total_count\":\"2\",\"files\":[{\"id\":\"1\"},{\"id\":\"2\"}]}}", "");
            DataSet error = DataTableHelper.GetDataFromJSON("{\"error\":{\"message\":\"Login Failed.\"}}", "");

            Assert.Equal("2", list.Tables["ms_response"].Rows[0]["total_count"]);
            Assert.Equal(2, list.Tables["files"].Rows.Count);
            Assert.Equal("Login Failed.", error.Tables["error"].Rows[0]["message"]);
        }
    }
}
