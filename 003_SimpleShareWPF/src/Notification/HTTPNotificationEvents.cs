/*
 * Central hub for HTTP, transaction, image download, image upload and progress notifications. Each
 * kind has its own delegate type, event and On method. The On method passes the given sender and
 * arguments to the event when it has subscribers and does nothing otherwise. Handlers run
 * synchronously on the caller's thread in subscription order, so an exception from one handler
 * reaches the caller of the On method and skips the remaining handlers.
 */
using System;

namespace SimpleShareWPF.Notification
{
    public class HTTPNotificationEvents
    {
        public delegate void NotifyHTTPEvent(Object sender, HTTPEventArgs updateInformation);
        public event NotifyHTTPEvent HTTPEvent;

        public delegate void NotifyTransactionEvent(Object sender, TransactionEventArgs transactionInformation);
        public event NotifyTransactionEvent TransactionEvent;

        public delegate void NotifyImageDownloadEvent(Object sender, ImageDownloadEventArgs imageInformation);
        public event NotifyImageDownloadEvent ImageDownloadEvent;

        public delegate void NotifyImageUploadEvent(Object sender, ImageUploadEventArgs imageInformation);
        public event NotifyImageUploadEvent ImageUploadEvent;

        public delegate void NotifyProgressBarUpdate(Object sender, ProgressbarUpdateEventArgs data);
        /// <summary>
        /// Raised by OnNotifyProgressBarChanged; subscribers attach under this spelling.
        /// </summary>
        public event NotifyProgressBarUpdate ProgreeBarUpdate;

        public void OnNotifyHTTPChange(Object sender, HTTPEventArgs httpInformation)
        {
            // The null check avoids a NullReferenceException when nobody has subscribed; each On
            // method below follows the same pattern.
            if (HTTPEvent != null)
            {
                HTTPEvent(sender, httpInformation);
            }
        }

        public void OnNotifyTransactionStateChange(Object sender, TransactionEventArgs transactionInformation)
        {
            if (TransactionEvent != null)
            {
                TransactionEvent(sender, transactionInformation);
            }
        }

        public void OnNotifyImageDownloadStateChange(Object sender, ImageDownloadEventArgs imageInformation)
        {
            if (ImageDownloadEvent != null)
            {
                ImageDownloadEvent(sender, imageInformation);
            }
        }

        public void OnNotifyImageUploadStateChange(Object sender, ImageUploadEventArgs imageInformation)
        {
            if (ImageUploadEvent != null)
            {
                ImageUploadEvent(sender, imageInformation);
            }
        }
        public void OnNotifyProgressBarChanged(Object sender, ProgressbarUpdateEventArgs data)
        {
            if (ProgreeBarUpdate != null)
            {
                ProgreeBarUpdate(sender, data);
            }
        }
    }
}
