/*
 * Response wrappers for sign-up, set-password and send-invitation, each holding its inner object
 * in ms_response, which the constructor creates so it is non-null. The inner set-password and
 * invitation objects carry a transaction_id that defaults to empty, plus a Success field.
 */
namespace SimpleShareWPF.Parsing
{
    [System.Serializable]
    class SignUPResponse
    {
        public SignUP_Response ms_response;
        public SignUPResponse()
        {
            ms_response = new SignUP_Response();
        }
    }
    [System.Serializable]
    class SetPasswordResponse
    {
        public SetPassword_Response ms_response;
        public SetPasswordResponse()
        {
            ms_response = new SetPassword_Response();
        }
    }
    public class SetPassword_Response
    {
        public string transaction_id;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public Success success;
        public SetPassword_Response()
        {
            transaction_id = string.Empty;
        }
    }
    [System.Serializable]
    class SendInvitationResponse
    {
        public SendInvitation_Response ms_response;
        public SendInvitationResponse()
        {
            ms_response = new SendInvitation_Response();
        }
    }
    public class SendInvitation_Response
    {
        public string transaction_id;
        /// <summary>
        /// As with SetPassword_Response, only transaction_id is initialised; success stays null
        /// until assigned.
        /// </summary>
        public Success success;
        public SendInvitation_Response()
        {
            transaction_id = string.Empty;
        }
    }
}
