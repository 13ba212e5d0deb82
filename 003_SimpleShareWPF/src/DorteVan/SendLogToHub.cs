/*
 * Gathers the application's log files into a zip, uploads it to a remote hub over HTTP and posts a
 * team feed entry that references the uploaded file. CreateLogs starts the flow. In foreground
 * mode CheckIsBackground opens a WindowsSendLogTohub window on the MS_CaptureHistory.Current
 * scheduler, and sending resumes only when that window raises its event; background mode sends at
 * once. StartSending logs in first (GetLogin, then SendPostLogin, which stores the shared static
 * Destination_SessionCookie), then uploads through HttpUploadFile and GetUploadFileId, then calls
 * SendFeedWithAttachment. Success and Error go back to the UI scheduler, log out and raise
 * _SendLogsStatus. The SharpZipLib helpers build the archives from files and folders.
 */
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.WPFForm.History;

namespace DorteVan
{
    public static class SendLogToHub
    {
        #region Private  Variables
        //Timeouts
        private static int READ_WRITE_TIMEOUT = Int32.MaxValue;

        #region Specifying Download location and pack sizes

        private static int DOWNLOAD_PACKET_SIZE = 1024 * 10;
        /// <summary>
        /// Buffer size for the file copy loop in HttpUploadFile. For example, a 20000-byte zip goes
        /// out in three writes of 8192, 8192 and 3616 bytes.
        /// </summary>
        private static int UPLOAD_PACKET_SIZE = 1024 * 8;
        /// <summary>
        /// Base folder under the user's Personal (Documents) folder. The LOGS copy folder and every
        /// zip produced here are built from this path.
        /// </summary>
        private static string STR_DEFAULT_DOWNLOAD_LOCATION = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "TinyTake ");

        #endregion
        /// <summary>
        /// Uri that SetCookie binds every cookie to. CookieContainer sends a cookie only to a
        /// matching host, so this must share its host with the API endpoints below or the session
        /// cookie is not attached.
        /// </summary>
        private static string Destination_URL = "https://hub.example";
        /// <summary>
        /// Inserted as team_id into the feed JSON built by SendFeedWithAttachment.
        /// </summary>
        private static string Destination_Team = "YOUR_TEAM_ID";
        private static string Destination_User = "log-reporter";
        private static string Destination_UserID = "YOUR_USER_ID";
        /// <summary>
        /// Turned into the Base64 form of its UTF-8 bytes before it goes into the login JSON in
        /// GetLogin.
        /// </summary>
        private static string Destination_Password = "YOUR_PASSWORD";
        private static string Destination_API_Feed = "https://hub.example/api/feeds.json";
        private static string Destination_API_Login = "https://hub.example/api/login.json";
        private static string Destination_API_Logout = "https://hub.example/api/logout.json";
        private static string Destination_API_PostLogin = "https://hub.example/api/post_login.json";
        /// <summary>
        /// Empty until SendPostLogin gets a 200 reply. It then holds one "name=value" cookie
        /// string, which StartSending checks and which the upload, feed post and logout all send.
        /// </summary>
        private static string Destination_SessionCookie = string.Empty;
        /// <summary>
        /// Multipart upload endpoint that HttpUploadFile posts the zip to.
        /// </summary>
        private static string Destination_URL_UPLOADFILE = "https://hub.example/fu?attachment_type=FA&felix_id=YOUR_USER_ID";
        private static string API_KEY = "YOUR_API_KEY";

        /// <summary>
        /// Carries leading and trailing backslashes so it can be concatenated directly onto a
        /// folder path, giving base + "\LOGS\".
        /// </summary>
        private const string LOG_FOLDER = "\\LOGS\\";

        /// <summary>
        /// Signature of _SendLogsStatus. Success passes true and Error passes false.
        /// </summary>
        public delegate void SendLogsStatus(Boolean Send);

        public static event SendLogsStatus _SendLogsStatus;

        /// <summary>
        /// Set by StartSending to the zip about to be uploaded. The field is static, so overlapping
        /// sends share it.
        /// </summary>
        private static FileInfo logFileInfo;

        /// <summary>
        /// Written by CreateLogs and read by CheckIsBackground. Overlapping calls overwrite each
        /// other's value.
        /// </summary>
        private static bool BackGround { get; set; }

        /// <summary>
        /// Owner window for the error dialog. createEMailwithLogs refuses to send while it is null.
        /// </summary>
        public static MS_CaptureHistory MainFrameControl { get; set; }

        #endregion

        #region Public Method

