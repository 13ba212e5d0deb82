namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// One entry of a download from the history: the server file, the address it is fetched from
    /// and the local path it is saved to.
    /// </summary>
    public class DownloadFilesorFolderList
    {
        public string FileID { get; set; }
        public string FileName { get; set; }
        public string DownloadURL { get; set; }
        public string DestinationPath { get; set; }
    }
}
