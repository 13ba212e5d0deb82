using SimpleShareWPF.engine;

namespace SimpleShareWPF
{
    /// <summary>
    /// Kinds of request that SSTransactionManager sends; EncodeTransaction and the answer handling
    /// switch on them.
    /// </summary>
    public enum TransactionType
    {
        ETransPing,
        ETransLogin,
        ETransLoginSSO,
        ETransFetchSession,
        ETransPostLogin,
        ETransLogout,
        ETransGetDomain,
        ETransGetSignUpUrl,
        ETransSignUp,
        ETransSetPassword,
        ETransForgotPassword,
        ETransForgotPassword_Part2,
        ETransForgotPassword_Part3,
        ETransCheckForUpdate,
        ETransGetConfiguration,
        ETransGetCurrentStatus,
        ETransGetPlan,
        ETransInvitationSend,
        ETransGetInvitationList,
        ETransGetInvitationList_TinyTake,
        ETransGetHistory,
        ETransDeleteFile,
        ETransRenameFile,
        ETransUpdateTags
    }

    /// <summary>
    /// One request and its answer: built by SSTransactionManager.EncodeTransaction, filled in by
    /// HTTPEngine and handed back through TransactionEventArgs.
    /// </summary>
    public class Transaction
    {
        public int transactionID;
        /// <summary>
        /// A TransactionType held as int.
        /// </summary>
        public int transactionType;
        public SSTransactionData transData;
        /// <summary>
        /// The request body; null for a request without one.
        /// </summary>
        public string transactionRequestData;
        /// <summary>
        /// The answer's body, or the error text when no answer came.
        /// </summary>
        public string transactionResponseData = string.Empty;
        public bool IsError;
    }
}
