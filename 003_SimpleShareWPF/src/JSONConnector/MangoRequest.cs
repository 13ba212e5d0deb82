/*
 * Performs the raw HTTP exchanges for the connector: plain text requests, requests that return an
 * open response stream with a status, version and length, and streamed multipart uploads with
 * progress. Requests take their proxy from application settings. The stream and upload requests
 * carry an optional single cookie scoped to the server URL and use Int32.MaxValue millisecond
 * timeouts, about 24.8 days. On a WebException, the error body, or the status name when there is
 * none, is copied into the caller's response string before rethrowing. MangoRequestWrapper creates
 * one instance per request after its connectivity check.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace JSONConnector
{
    public class MangoRequest
    {
        private const string GET_METHOD = "GET";
        private const string POST_METHOD = "POST";
        private const string COOKIE_HEADER = "Set-Cookie";
        private string mstrServerURL;
        private string mstrRequestURL;

        [System.Runtime.InteropServices.DllImport("wininet.dll")]
        private static extern bool InternetCheckConnection(string url, int flag, int ReservedValue);
        public FenroDorJsonConnector mobjConnector = null;

        private static string lstrWindowsSetting = "WindowsSetting";
        private static string lstrManualSetting = "ManualSetting";

        public MangoRequest(string pstrServerURL, string pstrRequestURL, FenroDorJsonConnector mobjConnector)
        {
            ServerURL = pstrServerURL;
            RequestURL = pstrRequestURL;
            this.mobjConnector = mobjConnector;
        }

        public string ServerURL
        {
            get { return mstrServerURL; }
            set { mstrServerURL = value; }
        }

        public string RequestURL
        {
            get { return mstrRequestURL; }
            set { mstrRequestURL = value; }
        }

        private static void SetCertificateValidationCallback()
        {
            // This replaces the process-wide ServicePointManager protocol setting with TLS 1.2
            // alone, which affects every later HttpWebRequest in the application, not just this
            // instance's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Sends one request and reads the whole body as text, with no cookie and the default
        /// timeout. Any failure sets isError and leaves pstrResponse empty, because the text is
        /// assigned only after the full read succeeds.
        /// </summary>
        public void GetResponse(string pstrRequestMethod, string pstrRequestText, out string pstrResponse, out bool isError)
        {
            pstrResponse = string.Empty;
            isError = false;
            try
            {
                HttpWebRequest lobjRequest = (HttpWebRequest)WebRequest.Create(RequestURL);
                lobjRequest.Proxy = SimpleShareWPF.Helpers.Utilityhelper.GetProxyFromSettings();
                lobjRequest.Method = pstrRequestMethod;
                // A body is written only for non-GET methods that have text to send.
                if (pstrRequestMethod != GET_METHOD && !string.IsNullOrEmpty(pstrRequestText))
                {
                    using (StreamWriter lobjWriter = new StreamWriter(lobjRequest.GetRequestStream()))
                    {
                        lobjWriter.Write(pstrRequestText);
                    }
                }
                using (HttpWebResponse lobjMangoResponse = (HttpWebResponse)lobjRequest.GetResponse())
                {
                    if (lobjMangoResponse != null)
                    {
                        using (StreamReader lobjReader = new StreamReader(lobjMangoResponse.GetResponseStream()))
                        {
                            pstrResponse = lobjReader.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                isError = true;
            }
        }

        /// <summary>
        /// Inflates a gzip stream in 4096-byte chunks into memory and decodes the result as UTF-8.
        /// On any error the result is empty, and the input stream is closed in every case.
        /// </summary>
        private string DecompressStream(Stream pobjResponseStream)
        {
            string lstrResult = string.Empty;
            try
            {
                using (GZipStream lobjGZipStream = new GZipStream(pobjResponseStream, CompressionMode.Decompress))
                {
                    byte[] lstrBuffer = new byte[4096];
                    using (MemoryStream lobjMemoryStream = new MemoryStream())
                    {
                        int lstrSize = 0;
                        do
                        {
                            lstrSize = lobjGZipStream.Read(lstrBuffer, 0, 4096);
                            if (lstrSize > 0)
                            {
                                lobjMemoryStream.Write(lstrBuffer, 0, lstrSize);
                            }
                        } while (lstrSize > 0);
                        lstrResult = System.Text.Encoding.UTF8.GetString(lobjMemoryStream.ToArray());
                    }
                }
            }
            catch (Exception)
            { }
            finally { pobjResponseStream.Close(); }
            return lstrResult;
        }

        public Stream GetResponseStream(string pstrRequestMethod, string pstrRequestText, string pstrCookie,
            out int pintStatus, ref string pstrResponse, out long plngContentLength)
        {
            int lstrcurVersion;
            return GetResponseStream(pstrRequestMethod, pstrRequestText, pstrCookie, out pintStatus, out lstrcurVersion, ref pstrResponse, out plngContentLength);
        }

        /// <summary>
        /// Returns the open response stream on success and leaves closing it to the caller;
        /// pstrResponse is cleared then. A WebException during sending or receiving is rethrown
        /// after filling pstrResponse. Other exceptions in the send phase are swallowed, while
        /// those in the receive phase return null with the message in pstrResponse.
        /// </summary>
        public Stream GetResponseStream(string pstrRequestMethod, string pstrRequestText, string pstrCookie,
            out int pintStatus, out int pintCurrentVersion, ref string pstrResponse, out long plngtContentLength)
        {
            string lstrResponse = string.Empty;
            HttpWebRequest lobjRequest;
            // A null request text would throw at the GetByteCount line below, outside any try
            // block, so callers pass string.Empty when there is no body.
            lobjRequest = (HttpWebRequest)WebRequest.Create(RequestURL);
            lobjRequest.Method = pstrRequestMethod;
            // The length is counted in UTF-8 bytes, matching what the StreamWriter below writes.
            lobjRequest.ContentLength = Encoding.UTF8.GetByteCount(pstrRequestText);

            StreamWriter lobjWriter = null;
            HttpWebResponse lobjResponse;
            DateTime lstartdate = new DateTime();
            DateTime lendDate = new DateTime();

            lobjRequest.Proxy = SimpleShareWPF.Helpers.Utilityhelper.GetProxyFromSettings();
            // Int32.MaxValue milliseconds is about 24.8 days, so a slow transfer is effectively
            // never timed out.
            lobjRequest.Timeout = Int32.MaxValue;

            // Sets the global Cookie Container
            if (pstrCookie != string.Empty)
                SetCookie(lobjRequest, pstrCookie);

            if (pstrRequestMethod != GET_METHOD)
            {
                try
                {
                    // Getting the request stream opens the connection. A failure here is a
                    // WebException whose error body, if any, is copied to pstrResponse before
                    // rethrowing.
                    lobjWriter = new StreamWriter(lobjRequest.GetRequestStream());

                    if (lobjWriter != null)
                    {
                        lobjWriter.Write(pstrRequestText);
                    }
                }
                catch (WebException webex)
                {
                    pintStatus = -1;
                    pintCurrentVersion = -1;
                    if (webex.Response != null)
                    {                        
                        StreamReader lobjReader =
                                new StreamReader(webex.Response.GetResponseStream());

                        pstrResponse = lobjReader.ReadToEnd();
                    }
                    else
                    {                        
                        pstrResponse = webex.ToString();
                    }

                    plngtContentLength = 0;
                    throw;
                }
                catch (Exception)
                { plngtContentLength = 0; }
                finally
                {
                    if (lobjWriter != null)
                    {
                        // Flushing and closing the writer completes the request body, which must
                        // happen before GetResponse below.
                        lobjWriter.Flush();
                        lobjWriter.Close();
                    }
                }
            }

            try
            {
                if (lobjRequest != null)
                {

                    // time measurement starts
                    lstartdate = DateTime.Now;
                    // GetResponse throws WebException for error status codes, so those reach the
                    // catch below rather than the non-OK branch.
                    lobjResponse = (HttpWebResponse)lobjRequest.GetResponse();
                    lendDate = DateTime.Now;
                    // time measurement stops

                    if (lobjRequest.HaveResponse)
                    {
                        if (lobjResponse != null)
                        {
                            // Only 200 counts as success. Another non-error status still returns
                            // the stream, but with ERROR status and the not-changed version code.
                            if (lobjResponse.StatusCode == HttpStatusCode.OK)
                            {
                                pintStatus = (int)PsStatus.SUCCESS;
                                pintCurrentVersion = -1;

                                // The version is read from the final response URI, after any
                                // redirects, by splitting on &. For example,
                                // ?id=7&file_version_no=3 yields 3; without the parameter the
                                // version stays -1.
                                string[] lstrArray = lobjResponse.ResponseUri.ToString().Trim().Split('&');

                                for (int l = 0; l < lstrArray.Length; l++)
                                {
                                    if (lstrArray[l].ToString().Contains("file_version_no="))
                                    {
                                        // A non-numeric value makes Convert.ToInt32 throw
                                        // FormatException, which the general catch below turns
                                        // into a null stream with status -1.
                                        pintCurrentVersion = Convert.ToInt32(lstrArray[l].ToString().Replace("file_version_no=", ""));
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                pintStatus = (int)PsStatus.ERROR;
                                pintCurrentVersion = (int)PsStatus.VERSION_NOT_CHANGED;
                            }

                            // ContentLength is -1 when the server sends no Content-Length header.
                            plngtContentLength = lobjResponse.ContentLength;
                            pstrResponse = string.Empty;
                            return lobjResponse.GetResponseStream();
                        }
                    }                    
                }
            }
            catch (WebException webex)
            {
                pintStatus = -1;
                pintCurrentVersion = -1;
                // A server error page, such as a 404 body, is read into pstrResponse; when there
                // is no response, the full exception text is used.
                if (webex.Response != null)
                {
                    StreamReader lobjReader =
                        new StreamReader(webex.Response.GetResponseStream());

                    pstrResponse = lobjReader.ReadToEnd();
                }
                else
                {
                    pstrResponse = webex.ToString();
                }
                plngtContentLength = 0;
                throw;
            }
            catch (Exception ex)
            {
                pintStatus = -1;
                pintCurrentVersion = -1;
                pstrResponse = ex.Message;
                plngtContentLength = 0;
                return null;
            }

            // Reached when no response was recorded; status -1 and a null stream tell the caller
            // nothing was received.
            pintCurrentVersion = -1;
            pintStatus = -1;
            plngtContentLength = 0;
            return null;
        }

        // Sets Global cookies
        private void SetCookie(HttpWebRequest pobjRequest, string pstrCookie)
        {
            try
            {
                CookieContainer co = new CookieContainer();
                // Splits at the first =, so SID=a=b gives name SID and value a=b. The cookie is
                // scoped to ServerURL, so it goes with the request only when RequestURL falls
                // under that host. Without an = sign, Substring throws and the request is sent
                // with no cookie.
                co.Add(new Uri(ServerURL), new Cookie(pstrCookie.Substring(0, pstrCookie.IndexOf("=")), pstrCookie.Substring(pstrCookie.IndexOf("=") + 1)));
                pobjRequest.CookieContainer = co;
            }
            catch (Exception)
            { }
            finally
            { }
        }

        // Gets Cookies from response
        private string ReadCookie(HttpWebResponse pobjResponse)
        {
            try
            {
                // Returns the Set-Cookie header up to its first semicolon, so SID=abc; Path=/
                // gives SID=abc. With no header or no semicolon, the exception is swallowed and
                // the result is empty.
                return pobjResponse.Headers[COOKIE_HEADER].Substring(0,
                    pobjResponse.Headers[COOKIE_HEADER].IndexOf(";")).Trim();
            }
            catch (Exception)
            { return string.Empty; }
            finally
            { }
        }

        #region Compose and upload

        /// <summary>
        /// A function which posts the file to the server as multipart/form-data, reporting progress to the background worker,
        /// and returns the server's response.
        /// </summary>
        public string HttpUploadFile(string file, string pstrHeaderFileName, string paramName,
            string contentType, string pstrCookie, ref string pstrResponse, ref System.ComponentModel.BackgroundWorker pobjBackgroundWorker)
        {
            FileStream lobjInputFileStream = null;
            Stream lobjRequestStream = null;
            HttpWebRequest lobjInitRequest = null;
            WebResponse lobjInitResponse = null;
            string input = string.Empty;
            bool status = true;
            long totalUploadSize = 0;
            long totalDownloadedbytes = 0;
            long[] totalbytes = new long[2];

            try
            {
                long contentLength = 0;
                // The boundary suffix is the current tick count in hexadecimal, so successive
                // requests get different boundaries.
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

                byte[] boundaryBytes =
                    System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

                string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                // A fixed text field named abc with value abc-val is sent ahead of the file part.
                string formitem = string.Format(formdataTemplate, "abc", "abc-val");
                byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);



                string headerTemplate =
                    "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
                    "Content-Type: {2}\r\n\r\n";

                string header = string.Format(
                    headerTemplate,
                    paramName,
                    pstrHeaderFileName,
                    contentType);

                byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);

                byte[] endBoundaryBytes =
                    System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

                lobjInputFileStream = new FileStream(file, FileMode.Open, FileAccess.Read);

                // The length is the exact sum of the parts written below, in the same order. With
                // AllowWriteStreamBuffering off, HttpWebRequest rejects writing more bytes than
                // ContentLength or closing with fewer, so any change to the parts must be mirrored
                // here.
                contentLength += boundaryBytes.Length;
                contentLength += formitembytes.Length;
                contentLength += boundaryBytes.Length;
                contentLength += headerbytes.Length;
                contentLength += lobjInputFileStream.Length;
                contentLength += endBoundaryBytes.Length;

                lobjInitRequest = (HttpWebRequest)WebRequest.Create(mstrRequestURL);

                // Without write buffering, the file streams straight to the connection instead of
                // being held in memory first.
                lobjInitRequest.AllowWriteStreamBuffering = false;
                lobjInitRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                lobjInitRequest.ContentLength = (long)contentLength;
                lobjInitRequest.Method = POST_METHOD;
                lobjInitRequest.KeepAlive = true;
                lobjInitRequest.Proxy = SimpleShareWPF.Helpers.Utilityhelper.GetProxyFromSettings();

                lobjInitRequest.Timeout = Int32.MaxValue;

                if (pstrCookie != string.Empty)
                    SetCookie(lobjInitRequest, pstrCookie);

                // Getting the request stream sends the headers, so the cookie and length must
                // already be set.
                lobjRequestStream = lobjInitRequest.GetRequestStream();
                lobjRequestStream.WriteTimeout = Int32.MaxValue;

                lobjRequestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                lobjRequestStream.Write(formitembytes, 0, formitembytes.Length);
                lobjRequestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                lobjRequestStream.Write(headerbytes, 0, headerbytes.Length);

                int bytesWritten = 0;
                byte[] buffer = new byte[8192];

                // Progress divides file bytes sent by the whole body length, framing included. For
                // example, a 10000-byte file with 500 bytes of framing reports 100*10000/10500 =
                // 95 after the last chunk, and the explicit 100 follows the loop. The divisor is
                // never zero, because framing is counted even for an empty file.
                totalUploadSize = lobjInitRequest.ContentLength;
                totalbytes[0] = totalUploadSize;

                while ((bytesWritten = lobjInputFileStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    totalDownloadedbytes = totalDownloadedbytes + bytesWritten;
                    lobjRequestStream.Write(buffer, 0, bytesWritten);
                    if (totalDownloadedbytes > totalUploadSize)
                        totalDownloadedbytes = totalUploadSize;

                    totalbytes[1] = totalDownloadedbytes;
                    if (pobjBackgroundWorker != null)
                    {
                        if (!pobjBackgroundWorker.CancellationPending)
                        {
                            if (pobjBackgroundWorker.WorkerReportsProgress)
                                pobjBackgroundWorker.ReportProgress(Convert.ToInt32(100 * totalDownloadedbytes / totalUploadSize), totalbytes);
                        }
                        else
                        {
                            // On cancellation the file is closed and a plain Exception is thrown;
                            // the general catch puts Operation Cancelled in pstrResponse and
                            // rethrows.
                            if (lobjInputFileStream != null)
                            {
                                lobjInputFileStream.Close();
                                lobjInputFileStream = null;
                            }
                            throw new Exception("Operation Cancelled");
                        }
                    }
                }

                if (pobjBackgroundWorker != null && !pobjBackgroundWorker.CancellationPending)
                {
                    if (pobjBackgroundWorker.WorkerReportsProgress)
                        pobjBackgroundWorker.ReportProgress(100, totalbytes);
                }

                lobjInputFileStream.Close();

                if (status)
                {
                    // Writing the closing boundary brings the body to exactly ContentLength bytes
                    // before the stream is closed.
                    lobjRequestStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
                    lobjRequestStream.Close();
                }

                else throw new WebException("Network Error", new Exception("Network Failure"), WebExceptionStatus.NameResolutionFailure, null);
            }
            catch (WebException webex)
            {
                // With no response, the status name, such as Timeout or RequestCanceled, goes into
                // pstrResponse, which MangoRequestWrapper upper-cases to pick a message box.
                if (webex.Response != null)
                {
                    StreamReader lobjReader =
                        new StreamReader(webex.Response.GetResponseStream());

                    pstrResponse = lobjReader.ReadToEnd();
                }
                else
                {
                    pstrResponse = webex.Status.ToString();
                }

                throw;
            }
            catch (Exception iex)
            {
                pstrResponse = iex.Message;

                throw;
            }
            finally
            {
                if (lobjInputFileStream != null)
                    lobjInputFileStream.Close();

                // Close errors are ignored here, for example when an exception cut the body short,
                // so the original exception keeps propagating.
                if (lobjRequestStream != null)
                {
                    try
                    {
                        lobjRequestStream.Flush();
                        lobjRequestStream.Close();
                    }
                    catch (Exception)
                    { }
                }
            }


            try
            {
                // The server's reply is read only after the body is complete, and it is returned
                // to the caller as text.
                lobjInitResponse = (HttpWebResponse)lobjInitRequest.GetResponse();
                if (lobjInitRequest != null && lobjInitRequest.HaveResponse)
                {
                    if (lobjInitResponse != null)
                    {
                        using (StreamReader lobjReader =
                                    new StreamReader(lobjInitResponse.GetResponseStream()))
                        {
                            input = lobjReader.ReadToEnd();
                            lobjReader.Close();
                        }
                    }
                }
            }
            catch (WebException webex)
            {
                // Same capture as in the send phase: the error body or the status name, then
                // rethrow.
                if (webex.Response != null)
                {
                    StreamReader lobjReader =
                        new StreamReader(webex.Response.GetResponseStream());

                    pstrResponse = lobjReader.ReadToEnd();
                }
                else
                {
                    pstrResponse = webex.Status.ToString();
                }

                throw;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // The response is closed whether reading succeeded or failed.
                if (lobjInitResponse != null)
                {
                    lobjInitResponse.Close();

                    lobjInitResponse = null;
                }

                lobjInitRequest = null;
            }

            return input;
        }
        #endregion compose and upload



    }

}
