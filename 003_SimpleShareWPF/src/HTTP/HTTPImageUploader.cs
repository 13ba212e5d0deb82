/*
 * Uploads one file as a multipart/form-data POST and reports progress and the final outcome
 * through the events object. UploadImage stores its arguments in fields and calls RequestCallback,
 * which hands them to upload. upload builds the body and writes it to the request stream in
 * 4096-byte chunks, raising a progress event after each one. It then starts an asynchronous wait
 * whose result arrives in GetResponseCallback. The failure paths and GetResponseCallback report
 * their outcome through NotifyHTTPUploadRequestComplete, which packs the flags, text and code into
 * an ImageUploadEventArgs, while the request in flight is kept in wr so AbortHTTPRequest can
 * cancel it.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.IO;
using System.Windows;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Notification;

namespace SimpleShareWPF.HTTP
{
    public class HTTPImageUploader
    {
        private string fileName;
        private string contentType;
        private string name;
        private string url;
        private HttpWebRequest httpRequest;
        private HTTPHandler httpHandler;
        /// <summary>
        /// Set by upload when the request is created and reset to null after a WebException or when
        /// RequestCallback catches an exception; AbortHTTPRequest and the response-wait step both
        /// act only when it is non-null.
        /// </summary>
        private HttpWebRequest wr = null;
        /// <summary>
        /// Subscribers receive progress and completion through this object; it is created in the
        /// constructor, before any upload can raise events.
        /// </summary>
        public HTTPNotificationEvents events;



        public HTTPImageUploader()
        {
            events = new HTTPNotificationEvents();
        }

        /// <summary>
        /// Abort Http Request
        /// </summary>
        public void AbortHTTPRequest()
        {
            // Copying wr into a local means the null check and Abort use the same reference even
            // if another path sets wr to null in between.
            HttpWebRequest request = wr;
            if (request != null)
                request.Abort();
        }

        /// <summary>
        /// Uploads the image.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="name">The name.</param>
        /// <param name="contentType">Type of the content.</param>
        public void UploadImage(string url, string filename, string name, string contentType)
        {
            Console.WriteLine(url);
            try
            {
                // RequestCallback reads these fields rather than parameters, so they must be set
                // before it runs; a second call on the same instance overwrites them.
                this.fileName = filename;
                this.contentType = contentType;
                this.name = name;
                this.url = url;
                RequestCallback();
            }
            catch (Exception ex)
            {
                String str = ex.Message;
                httpHandler.NotifyHTTPRequestComplete(true, ex.Message, null, false);
                str += " ";
            }
        }

        /// <summary>
        /// Request callback.
        /// </summary>
        private void RequestCallback()
        {
            try
            {
                // Arguments go in positional order, so fileName becomes upload's imagename (used
                // in the form headers) and name becomes imagepath, the file that is opened and
                // sent.
                upload(url, fileName, name, contentType);
            }
            catch (Exception ex)
            {
                // Only exceptions that escape upload land here; the request is aborted and
                // dropped, and this branch raises no completion event.
                if (wr != null)
                {
                    wr.Abort();
                    wr = null;
                }
            }
        }

        /// <summary>
        /// Get HTTP Response Callback.
        /// </summary>
        private void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            // The defaults describe a success; the branches below overwrite them before the single
            // notification at the end.
            bool isError = false;
            bool isMSError = false;
            int errorCode = 200;
            String httpResponse = string.Empty;
            try
            {
                HttpWebRequest httprequest = (HttpWebRequest)asynchronousResult.AsyncState;
                HttpWebResponse httpresponse = httprequest.EndGetResponse(asynchronousResult) as HttpWebResponse;
                // A server can signal failure in an MSResponse header even with status 200; only a
                // value equal to "Failure" sets isMSError, and isError stays false in that case.
                string msresponse = httpresponse.Headers["MSResponse"];
                if (httpresponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream = httpresponse.GetResponseStream();
                    StreamReader sr = new StreamReader(stream);
                    httpResponse = sr.ReadToEnd();
                    stream.Close();
                    sr.Close();
                    if (msresponse != null)
                    {
                        if (msresponse.CompareTo("Failure") == 0)
                            isMSError = true;
                    }
                }
                else
                {
                    isError = true;
                    httpResponse = httpresponse.StatusDescription;
                }
                // The numeric status, for example 200 for OK, becomes the code passed on to
                // listeners.
                errorCode = (int)httpresponse.StatusCode;
                httpresponse.Close();
            }
            catch (Exception ex)
            {
                // Any failure while ending the request or reading the body is reported as code -1,
                // with the exception message as the text.
                errorCode = -1;
                isError = true;
                httpResponse = ex.Message;
            }
            Console.WriteLine(httpResponse);
            NotifyHTTPUploadRequestComplete(isError, httpResponse, isMSError, errorCode);
        }

        /// <summary>
        /// Notifies the completion of HTTP Upload Request.
        /// </summary>
        /// <param name="IsError">if set to <c>true</c> if error has occured.</param>
        /// <param name="httpResponse">The HTTP response.</param>
        /// <param name="IsMsError">if set to <c>true</c> if ms error has occured.</param>
        /// <param name="errorCode">The error code.</param>
        private void NotifyHTTPUploadRequestComplete(Boolean IsError, String httpResponse, Boolean IsMsError, int errorCode)
        {
            try
            {
                ImageUploadEventArgs e = new ImageUploadEventArgs();
                e.httpResponse = httpResponse;
                e.IsError = IsError;
                e.IsMSError = IsMsError;
                e.errorCode = errorCode;
                // The event is raised on whatever thread calls this method, which for
                // GetResponseCallback is the thread the asynchronous response completes on;
                // exceptions from handlers are only written to the console.
                events.OnNotifyImageUploadStateChange(this, e);
            }
            catch (Exception ex)
            {
                String str = ex.Message;
                Console.WriteLine(str + ex.StackTrace);
                str += " ";
            }
        }

        /// <summary>
        /// The second argument is used only in the form headers and the third is the path read from
        /// disk. Failures before the response wait are reported at once with code 0, or with
        /// ThreadAbortErrorCode for listed thread messages. Otherwise the result arrives later
        /// through GetResponseCallback.
        /// </summary>
        public void upload(string url, string imagename, string imagepath, string finalType)
        {
            Utilityhelper.WriteToLogFile("Debug Request Upload URL = " + url+ "imagename = " + imagename + "imagepath = " + imagepath, Constant.Constant.ENABLEDEBUGLOGS, false, Utilityhelper.LogType.Info);
            // Cleaning happens after logging, so the log shows the name as it was passed in.
            imagename = Utilityhelper.RemoveSpecialCharacters(imagename);
            FileStream filestream = null;
            Stream reqStream = null;
            WebResponse wresponse = null;
            String httpresponse = String.Empty;
            // IsError starts true and nothing in this method sets it false, so the chunk loop runs
            // until the file is exhausted and the closing boundary is always written.
            Boolean IsError = true;
            long comtentlength = 0;
            long dataread = 0;
            long[] lngTotalFileSize = new long[2];

            string response = String.Empty;
            try
            {
                long requestlength = 0;

                // A boundary built from the current tick count in hex is unlikely to occur inside
                // the image bytes.
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
                byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
                String format = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                // A fixed text field, abc=abc-val, is sent as the first part, before the file
                // part.
                String formitem = string.Format(format, "abc", "abc-val");
                byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);

                String headerformat = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
                // The cleaned image name serves both as the form field name and as the reported
                // filename.
                string header = string.Format(headerformat, imagename, imagename, finalType);
                byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
                byte[] endBoundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

                filestream = new FileStream(imagepath, FileMode.Open, FileAccess.Read);
                requestlength = requestlength + boundarybytes.Length;
                requestlength = requestlength + formitembytes.Length;
                requestlength = requestlength + boundarybytes.Length;
                requestlength = requestlength + headerbytes.Length;
                requestlength = requestlength + filestream.Length;
                requestlength = requestlength + endBoundaryBytes.Length;
                url = Utilityhelper.RemoveSpecialCharacters(url);
                wr = (HttpWebRequest)HttpWebRequest.Create(url);
                // With write buffering off the body streams straight to the connection, so
                // ContentLength must be set before GetRequestStream and must match the bytes
                // written exactly.
                wr.AllowWriteStreamBuffering = false;
                wr.ContentType = "multipart/form-data; boundary=" + boundary;
                wr.ContentLength = requestlength;
                wr.Method = "POST";
                wr.KeepAlive = true;
                // Both the request and write timeouts use int.MaxValue, so a large or slow upload
                // is not cut off by the default limits.
                wr.Timeout = int.MaxValue;
                AppConfig config = AppConfig.GetInstance();

                // The proxy is replaced only when the settings supply one; otherwise the request
                // keeps its default proxy.
                IWebProxy proxy=Utilityhelper.GetProxyFromSettings();
                if (proxy != null)
                {
                    wr.Proxy = proxy;
                }
                using (reqStream = wr.GetRequestStream())
                {
                    reqStream.WriteTimeout = int.MaxValue;
                    reqStream.Write(boundarybytes, 0, boundarybytes.Length);

                    reqStream.Write(formitembytes, 0, formitembytes.Length);

                    reqStream.Write(boundarybytes, 0, boundarybytes.Length);
                    reqStream.Write(headerbytes, 0, headerbytes.Length);
                    int bytesRead = 0;
                    byte[] buffer = new byte[4096];

                    comtentlength = wr.ContentLength;
                    lngTotalFileSize[0] = comtentlength;

                    // comtentlength is the whole request length, but dataread counts only file
                    // bytes. In the example above the last progress event is therefore 1,000,000
                    // of 1,000,299; the clamp keeps the count from passing the total.
                    while ((bytesRead = filestream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        if (!IsError)
                            break;//if httpbreak request is generated then break
                        dataread += bytesRead;
                        reqStream.Write(buffer, 0, bytesRead);
                        if (dataread > comtentlength)
                            dataread = comtentlength;

                        lngTotalFileSize[1] = dataread;
                        NotifyHTTPProgressBarUpdate(dataread, comtentlength);
                    }
                    filestream.Close();
                    if (IsError)
                    {
                        reqStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
                        reqStream.Close();
                    }
                }
            }
            catch (WebException webex)
            {
                
                // On a WebException the request is aborted. If the server sent a body, its text
                // becomes the message; otherwise the status name is used, such as ConnectFailure.
                // When isNoProxySelected is true, the CheckProxy text is appended.
                if (wr != null)
                    wr.Abort();
                Utilityhelper.WriteToLogFile("Upload Fail 1 " + webex.Message, true, true, Utilityhelper.LogType.Error);
                Utilityhelper.PrintStackStrace();
                
                StreamReader st;
                AppConfig config = AppConfig.GetInstance();
                if (webex.Response != null)
                {
                    st = new StreamReader(webex.Response.GetResponseStream());
                    
                    if (!config.isNoProxySelected)
                    {
                        response = st.ReadToEnd();
                    }
                    else
                    {
                        response = st.ReadToEnd() + ". " + Constant.Constant.CheckProxy;
                    }
                }
                else
                {
                    if (!config.isNoProxySelected)
                    {
                        response = webex.Status.ToString();
                    }
                    else
                    {
                        response = webex.Status.ToString() + ". " + Constant.Constant.CheckProxy;
                    }
                }
                TrackingHelper.TrackEvent("HTTP UPLOAD", Constant.Constant.ERROREVENTS, Constant.Constant.FAILED);
                NotifyHTTPUploadRequestComplete(true, response, false, 0);
                // Clearing wr keeps the response wait below from starting for this failed upload.
                wr = null;
            }
            catch (Exception ex)
            {
                if (wr != null)
                    wr.Abort();
                Utilityhelper.WriteToLogFile("Upload Fail 2 " + ex.Message, true, true, Utilityhelper.LogType.Error);
                Utilityhelper.PrintStackStrace();

                TrackingHelper.TrackEvent("HTTP UPLOAD", Constant.Constant.ERROREVENTS, Constant.Constant.FAILED);
                String msg = ex.Message;
                // Messages listed in ThreadExceptionMessages are passed on with
                // ThreadAbortErrorCode and all others with code 0, so listeners can tell them
                // apart by code.
                if (Constant.Constant.ThreadExceptionMessages.Contains(msg))
                {
                    NotifyHTTPUploadRequestComplete(true, msg, false, Constant.Constant.ThreadAbortErrorCode);
                }
                else
                {
                    NotifyHTTPUploadRequestComplete(true, msg, false, 0);
                }
                msg += " ";
            }
            finally
            {
                // Runs on success and failure alike; the file and request stream may already have
                // been closed by the loop and the using block.
                if (filestream != null)
                    filestream.Close();

                if (reqStream != null)
                {
                    reqStream.Flush();
                    reqStream.Close();
                }
            }

            try
            {
                // GetResponseCallback receives wr as its AsyncState and raises the final event; a
                // failure to start the wait is reported with code -2.
                if (wr != null)
                {
                    wr.BeginGetResponse(new AsyncCallback(GetResponseCallback), wr);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Upload Fail 3 " + ex.Message, true, true, Utilityhelper.LogType.Error);
                Utilityhelper.PrintStackStrace();

                TrackingHelper.TrackEvent("HTTP UPLOAD", Constant.Constant.ERROREVENTS, Constant.Constant.FAILED);
                NotifyHTTPUploadRequestComplete(true, ex.Message, false, -2);
            }
        }


        /// <summary>
        /// Notifies the #Http request progress bar update.
        /// </summary>
        /// <param name="mlngBytesUploaded">The MLNG bytes uploaded.</param>
        /// <param name="llngContentLength">Length of the LLNG content.</param>
        private void NotifyHTTPProgressBarUpdate(Int64 mlngBytesUploaded, Int64 llngContentLength)
        {
            try{
                // data[0] carries the bytes sent and data[1] the total, in that order.
                ProgressbarUpdateEventArgs e=new ProgressbarUpdateEventArgs();
                e.data[0] = mlngBytesUploaded;
                e.data[1] = llngContentLength;
                events.OnNotifyProgressBarChanged(this, e);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }

    }
}
