using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
namespace JSONConnector
{
    public class MangoRequestWrapper
    {
        private string mstrServerURL;
        private string mstrRequestURL;
        private bool mblnIsTimerRequest;

        //This is used to inform which form has used this connection
        public string mstrFormName = string.Empty;
        public FenroDorJsonConnector mobjConnector;
        /// <summary>
        /// Static and shared by every instance. Both flags start false, so requests are refused
        /// until they are set.
        /// </summary>
        public static bool mblnIsNetWorkConnected = false;
        public static bool mblnIsOnlineMode = false;

        //To check the repository mode(For Logs)
        public bool isRepositoryCall = false;

        public MangoRequestWrapper(bool pblnIsTimerRequest, string pstrServerURL, string pstrRequestURL)
        {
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
            ServerURL = lstrServerURL;

            lstrServerURL = pstrRequestURL;
            isHasURL = true;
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
                lstrServerURL = "https://" + pstrRequestURL;
            }
            RequestURL = lstrServerURL;
            mblnIsTimerRequest = pblnIsTimerRequest;


        }

        /// <summary>
        /// Same URL handling as the other constructor, but it also keeps the connector, which is
        /// passed on to each MangoRequest.
        /// </summary>
        public MangoRequestWrapper(FenroDorJsonConnector pobjConnector, bool pblnIsTimerRequest, string pstrServerURL, string pstrRequestURL)
        {

            mobjConnector = pobjConnector;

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
            ServerURL = lstrServerURL;

            lstrServerURL = pstrRequestURL;
            isHasURL = true;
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
                lstrServerURL = "https://" + pstrRequestURL;
            }
            RequestURL = lstrServerURL;
            mblnIsTimerRequest = pblnIsTimerRequest;


        }
        public Stream GetResponseStream(string pstrRequestMethod, string pstrRequestText, string pstrCookie,
            out int pintStatus, out int pintCurrentVersion, ref string pstrResponse, out long plngContentLength)
        {
            try
            {
                // network checking condition
                if (mblnIsNetWorkConnected && mblnIsOnlineMode)
                {
                    // A new MangoRequest is built for each call, so no request state carries over
                    // between calls.
                    MangoRequest lobjMangoRequest = new MangoRequest(mstrServerURL,
                                mstrRequestURL, mobjConnector);
                    return lobjMangoRequest.GetResponseStream(pstrRequestMethod, pstrRequestText, pstrCookie, out pintStatus, out pintCurrentVersion, ref pstrResponse, out plngContentLength);
                }
                else
                {
                    pintStatus = -1;
                    pintCurrentVersion = -1;
                    plngContentLength = 0;
                    // Thrown inside the try, so it passes through the catch below and reaches the
                    // caller as a WebException.
                    throw new WebException("Network Error", new Exception("Network Failure"), WebExceptionStatus.NameResolutionFailure, null);
                }
            }
            catch (WebException webex)
            {
                // Every path through this catch rethrows. The out values are reset to -1, -1 and
                // 0, except when a cancelled non-timer request is rethrown early.
                if (mblnIsNetWorkConnected && !mblnIsTimerRequest)
                {
                    if (webex.Status.ToString().ToUpper() == "REQUESTCANCELED")
                    {
                        throw;
                    }
                }
                pintStatus = -1;
                pintCurrentVersion = -1;
                plngContentLength = 0;
                throw;
            }
            finally
            { }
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
        public string FromName { get; set; }

        public string HttpUploadFile(string file, string pstrHeaderFileName, string paramName,
            string contentType, string pstrCookie, ref System.ComponentModel.BackgroundWorker pobjBackgroundWorker)
        {
            // MangoRequest fills this through ref with the server's error body, the WebException
            // status name, or an exception message.
            string lstrResponse = string.Empty;
            try
            {
                if (mblnIsNetWorkConnected && mblnIsOnlineMode)
                {
                    MangoRequest lobjMangoRequest = new MangoRequest(mstrServerURL,
                        mstrRequestURL, mobjConnector);
                    return lobjMangoRequest.HttpUploadFile(file, pstrHeaderFileName, paramName, contentType, pstrCookie, ref lstrResponse, ref pobjBackgroundWorker);
                }
                else
                {
                    throw new WebException("Network Error", new Exception("Network Failure"), WebExceptionStatus.NameResolutionFailure, null);
                }
            }
            catch (WebException wex)
            {
                // The message box is chosen by comparing the captured text upper-cased, so the
                // status name Timeout becomes TIMEOUT. No dialog is shown for timer requests or
                // when offline, where the text is still empty.
                if (mblnIsNetWorkConnected && !mblnIsTimerRequest)
                {
                    if (lstrResponse.ToUpper() == "REQUESTCANCELED")
                        System.Windows.Forms.MessageBox.Show("An unknown error has occurred. The file " + pstrHeaderFileName + "' could not be uploaded. Please try again", "Request Canceled", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    else if (lstrResponse.ToUpper() == "TIMEOUT") System.Windows.Forms.MessageBox.Show("Operation timed out. Please try again.", "Operation Timedout", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    // Handling situation after cancel file upload
                    else if (lstrResponse.ToUpper() == "OPERATION CANCELLED") return lstrResponse;
                }

                // Every other case rethrows; non-web exceptions are not caught here and reach the
                // caller unchanged.
                throw;
            }
            finally
            {

            }

        }
    }
}
