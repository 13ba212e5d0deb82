
/*
 * Sign-up request tagged as a sign-up transaction.
 */
namespace SimpleShareWPF.engine
{
    public class SignUp : SSTransactionData
    {
        public string email;
        public string name;
        public string domain;

        public SignUp()
        {
            transactionType = TransactionType.ETransSignUp;
            // Only email and domain start empty; name stays null until set.
            email = string.Empty;
            domain = string.Empty;
        }
    }
}
