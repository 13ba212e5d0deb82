/*
 * Progress payload holding two long values in an array allocated at construction.
 */
using System;

namespace SimpleShareWPF.Notification
{
    public class ProgressbarUpdateEventArgs : EventArgs
    {
        public long[] data = new long[2];
    }
}
