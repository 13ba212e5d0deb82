
/*
 * Carries a set-password request: password, its confirmation, a session id and DomailURL, all
 * starting empty rather than null, tagged as a set-password transaction.
 */
namespace SimpleShareWPF.engine
{
    public class SetPassword : SSTransactionData
    {
        public string password;
        public string confirmpassword;
        public string sessionID;
        public string DomailURL;

        public SetPassword()
        {
            transactionType = TransactionType.ETransSetPassword;
            password = string.Empty;
            confirmpassword = string.Empty;
            sessionID = string.Empty;
            DomailURL = string.Empty;
        }
    }
}
