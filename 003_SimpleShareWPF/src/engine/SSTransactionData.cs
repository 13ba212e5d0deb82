/*
 * Request payloads for client transactions. SSTransactionData carries only a TransactionType. Each
 * subclass sets its own type in its constructor, after the base constructor has run, and adds the
 * fields that request needs, with strings starting empty and flags false. The type value is what
 * tells one kind of request from another.
 */
namespace SimpleShareWPF.engine
{
    public class SSTransactionData
    {
        /// <summary>
        /// Sets and gets type of transaction
        /// </summary>
        public TransactionType transactionType
        {
            // Auto-property with no initial value, so it holds default(TransactionType), the
            // enum's zero value, until a subclass constructor assigns it.
            get;
            set;
        }
    }
    public class LogoutData : SSTransactionData
    {
        public string COOKIE;
        public string domain;
        public LogoutData()
            : base()
        {
            transactionType = TransactionType.ETransLogout;
            COOKIE = string.Empty;
            domain = string.Empty;
        }
    }
    public class FetchData : SSTransactionData
    {
        public string COOKIE;
        public string domain;
        public FetchData()
            : base()
        {
            transactionType = TransactionType.ETransFetchSession;
            COOKIE = string.Empty;
            domain = string.Empty;
        }
    }
    /// <summary>
    /// Single sign-on login carries a cookie instead of credentials, along with domain and
    /// implicit-login flag.
    /// </summary>
    public class LoginDataSSO : SSTransactionData
    {
        public string COOKIE;
        public bool implicitLogin;
        public string domain;
        public LoginDataSSO()
            : base()
        {
            transactionType = TransactionType.ETransLoginSSO;
            COOKIE = string.Empty;
            domain = string.Empty;
            implicitLogin = false;
        }
    }
    /// <summary>
    /// Credential login: user name, password and domain all start empty, and implicitLogin starts
    /// false.
    /// </summary>
    public class LoginData : SSTransactionData
    {
        public string userName, password;
        public string domain;
        public bool implicitLogin;
        public LoginData()
            : base()
        {
            transactionType = TransactionType.ETransLogin;
            userName = string.Empty;
            password = string.Empty;
            domain = string.Empty;
            implicitLogin = false;
        }
    }
    public class GetDomainData : SSTransactionData
    {
        public string userName;
        public GetDomainData()
            : base()
        {
            transactionType = TransactionType.ETransGetDomain;
            userName = string.Empty;
        }
    }
    public class GetSignUpData : SSTransactionData
    {
        public string domain;
        public GetSignUpData()
            : base()
        {
            transactionType = TransactionType.ETransGetSignUpUrl;
            domain = string.Empty;
        }
    }
    public class PostLoginData : SSTransactionData
    {
        public bool implicitLogin;
        /// <summary>
        /// Unlike the other subclasses, this constructor does not set transactionType, so it stays
        /// at the enum's zero value.
        /// </summary>
        public PostLoginData()
            : base()
        {
            implicitLogin = false;
        }
    }
    public class ConfigurationData : SSTransactionData
    {
        /// <summary>
        /// These three fields are not initialised, so they stay null until assigned; the
        /// constructor sets only the type.
        /// </summary>
        public string is_domain_suspended;
        public string is_auto_upgrade_allowed;
        public string is_tt_cloud_upload_allowed;
        public ConfigurationData()
            : base()
        {
            transactionType = TransactionType.ETransGetConfiguration;
        }
    }
    public class CheckForUpdateData : SSTransactionData
    {
        /// <summary>
        /// Update-check request: application name, version number and MAC address, each starting
        /// empty.
        /// </summary>
        public string ApplicatonName;
        public string VersionNumber;
        public string MACAddress;
        public CheckForUpdateData()
            : base()
        {
            transactionType = TransactionType.ETransCheckForUpdate;
            ApplicatonName = string.Empty;
            VersionNumber = string.Empty;
            MACAddress = string.Empty;
        }
    }
    public class InvitationsSned : SSTransactionData
    {
        /// <summary>
        /// Holds the invitation addresses as one string, starting empty.
        /// </summary>
        public string emails;

        public InvitationsSned()
            : base()
        {
            transactionType = TransactionType.ETransInvitationSend;
            emails = string.Empty;
        }
    }
    public class ForgotPassword : SSTransactionData
    {
        public string email;
        public string domain_url;

        /// <summary>
        /// part selects the stage: 1, 2 and 3 map to ETransForgotPassword,
        /// ETransForgotPassword_Part2 and ETransForgotPassword_Part3. Any other number leaves
        /// transactionType at its default, though email and domain_url are still set to empty.
        /// </summary>
        public ForgotPassword(int part)
            : base()
        {
            if (part == 1)
            {
                transactionType = TransactionType.ETransForgotPassword;
            }
            else if (part == 2)
            {
                transactionType = TransactionType.ETransForgotPassword_Part2;
            }
            else if (part == 3)
            {
                transactionType = TransactionType.ETransForgotPassword_Part3;
            }
            email = string.Empty;
            domain_url = string.Empty;
        }
    }
}
