/*
 * Field-only classes hold response payloads: LoginResponse wraps an MSResponseClass with a
 * transaction id and a User, MSResponseClass1 wraps a Version record, and Success and
 * SignUP_Response stand alone. Constructors set strings to string.Empty and build nested objects,
 * so fresh instances hold empty strings rather than null.
 */
using System;

namespace SimpleShareWPF.Parsing
{
    public class User
    {
        public string id;
        /// <summary>
        /// A char, not a bool; the constructor starts it as the null character '\0'.
        /// </summary>
        public char is_first_login;
        public string email;
        public string name;
        public string photo;
        public string simple_share_link;

        public User()
        {
            id = string.Empty;
            email = string.Empty;
            name = string.Empty;
            photo = string.Empty;
            simple_share_link = string.Empty;
            is_first_login = '\0';
        }
    }

    public class Success
    {
        public string message;

        public Success()
        {
            message = string.Empty;
        }
    }

    public class MSResponseClass
    {
        public string transaction_id;
        /// <summary>
        /// No constructor assigns this, so it stays null until set.
        /// </summary>
        public User user;

         public MSResponseClass()
        {
            transaction_id = string.Empty;
        }
   
    }

    [Serializable]
    class LoginResponse
    {
        public MSResponseClass ms_response;

        public LoginResponse()
        {
            ms_response = new MSResponseClass();
        }
    }

    public class MSResponseClass1
    {
        /// <summary>
        /// Here Version means the class below, not System.Version, because types in the enclosing
        /// namespace take precedence over the using directive.
        /// </summary>
        public Version version;

        public MSResponseClass1()
        {
            version = new Version();
        }
    }

     public class Version
    {
        public string greater_version_found;
        public string app_version;
        public string url;
        public string description;
        public string crc;
        /// <summary>
        /// A string like greater_version_found, so any flag value arrives as text.
        /// </summary>
        public string force_update;

        public Version()
        {
            greater_version_found = string.Empty;
            app_version = string.Empty;
            url = string.Empty;
            description = string.Empty;
            force_update = string.Empty;
            crc = string.Empty;
        }
    }

     public class SignUP_Response
     {
         public string message;
         public string success_type;
         public string transaction_id;
         public string domain_suggestions;

         public SignUP_Response()
         {
             message = string.Empty;
             success_type = string.Empty;
             transaction_id = string.Empty;
             domain_suggestions = string.Empty;
         }
     }
}
