/*
 * Transaction notification payload: the Transaction object, an integer notification type, a cookie
 * and an implicit-login flag.
 */
using System;

namespace SimpleShareWPF.Notification
{
    public class TransactionEventArgs : EventArgs
    {
        public Transaction currentTransaction;
        public int notificationType;
        public string cookie;
        public bool ImplicitLogin;
    }
}
