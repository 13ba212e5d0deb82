using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Notification;

namespace SimpleShareWPF.HTTP
{
    /// <summary>
    /// Sends one request on a pool thread and reports its answer through events.HTTPEvent. The
    /// answer is an error only when none came or it is not one of the API's JSON answers.
    /// </summary>
    public class HTTPHandler
    {
        public HTTPNotificationEvents events;

        public HTTPHandler()
        {
            events = new HTTPNotificationEvents();
        }

        /// <summary>
        /// Redirects are not followed: a 3xx answer is reported as an error whose text is
        /// "Redirect‡" and the new location, which the sign-in screens log in to again.
        /// </summary>
        public void SendRequest(string url, Dictionary<string, string> headers, string method, string body, bool implicitLogin)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                bool isError = false;
                string response = string.Empty;
                string cookie = string.Empty;
                HttpWebResponse httpResponse = null;
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = method;
                    request.AllowAutoRedirect = false;
                    request.Proxy = Utilityhelper.GetProxyFromSettings();
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (header.Key == "User-Agent")
                            request.UserAgent = header.Value;
                        else if (header.Key == "Content-Type")
                            request.ContentType = header.Value;
                        else if (header.Key == "Accept")
                            request.Accept = header.Value;
                        else if (header.Key == "Cookie")
                        {
                            // Callers pass the session cookie's value; it goes out under the name
                            // that the saved cookie (name=value) carries, or _felix_session_id when none is saved.
                            string saved = AppConfig.GetInstance().SessionCookie;
                            string name = string.IsNullOrEmpty(saved) ? "_felix_session_id=" : saved.Substring(0, saved.IndexOf('=') + 1);
                            request.Headers[header.Key] = name + header.Value;
                        }
                        else
                            request.Headers[header.Key] = header.Value;
                    }
                    if (method != "GET")
                    {
                        byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
                        request.ContentLength = data.Length;
                        if (data.Length > 0)
                        {
                            using (Stream requestStream = request.GetRequestStream())
                            {
                                requestStream.Write(data, 0, data.Length);
                            }
                        }
                    }
                    try
                    {
                        httpResponse = (HttpWebResponse)request.GetResponse();
                    }
                    catch (WebException webex)
                    {
                        isError = true;
                        httpResponse = webex.Response as HttpWebResponse;
                        response = webex.Message;
                    }
                    if (httpResponse != null)
                    {
                        cookie = ReadCookie(httpResponse);
                        string text;
                        using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            text = reader.ReadToEnd();
                        }
                        int status = (int)httpResponse.StatusCode;
                        if (status >= 300 && status < 400)
                        {
                            isError = true;
                            response = "Redirect‡" + httpResponse.Headers["Location"];
                        }
                        else if (!isError || text.TrimStart().StartsWith("{"))
                        {
                            // An answer of the API, its error answers included, goes on as it came.
                            isError = false;
                            response = text;
                        }
                    }
                }
                catch (Exception ex)
                {
                    isError = true;
                    response = ex.Message;
                    Utilityhelper.WriteToLogFile("HTTPHandler SendRequest ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }
                finally
                {
                    if (httpResponse != null)
                    {
                        httpResponse.Close();
                    }
                }
                NotifyHTTPRequestComplete(isError, response, cookie, implicitLogin);
            });
        }

        /// <summary>
        /// The first cookie that the answer sets, as name=value; empty when it sets none.
        /// </summary>
        private static string ReadCookie(HttpWebResponse response)
        {
            string header = response.Headers["Set-Cookie"];
            if (string.IsNullOrEmpty(header))
            {
                return string.Empty;
            }
            int end = header.IndexOf(';');
            return (end < 0 ? header : header.Substring(0, end)).Trim();
        }

        public void NotifyHTTPRequestComplete(bool IsError, string httpResponse, string cookie, bool ImplicitLogin)
        {
            HTTPEventArgs e = new HTTPEventArgs();
            e.IsError = IsError;
            e.httpResponse = httpResponse ?? string.Empty;
            e.cookie = cookie ?? string.Empty;
            e.ImplicitLogin = ImplicitLogin;
            events.OnNotifyHTTPChange(this, e);
        }
    }
}
