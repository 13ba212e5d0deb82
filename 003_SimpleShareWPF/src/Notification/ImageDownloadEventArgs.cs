/*
 * Download result payload: a response stream that is null unless set, an error flag, and the image
 * id and file name.
 */
using System;
using System.IO;

namespace SimpleShareWPF.Notification
{
    public class ImageDownloadEventArgs : EventArgs
    {
        public Stream httpResponse = null;
        public bool IsError;
        public string imageID;
        public string imageFileName;
    }
}
