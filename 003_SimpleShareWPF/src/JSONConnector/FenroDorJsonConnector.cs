/*
 * Turns a server address into an HTTPS base URL, then runs file downloads and multipart uploads
 * against it. Each operation builds a MangoRequestWrapper for one request URL. The wrapper checks
 * shared static network and online flags before handing the HTTP work to MangoRequest. The
 * wrapper's flags start false, and this class's constructor is what sets them, so it must run
 * before any request. Downloads stream to disk in chunks and report progress through a
 * BackgroundWorker. A WebException shows a message box when the network flag is set and is then
 * rethrown to the caller.
 */
using System;
using System.Data;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;


namespace JSONConnector
{
    public class FenroDorJsonConnector
    {
        [DllImport("wininet.dll")]
        private static extern bool InternetCheckConnection(string url, int flag, int ReservedValue);

        public string errorMessage = string.Empty;

        //A constant used to specify the type of the output as Dataset
        public const string OUTPUT_TYPE_DATASET = "DATASET";
        //A constant used to specify the type of the output as String
        public const string OUTPUT_TYPE_STRING = "STRING";

        public static string strOutputType = OUTPUT_TYPE_DATASET;

        //A constant used to specify the type of the HTTP request method as GET
        private const string GET_METHOD = "GET";
        //A constant used to specify the type of the HTTP request method as POST
        private const string POST_METHOD = "POST";
        //A variable used to specify the URL of the server
        private string mstrServerURL;
        //A variable used to store the current folder's id
        private string mstrCurrentID = string.Empty;

        /// <summary>
        /// Static and shared by every instance; each construction clears it, discarding error text
        /// left by an earlier connector.
        /// </summary>
        public static string serverError = string.Empty;

        private const string DELETE = "DELETE";

        private const string EMPTY_FOLDER_JSON = "{\"MS_RESPONSE\":{\"TRANSACTION_ID\":NULL,\"FOLDERS\":[]}}";
        private const string EMPTY_FILES_JSON = "{\"MS_RESPONSE\":{\"FILES\":[],\"TRANSACTION_ID\":NULL,\"TOTAL_COUNT\":0}}";

        private string mstrRelativeFolderPath = string.Empty;
        private static string mstrLastFolderID = string.Empty;
        private string mstrLastFolderIDFromArray = string.Empty;
        private string mstrSearchText = string.Empty;

        DataTable mdtFinalList;

        private bool mblnIsTimerRequest;

        public static DateTime mdtStart;
        public DateTime mdtEnd = new DateTime();

        public string FormName = string.Empty;

        public static bool mblnIsOpenClicked = false;
        public static bool mblnIsNetWorkConnected = false;
        public static bool isInReauthenticationProcess = false;

        //Create JSON Connector object
        public FenroDorJsonConnector(string pstrServerURL)
        {
            serverError = string.Empty;
            string lstrServerURL = pstrServerURL;
            bool isHasURL = true;
            if (!lstrServerURL.ToLower().StartsWith("http://"))
            {
                if (!lstrServerURL.ToLower().StartsWith("https://"))
                {
                    isHasURL = false;
                }
            }
            else isHasURL = true;

            if (!isHasURL)
            {
                lstrServerURL = "https://" + pstrServerURL;
            }
            mstrServerURL = lstrServerURL;
            // Requests from this connector are not marked as timer requests, so the wrapper's
            // upload path may show error dialogs for them.
            mblnIsTimerRequest = false;

            // Each class keeps its own static copy of the availability result, taken when the
            // connector is constructed.
            mblnIsNetWorkConnected = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            MangoRequestWrapper.mblnIsNetWorkConnected = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            // Online mode is forced on, so when the network is also available the wrapper lets
            // requests through.
            MangoRequestWrapper.mblnIsOnlineMode = true;
        }

