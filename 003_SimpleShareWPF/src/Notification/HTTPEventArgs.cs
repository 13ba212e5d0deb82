/*
 * Public-field payload for an HTTP result: response text, error flag, cookie and implicit-login
 * flag.
 */
using System;

namespace SimpleShareWPF.Notification
{
    public class HTTPEventArgs : EventArgs
    {
        public string httpResponse;
        public bool IsError;
        public string cookie;
        public bool ImplicitLogin;
    }
}
