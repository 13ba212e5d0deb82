/*
 * Defines the account settings object graph: a root object holding a collection of account
 * records, each with credential, server, session, profile and history strings plus an integer id.
 * The collection wraps an untyped ArrayList behind ICollection. Its typed indexer, Add and Remove
 * cast to or accept only the record type.
 */
using System.Collections;

namespace SimpleShareWPF.Configuration
{
    public class AccountConfig
    {
        public AccountConfig()
        {
            // Creating the collection here means a new config starts with an empty list rather
            // than null.
            Documents = new AccountDocuments();
        }
        public AccountDocuments Documents { get; set; }
    }
    public class AccountDocuments : ICollection
    {
        /// <summary>
        /// Add is the only member that inserts, so every item is an AccountInfoConfig, which the
        /// indexer's cast relies on.
        /// </summary>
        ArrayList malDocuments;
        public AccountDocuments()
        {
            malDocuments = new ArrayList();
        }
        #region #	ICollection	#
        public bool IsSynchronized { get { return false; } }
        public int Count { get { return malDocuments.Count; } }
        public void CopyTo(System.Array array, int index) { }
        public object SyncRoot { get { return null; } }
        public IEnumerator GetEnumerator() { return malDocuments.GetEnumerator(); }

        #endregion

        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException from ArrayList.
        /// </summary>
        public AccountInfoConfig this[int piIndex] { get { return ((AccountInfoConfig)malDocuments[piIndex]); } }
        public void Add(AccountInfoConfig poDocument) { malDocuments.Add(poDocument); }
        /// <summary>
        /// Records do not override Equals, so this removes the same instance only, and an absent
        /// record is ignored.
        /// </summary>
        public void Remove(AccountInfoConfig poDocument) { malDocuments.Remove(poDocument); }
    }
    public class AccountInfoConfig
    {
        public AccountInfoConfig()
        {
            // Fields start as empty strings and zero rather than null, so an unfilled record still
            // has readable values.
            UserId = "";
            Password = "";
            ServerURL = "";
            SessionCookie = "";
            ProfilePic = "";
            ID = 0;
            Email = "";
            UserName = "";
            HistoryURL = "";
        }

        public AccountInfoConfig(string UserId, string Password, string ServerURL, string SessionCookie, string ProfilePic, int ID, string Email, string UserName, string HistoryURL)
        {
            this.UserId = UserId;
            this.Password = Password;
            this.ServerURL = ServerURL;
            this.SessionCookie = SessionCookie;
            this.ProfilePic = ProfilePic;
            this.ID = ID;
            this.Email = Email;
            this.UserName = UserName;
            this.HistoryURL = HistoryURL;
        }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ServerURL { get; set; }
        public string SessionCookie { get; set; }
        public string ProfilePic { get; set; }
        public int ID { get; set; }
        public string Email { get; set; }
        public string HistoryURL { get; set; }
    }
}
