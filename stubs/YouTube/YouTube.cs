// Stand-in for YouTube's upload service (the video upload of the YouTube Data API), which this
// build cannot reach. It takes the file that the YouTube upload window hands over and fails the
// upload with an error, which the window shows on the file's status bar.
using System;

namespace YouTube
{
    public class VideoUploader
    {
        /// <summary>
        /// Uploads the video with this title and privacy ("public", "unlisted" or "private") for
        /// the account of the access token, and returns the new video's id.
        /// </summary>
        public string Upload(string accessToken, string filePath, string title, string privacy)
        {
            throw new InvalidOperationException("The YouTube upload service is not available in this build.");
        }
    }
}
