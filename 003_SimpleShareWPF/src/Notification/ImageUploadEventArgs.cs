/*
 * Upload result payload with public fields: error flags, response text, id, storage URL, file
 * name, size and error code. The constructor resets most of these to empty or zero. errorCode
 * keeps its default of 0.
 */
using System;

namespace SimpleShareWPF.Notification
{
    public class ImageUploadEventArgs : EventArgs
    {
        public bool IsError = false;

        public string httpResponse;
        public int id;
        public string sanStorageURL;
        public string fileName;
        public int size;
        public bool IsMSError = false;
        public int errorCode;

        public ImageUploadEventArgs()
        {
            id = 0;
            httpResponse = string.Empty;
            IsError = false;
            sanStorageURL = string.Empty;
            fileName = string.Empty;
            size = 0;
            IsMSError = false;
        }
    }
}
