/*
 * Notification payloads: a base class with public fields for event type, success flag and message,
 * and a login variant preset to LoginEvent, failure and an empty message.
 */
using System;

namespace SimpleShareWPF.Notification
{
    public class ApplicationNotificationEventArgs : EventArgs
    {
        public NotificationEventTypes notificationType;
        public bool isSuccess;
        public string notificationMessage;
    }
    public class LoginEventArgs : ApplicationNotificationEventArgs
    {
        public LoginEventArgs():base()
        {
            notificationType = NotificationEventTypes.LoginEvent;
            isSuccess = false;
            notificationMessage = string.Empty;
        }
    }
}