        /// <summary>
        /// In foreground mode the work runs on the thread pool and this method returns at once. In
        /// background mode it runs synchronously on the caller's thread. The catch below only sees
        /// exceptions thrown before the task starts, because the task is never awaited.
        /// </summary>
        public static void CreateLogs(string strDomainURL, string strUserID, bool backGround)
        {
            try
            {
                // Must be set before createEMailwithLogs runs, because CheckIsBackground reads
                // this static rather than a parameter.
                BackGround = backGround;
                MainFrameControl = MS_CaptureHistory.Instance;
                if (!backGround)
                {
                    // Fire-and-forget. Failures inside are handled by createEMailwithLogs' own
                    // try/catch.
                    Task createLogs = Task.Run(() => createEMailwithLogs(strDomainURL, strUserID, backGround));

                }
                else
                {
                    createEMailwithLogs(strDomainURL, strUserID, backGround);

                }
            }
            catch (Exception femail)
            {
                Error();
                Utilityhelper.WriteToLogFile("SendLogToHub.cs  CreateLogs Ex_" + femail.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion

        #region Private Methods

        public static void createEMailwithLogs(string pstrDomain, string pstrUserID, bool backGround)
        {
            string pstrFoldername = STR_DEFAULT_DOWNLOAD_LOCATION + LOG_FOLDER;
            DirectoryInfo directoryInfo = new DirectoryInfo(pstrFoldername);
            try
            {
                if (MainFrameControl != null)
                {
                    string strBody = string.Empty;
                    // The report text is the environment information gathered for this domain and
                    // user.
                    strBody += WindowsSendLogTohub.GetEnvironmentVariableValue(pstrDomain, pstrUserID);

                    // Flag is true in background mode, or when opening the window failed. It is
                    // false when the window was scheduled, in which case sending is left to the
                    // window's event handler.
                    bool Flag = CheckIsBackground(strBody, pstrUserID);
                    try
                    {
                        if (Flag)
                        {
                            // Support is passed as false on this path.
                            StartSending(strBody, false, backGround);
                        }

                    }
                    catch (Exception exc)
                    {
                        if (!backGround)
                            Error();
                        Utilityhelper.WriteToLogFile("MainFrame createEMailwithLogs--1 =" + exc.Message, true, true, Utilityhelper.LogType.Error);
                    }
                }
                else
                {
                    // With no owner control, nothing is sent. The error dialog appears only in
                    // foreground mode.
                    if (!backGround)
                        Error();
                }
            }
            catch (Exception ex)
            {
                if (!backGround)
                    Error();
                Utilityhelper.WriteToLogFile("Main Frame createEMailwithLogs =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Needs an existing zip from Utilityhelper.GetLogFilesZip, then a successful login that
        /// leaves a session cookie, then the upload, then the feed post. Every failure branch shows
        /// Error only when backGround is false. Calls from WindowsSendLogTohub__SendLogs use the
        /// default false, so their failures are always shown.
        /// </summary>
        private static void StartSending(string strBody, bool Support = false, bool backGround = false)
        {
            try
            {
                string lstrlogFile = Utilityhelper.GetLogFilesZip();
                if (System.IO.File.Exists(lstrlogFile))
                {
                    logFileInfo = new FileInfo(lstrlogFile);

                    long size = logFileInfo.Length;

                    if (logFileInfo != null)
                    {
                        // GetLogin has to run first, because its post-login step is what fills
                        // Destination_SessionCookie. The cookie check makes sure the upload and
                        // feed requests carry a session.
                        if (GetLogin() && Destination_SessionCookie != string.Empty)
                        {
                            string lstrFileID = GetUploadFileId(logFileInfo);
                            // An empty id means the upload failed or returned no "info" table.
                            if (!string.IsNullOrEmpty(lstrFileID))
                            {
                                SendFeedWithAttachment(lstrFileID, strBody, backGround);
                            }
                            else
                            {
                                // The feed is still posted, with an empty attachments array, so
                                // the report text arrives without the zip.
                                SendFeedWithAttachment(string.Empty, strBody, backGround);
                            }
                        }
                        else
                        {
                            if (!backGround)
                                Error();
                        }
                    }
                    else
                    {
                        if (!backGround)
                            Error();
                    }
                }
                else
                {
                    if (!backGround)
                        Error();
                }

            }
            catch (Exception ex)
            {
                if (!backGround)
                    Error();
                Utilityhelper.WriteToLogFile("Main Frame StartSending =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// In foreground mode the window is created on the MS_CaptureHistory.Current scheduler, and
        /// the method returns false without waiting for it. Otherwise it returns true so the caller
        /// sends directly.
        /// </summary>
        private static bool CheckIsBackground(string strBody, string email)
        {
            try
            {
                if (!BackGround)
                {
                    Task GetLogInformation = Task.Factory.StartNew(() =>
                    {

                        WindowsSendLogTohub objWindowsSendLogTohub = new WindowsSendLogTohub(strBody, email);
                        // WindowsSendLogTohub is a WPF Window. Modeless keyboard interop lets it
                        // take keyboard input when it is opened from a Windows Forms message loop.
                        ElementHost.EnableModelessKeyboardInterop(objWindowsSendLogTohub);
                        // Removing the handler before adding it keeps at most one subscription on
                        // the static event. Without this, each opening of the window would add
                        // another handler, and one user click would trigger several uploads.
                        WindowsSendLogTohub._SendLogs -= WindowsSendLogTohub__SendLogs;
                        WindowsSendLogTohub._SendLogs += WindowsSendLogTohub__SendLogs;
                        objWindowsSendLogTohub.Show();
                    }, System.Threading.CancellationToken.None, TaskCreationOptions.None, MS_CaptureHistory.Current);
                    return false;
                }
                else
                    return true;
            }
            catch (Exception femail)
            {
                Utilityhelper.WriteToLogFile("Main Frame createEMailwithLogs =" + femail.Message, true, true, Utilityhelper.LogType.Error);
                // If the window could not be scheduled, the caller falls through to sending
                // without the prompt.
                return true;
            }
        }

        /// <summary>
        /// Handles the window's event. Send is false when nothing should be sent. Otherwise
        /// StartSending runs on the thread pool with the body the window passes back and backGround
        /// left at false.
        /// </summary>
        public static void WindowsSendLogTohub__SendLogs(bool Send, string body, bool Support = false)
        {
            try
            {
                if (Send)
                {
                    Task SendLogStatus = Task.Run(() => StartSending(body, Support));
                }

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Main Frame WindowsSendLogTohub__SendLogs =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Builds the feed JSON by string concatenation. A 200 reply calls Success whatever the
        /// mode. HttpWebRequest throws a WebException for error status codes, so only non-200
        /// success codes reach the else branch; error codes land in the catch.
        /// </summary>
        private static void SendFeedWithAttachment(string FileId, string strBody, bool backGround = false)
        {
            HttpWebRequest request;
            StreamWriter writer;
            HttpWebResponse response = null;
            try
            {
                // The body is spliced raw into a JSON string literal. Backslashes are doubled,
                // double quotes become an HTML entity and CRLF becomes a literal \n escape so the
                // string stays well formed. For example, `a "b"` + CRLF turns into `a &#34;b&#34;\n`.
                strBody = strBody.Replace("\\", "\\\\");
                strBody = strBody.Replace("\"", "&#34;");
                strBody = strBody.Replace("\r\n", "\\n");
                writer = null;
                response = null;
                request = (HttpWebRequest)WebRequest.Create(Destination_API_Feed);
                // HTTP/1.0 with keep-alive, a 50-second timeout and the configured proxy.
                request.KeepAlive = true;
                request.Timeout = 50000; //milliseconds
                request.Method = "POST";
                request.Proxy = Utilityhelper.GetProxyFromSettings();
                request.ProtocolVersion = HttpVersion.Version10;
                // Replacing the header collection drops any default headers before Accept-Encoding
                // is added.
                request.Headers = new WebHeaderCollection();
                request.Headers.Add("Accept-Encoding", "gzip,deflate");
                // Sets the process-wide TLS version before this request opens its connection.
                SetCertificateValidationCallback();
                if (FileId != string.Empty)
                {
                    // Turns a comma list of ids into JSON strings. For example, 12,34 becomes
                    // "12","34", so the attachments array reads ["12","34"]. An empty id leaves
                    // the array as [].
                    FileId = "\"" + FileId + "\"";
                    FileId = FileId.Replace(",", "\",\"");
                }
                string strJSONData = "{\"ms_request\":{\"feed\":{\"body\":\"" + strBody + "\",\"feed_type\":\"team\",\"platform\":\"W\",\"is_ack\":\"false\",\"visibility\":\"DEFAULT\",\"team_id\":\"" + Destination_Team + "\",\"attachments\":[" + FileId + "]}}}";
                // ContentLength has to be the UTF-8 byte count, not the character count. An "é" is
                // one character but two bytes, and a wrong length truncates the body or stalls the
                // request.
                request.ContentLength = Encoding.UTF8.GetBytes(strJSONData).Length;
                request.ContentType = "application/json";
                // Attaches the session cookie stored by SendPostLogin.
                SetCookie(request, Destination_SessionCookie);
                Byte[] byteArray = Encoding.UTF8.GetBytes(strJSONData);
                Stream newStream = request.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();
                newStream.Dispose();
                HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse();
                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    Success();
                }
                else
                {
                    if (!backGround)
                        Error();
                }
            }
            catch (Exception ex)
            {
                if (!backGround)
                    Error();
                Utilityhelper.WriteToLogFile("Main Frame SendFeedWithAttachment =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Sets only ServicePointManager.SecurityProtocol to TLS 1.2, which affects every later
        /// request in the process. No certificate validation callback is installed here.
        /// </summary>
        private static void SetCertificateValidationCallback()
        {
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Uploads the zip as form field "file" with content type "image/jpeg", then reads the "id"
        /// column of the first row of the "info" table in the JSON reply. Rethrown upload errors, a
        /// missing table and an empty table (Rows[0] throws) all end in the catch and return an
        /// empty string.
        /// </summary>
        private static String GetUploadFileId(FileInfo logFileInfo)
        {
            try
            {
                string responseFromServer = HttpUploadFile(
                         logFileInfo.FullName, logFileInfo.Name,
                        "file",
                        "image/jpeg");


                if (responseFromServer != null && responseFromServer != string.Empty)
                {
                    DataSet dataset = Utilityhelper.GetDataSetFromJSON(responseFromServer, "info");

                    if (dataset != null && dataset.Tables.Contains("info"))
                    {

                        String lstrFileID = Convert.ToString(dataset.Tables["info"].Rows[0]["id"]);
                        return lstrFileID;
                    }
                }
            }
            catch(Exception ex)
            {
                Utilityhelper.WriteToLogFile("Main Frame GetUploadFileId =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return string.Empty;
        }

        /// <summary>
        /// Two steps: it posts the API key, Base64 password, product version and username to the
        /// login endpoint, then hands the reply's "user" table to SendPostLogin. It returns true
        /// only when the post-login request answers 200.
        /// </summary>
        private static bool GetLogin()
        {
            try
            {
                string strJSONData = "{\"ms_request\":{\"user\":{\"api_key\":\"" + API_KEY + "\",\"password\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(Destination_Password)) + "\",\"current_version\":\"" + Utilityhelper.ProductVersion + "\",\"username\":\"" + Destination_User + "\"}}}";

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Destination_API_Login);
                request.Method = "POST";
                UTF8Encoding encoding = new UTF8Encoding();
                byte[] byt1 = encoding.GetBytes(strJSONData);
                request.ContentLength = byt1.Length;
                request.ContentType = "application/json";
                using (Stream outputStream = request.GetRequestStream())
                {
                    outputStream.Write(byt1, 0, byt1.Length);
                }
                long len = 0;
                try
                {
                    // GetResponse throws a WebException for error status codes. The inner catch
                    // logs it, and the method returns false.
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {

                        Stream resOutput = response.GetResponseStream();
                        StreamReader resHTML = new StreamReader(resOutput);
                        string strHTMLResponse;
                        strHTMLResponse = resHTML.ReadToEnd();
                        DataSet ds = Utilityhelper.GetDataSetFromJSON(strHTMLResponse, string.Empty);

                        // A reply without a "user" table falls through to false without showing an
                        // error.
                        if (ds != null && ds.Tables.Contains("user"))
                        {
                            DataTable dtUser = ds.Tables["user"];
                            if (dtUser != null)
                            {
                                bool FlagPostLogin = SendPostLogin(dtUser);
                                return FlagPostLogin;
                            }

                        }
                    }
                }
                catch (WebException webEx)
                {
                    Utilityhelper.WriteToLogFile("Main Frame GetLogin 1 =" + webEx.Message, true, true, Utilityhelper.LogType.Error);
                }
            }
            catch (Exception exwe)
            {


                Utilityhelper.WriteToLogFile("Main Frame GetLogin =" + exwe.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Builds the cookie from the session_id in the first row of the user table and posts an
        /// empty body with it. Only a 200 reply stores the cookie for later requests. This method
        /// does not know the background flag, so its failures call Error in every mode.
        /// </summary>
        private static bool SendPostLogin(DataTable UserTable)
        {
            try
            {
                string lstrCookie = "_felix_session_id=" + UserTable.Rows[0]["session_id"].ToString();
                string strJSONData = "";

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Destination_API_PostLogin);
                request.Method = "POST";
                UTF8Encoding encoding = new UTF8Encoding();
                // An empty string gives a zero-length body, but the request stream is still opened
                // so the POST is sent.
                byte[] byt1 = encoding.GetBytes(strJSONData);
                request.ContentLength = byt1.Length;
                request.ContentType = "application/json";
                request.Headers = new WebHeaderCollection();
                SetCookie(request, lstrCookie);
                using (Stream outputStream = request.GetRequestStream())
                {
                    outputStream.Write(byt1, 0, byt1.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    {

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            Destination_SessionCookie = lstrCookie;
                            return true;
                        }
                        else
                        {
                            Error();
                        }
                    }
                }
            }
            catch (Exception exwe)
            {
                Error();
                Utilityhelper.WriteToLogFile("SendPostLoginn =" + exwe.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Splits a cookie string on ';' and each part on its first '=', adding each part as a
        /// cookie for Destination_URL. For example, "a=1;b=2" yields cookies a=1 and b=2. A part
        /// without '=' (IndexOf returns -1) or an empty trailing part makes Substring throw, which
        /// is reported through Error.
        /// </summary>
        static void SetCookie(HttpWebRequest pobjRequest, string pstrCookie)
        {
            try
            {
                try
                {
                    CookieContainer lobjCookieContainer = new CookieContainer();

                    if (pstrCookie.Contains(";"))
                    {
                        string[] arrCookie = pstrCookie.Split(';');
                        for (int i = 0; i <= arrCookie.Length - 1; i++)
                        {
                            string strCookie = arrCookie[i];
                            lobjCookieContainer.Add(new Uri(Destination_URL), new Cookie(strCookie.Substring(0, strCookie.IndexOf("=")), strCookie.Substring(strCookie.IndexOf("=") + 1)));
                        }
                    }
                    else
                    {
                        lobjCookieContainer.Add(new Uri(Destination_URL), new Cookie(pstrCookie.Substring(0, pstrCookie.IndexOf("=")), pstrCookie.Substring(pstrCookie.IndexOf("=") + 1)));
                    }
                    pobjRequest.CookieContainer = lobjCookieContainer;
                }
                catch (Exception exwe)
                {
                    Error();
                }
            }
            finally
            { }
        }

        /// <summary>
        /// Returns at once and does its work on the MS_CaptureHistory.Current scheduler. Exceptions
        /// thrown inside that task fault the task instead of reaching this catch.
        /// </summary>
        private static void Error()
        {
            try
            {
                var waitChooseFolderTask = Task.Factory.StartNew(() =>
                {

                    // Shown with MainFrameControl as owner, so this property has to be set before
                    // any failure occurs.
                    ConnectorHelper.ShowMessage("Unable to send Report. Please try again later. If it continues to fail, email us at " + Constant.ReportServerUrl, Constant.AppName_ShortForm, "OK", "Error", MainFrameControl);
                    // Logout and the false status are raised only when someone has subscribed to
                    // _SendLogsStatus.
                    if (_SendLogsStatus != null)
                    {                        
                        SendLogout();
                        _SendLogsStatus(false);
                    }
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, MS_CaptureHistory.Current);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Sendlogs Error =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private static void Success()
        {
            try
            {
                // Runs on the UI scheduler, like Error, so subscribers of _SendLogsStatus receive
                // true on that thread.
                var waitChooseFolderTask = Task.Factory.StartNew(() =>
                {
                    SendLogout();
                    _SendLogsStatus(true);
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, MS_CaptureHistory.Current);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Sendlogs Success =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Acts only when a session cookie is stored, posting an empty body with it to the logout
        /// endpoint. The return value is false on every path, and callers ignore it.
        /// </summary>
        private static bool SendLogout()
        {
            try
            {
                if (Destination_SessionCookie != string.Empty)
                {
                    string lstrCookie = Destination_SessionCookie;
                    string strJSONData = "";

                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Destination_API_Logout);
                    request.Method = "POST";
                    UTF8Encoding encoding = new UTF8Encoding();
                    byte[] byt1 = encoding.GetBytes(strJSONData);
                    request.ContentLength = byt1.Length;
                    request.ContentType = "application/json";
                    request.Headers = new WebHeaderCollection();
                    SetCookie(request, lstrCookie);
                    using (Stream outputStream = request.GetRequestStream())
                    {
                        outputStream.Write(byt1, 0, byt1.Length);
                    }
                }
            }
            catch (Exception exwe)
            {

                Utilityhelper.WriteToLogFile("SendPostLoginn =" + exwe.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Builds the multipart body by hand in this order: delimiter, a fixed form field,
        /// delimiter, the file's part header, the file bytes, then the closing delimiter. It
        /// returns the server's reply text. After every caught error it rethrows, so
        /// GetUploadFileId sees the failure.
        /// </summary>
        public static string HttpUploadFile(string file, string pstrHeaderFileName, string paramName, string contentType)
        {
            FileStream fileStream = null;
            Stream requestStream = null;
            HttpWebRequest httpWebRequest = null;
            WebResponse webResponse = null;
            String response = string.Empty;
            bool isImage = true;
            long bytesRead = 0;
            long bytesWrite = 0;
            long[] FileProgress = new long[2];

            try
            {
                long reqLen = 0;
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("domainAvailabilityResponse");
                // Each delimiter starts with CRLF, which ends the previous part. The first one
                // sits before any part, where multipart allows a preamble.
                byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

                string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                string formItem = string.Format(formdataTemplate, "abc", "abc-val");
                byte[] formItemBytes = Encoding.UTF8.GetBytes(formItem);

                string headerTemplate;
                headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";


                string header = string.Format(headerTemplate, paramName, pstrHeaderFileName, contentType);
                byte[] headerbytes = Encoding.UTF8.GetBytes(header);
                byte[] endBoundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

                fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                SetCertificateValidationCallback();
                // The total must equal exactly the bytes written below; adding or removing a write
                // means changing this sum. For example, 100 + 40 + 100 + 120 + 5000 + 102 = 5462
                // for delimiter, form item, delimiter, header, file and end delimiter.
                reqLen += boundaryBytes.Length;
                reqLen += formItemBytes.Length;
                reqLen += boundaryBytes.Length;
                reqLen += headerbytes.Length;
                reqLen += fileStream.Length;
                reqLen += endBoundaryBytes.Length;
                httpWebRequest = (HttpWebRequest)WebRequest.Create(Destination_URL_UPLOADFILE);
                // With buffering off, the body streams straight to the socket, so ContentLength
                // must be set before GetRequestStream and must match.
                httpWebRequest.AllowWriteStreamBuffering = false;
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                httpWebRequest.ContentLength = reqLen;
                httpWebRequest.Method = "POST";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.Proxy = Utilityhelper.GetProxyFromSettings();
                SetCertificateValidationCallback();
                httpWebRequest.Timeout = READ_WRITE_TIMEOUT;
                // The cookie is attached only when a login has stored one.
                if (Destination_SessionCookie != string.Empty)
                    SetCookie(httpWebRequest, Destination_SessionCookie);
                requestStream = httpWebRequest.GetRequestStream();
                requestStream.WriteTimeout = READ_WRITE_TIMEOUT;
                requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                requestStream.Write(formItemBytes, 0, formItemBytes.Length);
                requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                requestStream.Write(headerbytes, 0, headerbytes.Length);
                int bytesRead1 = 0;
                byte[] buffer = new byte[UPLOAD_PACKET_SIZE];
                // Progress counts file bytes only, but it is clamped against the whole request
                // length, which includes the multipart framing.
                bytesWrite = httpWebRequest.ContentLength;
                FileProgress[0] = bytesWrite;
                // Read returns 0 at end of file. Each write sends only the bytes just read, so a
                // short last chunk is not padded.
                while ((bytesRead1 = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    bytesRead += bytesRead1;
                    requestStream.Write(buffer, 0, bytesRead1);
                    if (bytesRead > bytesWrite)
                        bytesRead = bytesWrite;
                    FileProgress[1] = bytesRead;
                }
                fileStream.Close();
                if (isImage)
                {
                    // The closing delimiter has to follow the last file byte for the server to see
                    // a complete body.
                    requestStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
                    requestStream.Close();
                }
                else
                    throw new WebException("Network Error", new Exception("Network Failure"), WebExceptionStatus.NameResolutionFailure, null);
            }
            catch (WebException webEx)
            {
                if (webEx.Response != null)
                {
                    StreamReader isr = new StreamReader(webEx.Response.GetResponseStream());
                    response = isr.ReadToEnd();
                }
                else
                {
                    response = webEx.Status.ToString();
                }
                if (!isImage)
                {
                    throw new WebException("Network Error", new Exception("Network Failure"), WebExceptionStatus.NameResolutionFailure, null);
                }
                throw;
            }
            catch (Exception ex)
            {
                response = ex.Message;
                if (!isImage)
                {
                    throw new WebException("Network Error", new Exception("Network Failure"), WebExceptionStatus.NameResolutionFailure, null);
                }
                throw;

            }
            finally
            {
                // Closing the request stream completes the upload body. The reply can only be read
                // after that, which is why reading it is a separate block.
                if (fileStream != null)
                    fileStream.Close();
                if (requestStream != null)
                {
                    requestStream.Flush();
                    requestStream.Close();
                }
            }

            try
            {
                // The server's reply text, typically JSON, is what GetUploadFileId parses.
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebRequest != null)
                {
                    if (httpWebRequest.HaveResponse == true)
                    {

                        if (webResponse != null)
                        {
                            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                            {
                                response = reader.ReadToEnd();
                                reader.Close();

                            }

                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                // An error status arrives here as a WebException. Its body is read before the
                // exception is rethrown to GetUploadFileId.
                if (webEx.Response != null)
                {
                    StreamReader isr = new StreamReader(webEx.Response.GetResponseStream());
                    response = isr.ReadToEnd();
                }
                else
                {
                    response = webEx.Status.ToString();
                }
                throw;
            }
            catch (Exception)
            {
                if (!isImage)
                {
                    throw new WebException("Network Error", new Exception("Network Failure"), WebExceptionStatus.NameResolutionFailure, null);
                }
                throw;
            }
            finally
            {
                if (webResponse != null)
                {
                    // Closing the response releases its connection for later requests.
                    webResponse.Close();
                    webResponse = null;
                }
                httpWebRequest = null;
            }
            return response;
        }

        /// <summary>
        /// Copies every file in the application data LOGS folder into a freshly emptied LOGS folder
        /// under the download location, newest first, then zips the copies with ZipFolderNFiles.
        /// Directory.GetFiles runs outside the try, so a missing source folder throws to the
        /// caller.
        /// </summary>
        public static string CreateLogFolderAsZIP(string domainFileInfo)
        {
            String pstrSaveToFolder = STR_DEFAULT_DOWNLOAD_LOCATION + LOG_FOLDER;
            DirectoryInfo directoryInfo = new DirectoryInfo(pstrSaveToFolder);
            String lstrSourceBasicFolder = Constant.Path_ApplicationData + LOG_FOLDER;
            String[] lstrFilesList = Directory.GetFiles(lstrSourceBasicFolder, "*.*");
            String lstrZipfilepath = string.Empty;
            int lintIndex = 1;

            try
            {
                // CopyTo is called without overwrite, so a copy already in the folder would throw.
                // Deleting and recreating the folder clears earlier copies. Errors here are
                // swallowed.
                if (System.IO.Directory.Exists(pstrSaveToFolder))
                {
                    directoryInfo.Delete(true);
                }

                System.IO.Directory.CreateDirectory(pstrSaveToFolder);

            }
            catch (Exception ex)
            {

            }

            List<string> logFileList = new List<string>();
            if (lstrFilesList.Length > 0)
            {
                // Sorts paths by last write time, oldest first, then reverses them. For example,
                // a.log (Mon), c.log (Tue), b.log (Wed) becomes b, c, a. Newest first matters
                // because ZipFolderNFiles stops at its size cap and drops what comes after.
                DateTime[] modificationTimes = new DateTime[lstrFilesList.Length];
                for (int i = 0; i < lstrFilesList.Length; i++)
                    modificationTimes[i] = new FileInfo(lstrFilesList[i]).LastWriteTime;
                Array.Sort(modificationTimes, lstrFilesList);
                Array.Reverse(lstrFilesList);
            }
            int checkValue = lstrFilesList.Length + logFileList.Count;

            // Sized for logFileList entries, which take the first slots, followed by the copied
            // log files.
            String[] lstrSourcePath = new String[checkValue];
            lintIndex = 0;
            if (logFileList.Count > 0)
            {
                foreach (var item in logFileList)
                {
                    lstrSourcePath[lintIndex] = item;
                    lintIndex++;
                }
            }

            foreach (String lstrFilePath in lstrFilesList)
            {
                FileInfo FileInfo = new FileInfo(lstrFilePath);
                FileInfo.CopyTo(pstrSaveToFolder + @"\" + FileInfo.Name);

                // The copy's path is recorded, not the source's, so the zip reads the files copied
                // above.
                lstrSourcePath[lintIndex] = STR_DEFAULT_DOWNLOAD_LOCATION + LOG_FOLDER + FileInfo.Name;
                lintIndex++;
            }

            // An empty source folder leaves this array empty, and ZipFolderNFiles then throws when
            // it reads FileList[0].
            lstrZipfilepath = ZipFolderNFiles(lstrSourcePath);
            return lstrZipfilepath;
        }

        /// <summary>
        /// To Combine the Logs and files to one zip file
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public static string ZipFolder(string folderPath)
        {
            // The zip takes its name from the last path segment. For example, C:\data\LOGS becomes
            // LOGS.zip in the download location.
            string pstrFilename = Path.GetFileName(folderPath);
            string lstrZipfilepath = Path.Combine(STR_DEFAULT_DOWNLOAD_LOCATION + "\\", pstrFilename + ".zip");
            ZipFile zf = ZipFile.Create(lstrZipfilepath);
            // SharpZipLib queues changes between BeginUpdate and CommitUpdate and writes them to
            // the archive on commit.
            zf.BeginUpdate();
            String rootFolder = string.Empty;
            rootFolder = folderPath;
            addFolderToZip(zf, rootFolder, lstrZipfilepath);
            zf.CommitUpdate();
            zf.Close();
            return lstrZipfilepath;
        }

        /// <summary>
        /// Combime only Set of Files part to zip file
        /// </summary>
        /// <param name="FileList"></param>
        /// <returns></returns>
        public static string ZipFolderNFiles(String[] FileList)
        {
            // Reading FileList[0] means an empty array throws before any zip is created. The value
            // is worked out again for each entry in the loop.
            bool pblnIsItDir = (File.GetAttributes(FileList[0]) & FileAttributes.Directory)
       == FileAttributes.Directory;

            var pstrCurrentDate = DateTime.Now;
            // The name is the short app name, "_logs_", today's date as MM-dd-yyyy and the
            // culture's long time with ':' and ' ' turned into '_'. For example, the time 10:05:33
            // AM becomes 10_05_33_AM.
            string pstrFilename = Constant.AppName_ShortForm + "_logs_" + DateTime.Today.ToString("MM-dd-yyyy") + "_" + pstrCurrentDate.ToLongTimeString().Replace(":", "_").Replace(" ", "_") + ".zip";
            String lstrZipfilepath = Path.Combine(STR_DEFAULT_DOWNLOAD_LOCATION, pstrFilename);

            // A zip made within the same second has the same name, so it is replaced.
            if (File.Exists(lstrZipfilepath))
            {
                File.Delete(lstrZipfilepath);
            }

            ZipFile zf = null;
            string rootFolder = string.Empty;
            FileInfo fileInfo = new FileInfo(lstrZipfilepath);
            for (int j = 0; j < FileList.Length; j++)
            {
                if (zf == null)
                {
                    zf = ZipFile.Create(lstrZipfilepath);
                }
                // Committing after each entry writes it to disk, so the archive size can be
                // checked after every addition.
                zf.BeginUpdate();

                pblnIsItDir = (File.GetAttributes(FileList[j]) & FileAttributes.Directory)
        == FileAttributes.Directory;
                if (pblnIsItDir)
                {
                    // Uses the directory's parent as root, so entries keep the directory's own
                    // name. For example, C:\a\logs gives entries under \logs\.
                    rootFolder = FileList[j].Substring(0, FileList[j].LastIndexOf("\\"));
                    addFolderToZip(zf, rootFolder, FileList[j]);
                }
                else
                {
                    String lstrFileName = Path.GetFileName(FileList[j]);
                    // Plain files go in flat, named by file name only.
                    zf.Add(FileList[j], lstrFileName);
                }
                zf.CommitUpdate();
                fileInfo = new FileInfo(lstrZipfilepath);
                // Cap of 7000000 bytes on the compressed archive. If the entry just added pushes
                // it over, that entry is deleted by file name and the loop stops, dropping all
                // remaining (older) files. For example, 6.8 MB plus a 0.5 MB entry gives 7.3 MB,
                // so that entry is removed.
                if (fileInfo.Length > 7000000)
                {
                    String lstrFileName = FileList[j].Substring(FileList[j].LastIndexOf("\\") + 1); 
                    zf.BeginUpdate();
                    zf.Delete(lstrFileName);
                    zf.CommitUpdate();
                    break;
                }
            }
            zf.Close();
            return lstrZipfilepath;
        }

        public static string ZipFolderNFilesWithList(List<String> FileList)
        {
            // An empty list, or an empty first entry, throws here before the empty-name skip below
            // can apply.
            bool pblnIsItDir = (File.GetAttributes(FileList[0]) & FileAttributes.Directory) == FileAttributes.Directory;
            string lstrFilename = "logs.zip";
            // A fixed name, so each call replaces the previous logs.zip.
            String lstrZipfilepath = Path.Combine(STR_DEFAULT_DOWNLOAD_LOCATION, lstrFilename);

            if (File.Exists(lstrZipfilepath))
            {
                File.Delete(lstrZipfilepath);
            }

            ZipFile lobjZipFile = ZipFile.Create(lstrZipfilepath);
            string rootFolder = string.Empty;
            // All entries are committed in one update, and no size cap applies here.
            lobjZipFile.BeginUpdate();
            foreach (string pstrFileName in FileList)
            {
                if (pstrFileName == string.Empty)
                    continue;
                pblnIsItDir = (File.GetAttributes(pstrFileName) & FileAttributes.Directory) == FileAttributes.Directory;
                if (pblnIsItDir)
                {
                    rootFolder = pstrFileName.Substring(0, pstrFileName.LastIndexOf("\\"));
                    addFolderToZip(lobjZipFile, rootFolder, pstrFileName);
                }
                else
                {
                    string lstrFileName = Path.GetFileName(pstrFileName);
                    lobjZipFile.Add(pstrFileName, lstrFileName);
                }
            }
            lobjZipFile.CommitUpdate();
            lobjZipFile.Close();
            return lstrZipfilepath;
        }

        /// <summary>
        /// part of Zip Method for ZipFolder 
        /// </summary>
        /// <param name="f"></param>
        /// <param name="root"></param>
        /// <param name="folder"></param>
        public static void addFolderToZip(ZipFile f, String root, String folder)
        {
            // root must be a prefix of folder. The remainder is the entry path; for example, root
            // C:\a with folder C:\a\logs\old gives \logs\old. When folder equals root, the
            // remainder is empty and no directory entry is added.
            String relativePath = folder.Substring(root.Length);

            if (relativePath.Length > 0)
            {
                f.AddDirectory(relativePath);
            }


            //add files
            foreach (String file in Directory.GetFiles(folder))
            {
                // Files keep their path relative to root, so the archive mirrors the folder tree.
                relativePath = file.Substring(root.Length);
                f.Add(file, relativePath);
            }

            //add sub folders: recursion involved
            foreach (String subFolder in Directory.GetDirectories(folder))
            {
                // The same root is passed down, so nested entries stay relative to the top folder
                // rather than to each subfolder.
                addFolderToZip(f, root, subFolder);
            }
        }
        #endregion
    }
}
