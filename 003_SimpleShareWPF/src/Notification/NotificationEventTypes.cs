namespace SimpleShareWPF.Notification
{
    public enum NotificationEventTypes
    {
        LoginEvent
    }
}
