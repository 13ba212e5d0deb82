using System;
using System.Collections.Generic;
using SimpleShareWPF;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.HTTP;
using SimpleShareWPF.Notification;

namespace DordaTix.HTTP
{
    /// <summary>
    /// Sends the requests that SSTransactionManager prepares and raises events.TransactionEvent
    /// with each transaction once its answer has come, on the thread that received it.
    /// </summary>
    public class HTTPEngine
    {
        public HTTPNotificationEvents events;

        public HTTPEngine()
        {
            events = new HTTPNotificationEvents();
        }

        public void ProcessTransaction(string serverURL, Dictionary<string, string> headers, Transaction transaction, string method)
        {
            HTTPHandler handler = new HTTPHandler();
            handler.events.HTTPEvent += (sender, answer) =>
            {
                try
                {
                    transaction.IsError = answer.IsError;
                    transaction.transactionResponseData = answer.httpResponse;
                    TransactionEventArgs args = new TransactionEventArgs();
                    args.currentTransaction = transaction;
                    args.notificationType = transaction.transactionType;
                    args.cookie = answer.cookie;
                    args.ImplicitLogin = answer.ImplicitLogin;
                    events.OnNotifyTransactionStateChange(this, args);
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("HTTPEngine ProcessTransaction ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }
            };
            handler.SendRequest(serverURL, headers, method, transaction.transactionRequestData, IsImplicitLogin(transaction.transData));
        }

        /// <summary>
        /// True for the login requests that SSTransactionManager sends on its own after a session
        /// ran out.
        /// </summary>
        private static bool IsImplicitLogin(SSTransactionData data)
        {
            LoginData login = data as LoginData;
            PostLoginData postLogin = data as PostLoginData;
            LoginDataSSO loginSSO = data as LoginDataSSO;
            return (login != null && login.implicitLogin) || (postLogin != null && postLogin.implicitLogin) || (loginSSO != null && loginSSO.implicitLogin);
        }
    }
}
