using System;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Threading;

namespace SimpleShareWPF.Helpers
{
    /// <summary>
    /// Loads the thumbnails of the history lists. Each row's preview is downloaded once into the
    /// image cache folder, under the list's cache name and the file id, and the display row with the
    /// same id is then pointed at the local file.
    /// </summary>
    public class ImageCache
    {
        /// <summary>
        /// The thread of the latest UpdateImages call; the lists abort it when they reload.
        /// </summary>
        public Thread backgroundThread;
        public bool inProcess = false;
        private Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Runs on a background thread over a copy of dataTable (rows with id and preview_url). A
        /// local preview_url2 file, set for a video just uploaded, is used as it is.
        /// </summary>
        public void UpdateImages(DataTable dataTable, string cacheName, DataTable currentList)
        {
            try
            {
                DataTable rows = dataTable.Copy();
                inProcess = true;
                backgroundThread = new Thread(delegate ()
                {
                    try
                    {
                        Directory.CreateDirectory(Constant.Constant.Path_ApplicationData_ImageCacheFolder);
                        foreach (DataRow row in rows.Rows)
                        {
                            string id = row["id"].ToString();
                            string localPath = Path.Combine(Constant.Constant.Path_ApplicationData_ImageCacheFolder, cacheName + "_" + id + ".png");
                            if (rows.Columns.Contains("preview_url2") && File.Exists(row["preview_url2"].ToString()))
                            {
                                localPath = row["preview_url2"].ToString();
                            }
                            else if (!File.Exists(localPath))
                            {
                                string url = row["preview_url"].ToString();
                                if (string.IsNullOrEmpty(url))
                                    continue;
                                try
                                {
                                    using (WebClient client = new WebClient())
                                    {
                                        client.Proxy = Utilityhelper.GetProxyFromSettings();
                                        File.WriteAllBytes(localPath, client.DownloadData(url));
                                    }
                                }
                                catch (WebException ex)
                                {
                                    Utilityhelper.WriteToLogFile("ImageCache UpdateImages id " + id + ": " + ex.Message, true, true, Utilityhelper.LogType.Error);
                                    continue;
                                }
                            }
                            dispatcher.BeginInvoke(new Action(() =>
                            {
                                lock (currentList)
                                {
                                    foreach (DataRow displayRow in currentList.Select("id='" + id + "'"))
                                    {
                                        displayRow["preview_url"] = localPath;
                                    }
                                }
                            }));
                        }
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("ImageCache UpdateImages: " + ex.Message, true, true, Utilityhelper.LogType.Error);
                    }
                    finally
                    {
                        inProcess = false;
                    }
                });
                backgroundThread.IsBackground = true;
                backgroundThread.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ImageCache UpdateImages: " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
