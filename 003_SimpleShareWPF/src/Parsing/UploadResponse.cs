/*
 * Data shapes for upload results. FileData holds one file's details as strings, all starting empty
 * rather than null. UploadResponse pairs a status with a list of FileData that starts empty.
 * UploadFailure carries status and info as plain strings.
 */
using System.Collections.Generic;

namespace SimpleShareWPF.Parsing
{
    public class FileData
    {
        public string publicUrl;
        public string shortURL;
        public string size;
        public string previewURL2;
        public string fileName;
        public string id;
        public string mtime;
        public string contentType;
        public string extension;
        public string storageURL;

        public FileData()
        {
            this.publicUrl = string.Empty;
            this.shortURL = string.Empty;
            this.size = string.Empty;
            this.previewURL2 = string.Empty;
            this.fileName = string.Empty;
            this.id = string.Empty;
            this.mtime = string.Empty;
            this.contentType = string.Empty;
            this.extension = string.Empty;
            this.storageURL = string.Empty;
        }
    }
    [System.Serializable]
    public class UploadResponse
    {
        public string status;
        /// <summary>
        /// Created empty by the constructor, so callers can iterate it without a null check.
        /// </summary>
        public List<FileData> info;

        public UploadResponse()
        {
            info = new List<FileData>();
            this.status = string.Empty;
        }
    }
    [System.Serializable]
    class UploadFailure
    {
        public string status;
        /// <summary>
        /// Here info is a single string, whereas UploadResponse holds a list under the same field
        /// name.
        /// </summary>
        public string info;

        public UploadFailure()
        {
            status = string.Empty;
            info = string.Empty;
        }
    }
}
