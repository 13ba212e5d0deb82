/*
 * Provides two static, process-wide notifications that any code can raise: one for an invalid
 * session and one for a rejected username or password.
 */
namespace JSONConnector
{
    public static class InvalidSessionHandler
    {
        #region InvalidSessionEvent
        public delegate void NotifyInvalidSessionEvent(object sender);

        private static event NotifyInvalidSessionEvent _invalidSessionEvent;
        public static event NotifyInvalidSessionEvent invalidSessionEvent
        {
            add
            {
                // Removing the handler before adding it means subscribing the same handler twice
                // leaves only one copy, so it runs once per raise instead of twice.
                _invalidSessionEvent -= value;
                _invalidSessionEvent += value;
            }
            remove
            {
                _invalidSessionEvent -= value;
            }
        }
        public static void RaiseInvalidSessionEvent()
        {
            // With no subscribers the event is null, and invoking it would throw a
            // NullReferenceException.
            if (_invalidSessionEvent != null)
            {
                // The sender is always null, so handlers cannot tell who raised the event.
                _invalidSessionEvent(null);
            }
        }
        #endregion
        #region InvalidUsernamePasswordEvent
        public delegate void NotifyInvalidUsernamePasswordEvent(object sender);

        private static event NotifyInvalidUsernamePasswordEvent _invalidUsernamePasswordEvent;
        public static event NotifyInvalidUsernamePasswordEvent invalidUsernamePasswordEvent
        {
            add
            {
                // Removing the handler first keeps duplicate subscriptions from stacking, as with
                // the session event.
                _invalidUsernamePasswordEvent -= value;
                _invalidUsernamePasswordEvent += value;
            }
            remove
            {
                _invalidUsernamePasswordEvent -= value;
            }
        }
        public static void RaiseInvalidUsernamePasswordEvent()
        {
            // The null check guards against having no subscribers, as above.
            if (_invalidUsernamePasswordEvent != null)
            {
                _invalidUsernamePasswordEvent(null);
            }
        }
        #endregion
    }
}
