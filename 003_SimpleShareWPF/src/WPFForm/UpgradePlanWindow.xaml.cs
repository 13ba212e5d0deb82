/*
 * A window that offers an upgrade: the close button and Cancel both just close it. Upgrade builds
 * a payment URL from the configured server address and a token taken from the session cookie,
 * opens it in the browser, then records a tracking event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UpgradePlanWindow.xaml
    /// </summary>
    public partial class UpgradePlanWindow : Window
    {
        public bool IsUpgradeSelected = false;
        public UpgradePlanWindow()
        {
            InitializeComponent();
        }

        private void CloseButtonClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void Upgrade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AppConfig configInstance = AppConfig.GetInstance();
                if (configInstance != null)
                {
                    // The token is the text after the first '='; for example, "sid=abc123" gives
                    // "abc123". Without an '=', no page opens.
                    if (configInstance.SessionCookie.IndexOf("=") >= 0)
                    {
                        var requestToken = configInstance.SessionCookie.Substring(configInstance.SessionCookie.IndexOf("=") + 1);
                        Utilityhelper.Browser(configInstance.ServerURL + "//tinytake/payment?request_token=" + requestToken);
                    }
                }
                // This runs whether or not a page was opened, including when no config instance
                // exists.
                TrackingHelper.TrackEvent("Watermark_UpgradePricePlan", "Pain Plan");
            }
            catch (Exception ex)
            {
                // This handler never closes the window, so it stays open after an error as well as
                // after success.
                Utilityhelper.WriteToLogFile("Upgrade_Click" + ex.Message, true, true);
            }
        }
    }
}