        /// <summary>
        /// Downloads the file at the given URL to the local path in chunks, reporting progress to the background worker.
        /// Returns an empty string when the file was written, otherwise the text returned by the server.
        /// </summary>
        public string DownloadFile(string pstrFileURL, string pstrLocalPath, string pstrCookie, out int pintVersionNo, ref System.ComponentModel.BackgroundWorker lobjBackgroundWorker)
        {
            Stream lobjResponseStream = null;
            FileStream lfsWriteToFile = null;
            MangoRequestWrapper lobjRequest;
            string lstrResult = string.Empty;
            string lstrResponse = string.Empty;
            int i = 0;
            int size;
            // Chunks of up to 10240 bytes are copied from the response to the file.
            byte[] buffer = new byte[10240];
            // Stays -1 unless the request succeeds and the server's final URL carries
            // file_version_no.
            pintVersionNo = -1;
            int downloadedBytes = 0;
            long totalDownloadSize = 0;
            // Progress state passed with each report: index 0 holds the expected total from
            // Content-Length, and index 1 holds the running byte count.
            long[] totalbytes = new long[2];

            try
            {
                lobjRequest = new MangoRequestWrapper(this, this.mblnIsTimerRequest, mstrServerURL, pstrFileURL);
                // The returned stream is open and owned here, and the finally block closes it.
                // size receives the request status, and lstrResponse receives any error text.
                lobjResponseStream = lobjRequest.GetResponseStream(GET_METHOD, string.Empty, pstrCookie, out size, out pintVersionNo, ref lstrResponse, out totalDownloadSize);

                if (lobjResponseStream != null)
                {
                    lobjResponseStream.ReadTimeout = Int32.MaxValue;
                    // A status of 0 means the body is file content to write. Any other status
                    // takes the else branch, which reads the body as text and returns it.
                    if (size == 0)
                    {
                        totalbytes[0] = totalDownloadSize;

                        // Without a worker the file is always created; with one, it is created
                        // only if no cancellation is pending. If cancellation is already pending,
                        // no file is made, i stays 0, the loop is skipped and the empty result is
                        // returned.
                        if (lobjBackgroundWorker == null)
                        {
                            // FileMode.Create overwrites an existing file of the same name, and
                            // FileShare.None keeps other handles off it while downloading.
                            lfsWriteToFile = new FileStream(pstrLocalPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                            i = lobjResponseStream.Read(buffer, 0, buffer.Length);
                        }
                        else if (!lobjBackgroundWorker.CancellationPending)
                        {
                            lfsWriteToFile = new FileStream(pstrLocalPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                            i = lobjResponseStream.Read(buffer, 0, buffer.Length);
                        }

                        // Each pass writes the chunk already in the buffer and then reads the
                        // next, so the loop ends when Read returns 0 at end of stream.
                        while (i > 0)
                        {
                            if (lobjBackgroundWorker != null && !lobjBackgroundWorker.CancellationPending)
                            {
                                if (i > 0)
                                {
                                    lfsWriteToFile.Write(buffer, 0, i);
                                    i = lobjResponseStream.Read(buffer, 0, buffer.Length);
                                    // The count grows by the size of the chunk just read, one pass
                                    // ahead of that chunk's write.
                                    downloadedBytes = downloadedBytes + i;
                                    totalbytes[1] = downloadedBytes;
                                    // Uses the Content-Length sent by the server. If the length is
                                    // -1 or 0, the percentage is reported as 0.
                                    // Example: 51200 of 102400 bytes gives 50.
                                    lobjBackgroundWorker.ReportProgress(totalDownloadSize > 0 ? Convert.ToInt32(100L * downloadedBytes / totalDownloadSize) : 0, totalbytes);
                                }
                            }
                            else
                            {
                                // Reached either with no worker or with cancellation pending. A
                                // pending cancellation stops the copy and leaves the partial file,
                                // which the finally block closes but does not delete.
                                if (lobjBackgroundWorker != null && lobjBackgroundWorker.CancellationPending)
                                {
                                    return "REQUESTCANCELED";
                                }
                                if (i > 0)
                                {
                                    // Without a worker the copy proceeds with no progress reports.
                                    lfsWriteToFile.Write(buffer, 0, i);
                                    i = lobjResponseStream.Read(buffer, 0, buffer.Length);
                                    downloadedBytes = downloadedBytes + i;
                                    totalbytes[1] = downloadedBytes;
                                }
                                else
                                {
                                    return "Operation Cancelled";
                                }
                            }
                        }
                        return lstrResult;
                    }
                    else
                    {
                        // A non-zero status means the body is a server message rather than file
                        // data.
                        using (StreamReader lobjReader = new StreamReader(lobjResponseStream))
                        {
                            lstrResult = lobjReader.ReadToEnd();
                            lobjReader.Close();

                            // When the body is empty, the error text passed back through the
                            // request's ref argument is returned instead.
                            if (lstrResult == string.Empty && lstrResponse != string.Empty)
                            {
                                lstrResult = lstrResponse;
                            }
                            return lstrResult;
                        }
                    }
                }
                else
                {
                    // A null stream from the request is reported as a cancellation.
                    lstrResult = "Operation Cancelled";
                }
            }
            catch (WebException ex)
            {
                // Dialogs are shown only when the connector recorded the network as available; in
                // every case the exception is rethrown.
                if (mblnIsNetWorkConnected)
                {
                    // Takes the text after the last backslash, so C:\Temp\a.pdf gives a.pdf; with
                    // no backslash, LastIndexOf returns -1 and the whole path is used.
                    string lstrFileName = pstrLocalPath.Substring(pstrLocalPath.LastIndexOf('\\') + 1);
                    // Status names are compared upper-cased, so RequestCanceled and Timeout match
                    // these literals.
                    if (ex.Status.ToString().ToUpper() == "REQUESTCANCELED")
                        System.Windows.Forms.MessageBox.Show("An unknown error has occurred. The file " + lstrFileName + "' could not be downloaded. Please try again", "Download Canceled", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    else if (ex.Status.ToString().ToUpper() == "TIMEOUT") System.Windows.Forms.MessageBox.Show("Operation timed out. Please try again.", "Operation Timedout", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // Runs on every exit, including early returns and rethrows, so both the response
                // stream and the local file are released.
                if (lobjResponseStream != null) lobjResponseStream.Close();
                if (lfsWriteToFile != null) lfsWriteToFile.Close();
            }
            return lstrResult;
        }

        public string UploadcomposeFile(string pstrLocalFile, string UserID, string pstrCookie, ref System.ComponentModel.BackgroundWorker pobjBackgroundWorker)
        {
            MangoRequestWrapper lobjRequest;
            string lstrResult = string.Empty;
            string lstrResponse = string.Empty;
            // lstrFolderID holds the bare file name, such as report.pdf from a full path, and is
            // sent as the multipart filename.
            string lstrFolderID = Path.GetFileName(pstrLocalFile);
            string ext = string.Empty;
            // The extension, including its leading dot, selects the Content-Type through the
            // helper.
            ext = Path.GetExtension(pstrLocalFile);

            try
            {
                // UserID is inserted into the felix_id query parameter without URL encoding.
                string lstrUploadURL = mstrServerURL + string.Format("/fu?attachment_type=FA&felix_id={0}", UserID);

                lobjRequest = new MangoRequestWrapper(this, this.mblnIsTimerRequest, mstrServerURL, lstrUploadURL);
                // Returns the server's response text read after the whole multipart body has been
                // sent.
                lstrResult = lobjRequest.HttpUploadFile(pstrLocalFile, lstrFolderID, "file", SimpleShareWPF.Helpers.Utilityhelper.GetContentType(ext), pstrCookie, ref pobjBackgroundWorker);
            }
            catch (WebException ex)
            {
                if (mblnIsNetWorkConnected)
                {
                    if (ex.Status.ToString().ToUpper() == "TIMEOUT") System.Windows.Forms.MessageBox.Show("Operation timed out. Please try again.", "Operation Timedout", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }

                throw;
            }
            catch (Exception ex)
            {
                // Non-web failures, including the cancellation exception raised inside the upload
                // loop, are logged with their message and rethrown.
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Connector.cs -  UploadcomposeFile()  " + ex.Message, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);
                throw;
            }
            finally { }
            return lstrResult;
        }

        public string UploadFile(string pstrLocalFile, string pstrFolderID, string pstrHeaderFileName, string pstrCookie, ref System.ComponentModel.BackgroundWorker pobjBackgroundWorker)
        {
            MangoRequestWrapper lobjRequest;
            string lstrResult = string.Empty;
            string lstrResponse = string.Empty;
            string lstrServerURL = string.Empty;

            string ext = string.Empty;
            ext = Path.GetExtension(pstrLocalFile);

            try
            {
                // simpleShare=Y is passed as a parameter, to avoid passing additional parameters in the request body.
                lstrServerURL = mstrServerURL + "/fu?attachment_type=FA&folder_id=null&simpleShare=Y";

                lobjRequest = new MangoRequestWrapper(this, this.mblnIsTimerRequest, mstrServerURL, lstrServerURL);
                // pstrHeaderFileName, not the local path, is the filename the server sees in the
                // part header.
                lstrResult = lobjRequest.HttpUploadFile(pstrLocalFile, pstrHeaderFileName, "file", SimpleShareWPF.Helpers.Utilityhelper.GetContentType(ext), pstrCookie, ref pobjBackgroundWorker);
            }
            catch (WebException ex)
            {
                if (mblnIsNetWorkConnected)
                {
                    if (ex.Status.ToString().ToUpper() == "TIMEOUT") System.Windows.Forms.MessageBox.Show("Operation timed out. Please try again.", "Operation Timedout", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                throw;
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Connector.cs -  UploadFile()  " + ex.Message, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);
                throw;
            }
            finally { }
            return lstrResult;
        }
    }


}
