/*
 * Plain property bag for one upload entry: the source path, the destination folder name and id,
 * and strings for short URL, file id, version number and privacy.
 */
namespace SimpleShareWPF.WPFForm
{
    public class UploadFilesorFolderYoutubeList
    {
        public string Uploadsrcfilepath { get; set; }
        public string DestiFoldername { get; set; }
        public string DestifolderId { get; set; }
        public string uploadShortURL { get; set; }
        public string uploadFileID { get; set; }
        public string versionNumber { get; set; }
        public string privacy { get; set; }
    }
}
