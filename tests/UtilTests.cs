using System;
using System.Data;
using SimpleShareWPF.Helpers;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>The sign-in password's encryption and the rules of Utilityhelper that run without WPF.</summary>
    public class UtilTests
    {
        /// <summary>
        /// The non-ASCII characters check that the text survives the encoding round trip.
        /// </summary>
        private const string Text = "Report: état 100% ✓";

        [Fact]
        public void SignInPasswordIsSentEncryptedAndDecryptsBack()
        {
            // SSTransactionManager.PrepareLoginRequest sends AESCrypto.Encrypt(password).
            string secret = AESCrypto.Encrypt(Text);

            Assert.NotEqual(Text, secret);
            Assert.Equal(Text, AESCrypto.Decrypt(secret));
        }

        [Fact]
        public void SizesAreShownInTheLargestUnitAndStorageAsAPercentage()
        {
            Assert.Equal("0 B", Utilityhelper.GetFileSize(0));
            // 1536 / 1024 = 1.5 KB.
            Assert.Equal("1.5 KB", Utilityhelper.GetFileSize(1536));
            // 512 MB of 2 GB is 25 percent, compared to 6 decimal places. A size that cannot be
            // read gives 0.
            Assert.Equal(25, Utilityhelper.GetPercentage_KB_MB_GB_TB(new[] { "512 MB", "2 GB" }), 6);
            Assert.Equal(0, Utilityhelper.GetPercentage_KB_MB_GB_TB(new[] { "512 MB", "unknown" }));
        }

        [Fact]
        public void UploadNamesLoseQuotesAndBracketsButUrlsStayWhole()
        {
            const string url = "https://me.capture-app.example/media/2A?sub_type=thumbnail_preview&width=150&felix_id=7&_felix_session_id=a%3Db";

            Assert.Equal("my shot 1.png", Utilityhelper.RemoveSpecialCharacters("my \"shot\" <1>.png"));
            // A URL with '?', '&', '=' and '%' comes back unchanged.
            Assert.Equal(url, Utilityhelper.RemoveSpecialCharacters(url));
        }

        [Fact]
        public void ServerTimesBecomeLocalDatesAndGroupLabels()
        {
            // 1584403200 seconds after the Unix epoch is 2020-03-17 00:00 UTC, returned in local
            // time.
            DateTime date = Utilityhelper.GetDateTime(1584403200);

            Assert.Equal(new DateTime(2020, 3, 17, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), date);
            Assert.Equal("Mar", Utilityhelper.GetMonth(3));
            // The day comes from the local date, which may differ from the 17th.
            Assert.StartsWith("Mar " + date.Day + ", 2020 ", Utilityhelper.GetDateFormat(date));
        }

        [Fact]
        public void ServerFlagsAndVideoSizesAreRead()
        {
            Assert.True(Utilityhelper.GetBoolFromString("True"));
            // "1" counts as true, and null gives false rather than throwing.
            Assert.True(Utilityhelper.GetBoolFromString("1"));
            Assert.False(Utilityhelper.GetBoolFromString(null));
            // 1919 rounds down to the multiple of four 1916.
            Assert.Equal(1916, Utilityhelper.SetDivisibleByFour(1919));
        }

        [Fact]
        public void ServerRepliesBecomeTablesNamedAfterTheirObjects()
        {
            // Each JSON object becomes a table named after it, and each array element becomes a
            // row.
            DataSet list = DataTableHelper.GetDataFromJSON("{\"ms_response\":{\"total_count\":\"2\",\"files\":[{\"id\":\"1\"},{\"id\":\"2\"}]}}", "");

            Assert.Equal("2", list.Tables["ms_response"].Rows[0]["total_count"]);
            Assert.Equal(2, list.Tables["files"].Rows.Count);
        }
    }
}
