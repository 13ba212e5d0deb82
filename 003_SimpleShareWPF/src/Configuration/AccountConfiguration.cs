/*
 * Loads the account settings from a fixed file path when constructed, and keeps one account record
 * in them. The constructor reads the file through Serializer and falls back to an empty config. If
 * the file is missing, it calls Add with blank values. Add overwrites the first stored record, or
 * appends one only when the collection is empty, then saves the whole config.
 */
using System.IO;

namespace SimpleShareWPF.Configuration
{
    public class AccountConfiguration
    {
        public AccountConfig moAccountConfig;
        /// <summary>
        /// This returns the live collection, so changes made through it are saved by the next Add.
        /// </summary>
        public AccountDocuments Documnets { get { return moAccountConfig.Documents; } }
        public string AccountConfig_FilePAth = Constant.Constant.Path_File_AccountConfig;

        public AccountConfiguration()
        {
            Serializer oSerializer = new Serializer();
            moAccountConfig = new AccountConfig();
            // The config read from the settings file replaces the one created above, which is
            // kept when the file cannot be read.
            moAccountConfig = oSerializer.ReadAccountConfig(AccountConfig_FilePAth) ?? moAccountConfig;

            // This check runs after the read. With no file, the fallback config is empty, so Add
            // appends one blank record and saves it.
            if (!File.Exists(AccountConfig_FilePAth))
            {
                Add("", "", "", "", "", 0, "", "", "");
            }
        }

        /// <summary>
        /// Updates the first stored record, appending only when none exists, then saves; any
        /// exception returns false.
        /// </summary>
        public bool Add(string UserId, string Password, string ServerURL, string SessionCookie, string ProfilePic, int ID, string Email, string UserName, string HistoryURL)
        {
            // A null config or collection makes this return null, so Add then builds a new record.
            AccountInfoConfig oAccountInfo = GetDocumentDetails();
            try
            {
                if (oAccountInfo != null)
                {
                    oAccountInfo.UserId = UserId;
                    oAccountInfo.Password = Password;
                    oAccountInfo.ServerURL = ServerURL;
                    oAccountInfo.SessionCookie = SessionCookie;
                    oAccountInfo.ProfilePic = ProfilePic;
                    oAccountInfo.ID = ID;
                    oAccountInfo.Email = Email;
                    oAccountInfo.UserName = UserName;
                    oAccountInfo.HistoryURL = HistoryURL;
                }
                else
                {
                    oAccountInfo = new AccountInfoConfig(UserId, Password, ServerURL, SessionCookie, ProfilePic, ID, Email, UserName, HistoryURL);
                    moAccountConfig.Documents.Add(oAccountInfo);
                }
                // The record is already changed in memory before the save, so a failed save leaves
                // the new values in memory but not on disk.
                Serializer oSerializer = new Serializer();
                return oSerializer.SaveAccountConfig(moAccountConfig, AccountConfig_FilePAth);
            }
            catch (System.Exception)
            {

                return false;
            }
        }

        public AccountInfoConfig GetDocumentDetails()
        {
            if (moAccountConfig != null && moAccountConfig.Documents != null)
            {
                // This returns the first record. For example, a file holding two records yields
                // the first, and the second is never updated here.
                foreach (AccountInfoConfig item in moAccountConfig.Documents)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
