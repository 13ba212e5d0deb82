using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Navigation;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Utilities;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for SSOAuthenticationWindow.xaml: shows the domain's sign-in page in a
    /// browser; once the browser is back on the domain with a session, the session is handed to
    /// the login control, which loads the user's data.
    /// </summary>
    public partial class SSOAuthenticationWindow : Window
    {
        /// <summary>
        /// Without this flag InternetGetCookieEx leaves out HttpOnly cookies, and session cookies
        /// are often set that way, so the lookup could return empty after a successful sign-in.
        /// </summary>
        private const int INTERNET_COOKIE_HTTPONLY = 0x00002000;

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, int flags, IntPtr reserved);

        private static SSOAuthenticationWindow instance;

        public static SSOAuthenticationWindow Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SSOAuthenticationWindow();
                    // This lets keyboard input reach this WPF window when it is opened modeless
                    // from a Windows Forms message loop.
                    ElementHost.EnableModelessKeyboardInterop(instance);
                }
                return instance;
            }
        }

        internal UC_Login uC_Login;
        private string siteURL = string.Empty;

        public SSOAuthenticationWindow()
        {
            InitializeComponent();
            AppConfig conf = AppConfig.GetInstance();
            if (conf != null)
            {
                textBox_domainUrl.Text = conf.ServerURL;
            }
        }

        private void button_go_Click(object sender, RoutedEventArgs e)
        {
            string url = textBox_domainUrl.Text.Trim().TrimEnd('/');
            if (url.Length == 0)
            {
                CustomMessageBox customMessageBox = new CustomMessageBox();
                customMessageBox.MessageBox(Constant.Constant.Text_EnterFileNameServerURL);
                return;
            }
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                url = "https://" + url;
            }
            siteURL = url;
            // Each sign-in starts a new browser session, so a session left from an earlier sign-in is not taken.
            WinInetHelper.SupressCookiePersist();
            WinInetHelper.EndBrowserSession();
            webBrowser.Navigate(siteURL);
        }

        private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                // Pages on another host, or with "login" anywhere in the path, count as still
                // signing in. A siteURL that Uri cannot parse throws here and is only logged.
                if (e.Uri == null || siteURL.Length == 0 || !e.Uri.Host.Equals(new Uri(siteURL).Host, StringComparison.OrdinalIgnoreCase)
                    || e.Uri.AbsolutePath.ToLower().Contains("login"))
                {
                    return;
                }
                string cookie = GetSessionCookie(e.Uri.AbsoluteUri);
                if (cookie.Length == 0)
                {
                    return;
                }
                UC_Login login = uC_Login;
                string url = siteURL;
                Close();
                // The third argument is everything after the first '=', so "a=b=c" passes "b=c".
                // The fourth argument is the whole pair.
                login.GetUserData(url, null, cookie.Substring(cookie.IndexOf('=') + 1), cookie);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SSOAuthenticationWindow.webBrowser_LoadCompleted ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The browser's session cookie ("name=value") for the page, or empty when it has none.
        /// </summary>
        private static string GetSessionCookie(string url)
        {
            int size = 4096;
            StringBuilder data = new StringBuilder(size);
            if (!InternetGetCookieEx(url, null, data, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
            {
                // If the call fails and size has grown past the capacity, the buffer was too
                // small, so there is one retry at that size. Any other failure is treated as no
                // cookie.
                if (size <= data.Capacity)
                {
                    return string.Empty;
                }
                data = new StringBuilder(size);
                if (!InternetGetCookieEx(url, null, data, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                {
                    return string.Empty;
                }
            }
            foreach (string part in data.ToString().Split(';'))
            {
                string cookie = part.Trim();
                if (cookie.StartsWith("_felix_session", StringComparison.Ordinal) && cookie.Contains("="))
                {
                    return cookie;
                }
            }
            return string.Empty;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The next Instance access then builds a new window, because a closed WPF window
            // cannot be shown again.
            instance = null;
        }
    }
}
