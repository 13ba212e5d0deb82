/*
 * Shows MessageWindow as a modal dialog in three variants. When a parent window is given, the
 * dialog is owned by it; otherwise the dialog goes to Utilityhelper.CreateModalDialog. Each
 * variant blocks in ShowDialog and then copies the window's result into the shared static field.
 */
using System.Windows;
using SimpleShareWPF.WPFForm;

namespace SimpleShareWPF.Helpers
{
    public class ConnectorHelper
    {
        /// <summary>
        /// Holds only the outcome of the most recent dialog, and each call overwrites it. Callers
        /// read it after the Show method returns.
        /// </summary>
        public static string mstrResult = string.Empty;
        /// <summary>
        /// When we want TopMost window then we can set isTopmost boolean to true
        /// </summary>
        /// <param name="pstrMessage"></param>
        /// <param name="pstrWindowTitle"></param>
        /// <param name="pstrButtonCaption"></param>
        /// <param name="pstrImagePath"></param>
        /// <param name="pobjParentWindow"></param>
        /// <param name="isTopmost"></param>
        public static void ShowMessage(string pstrMessage, string pstrWindowTitle,
        string pstrButtonCaption, string pstrImagePath, Window pobjParentWindow, bool isTopmost = false)
        {
            MessageWindow olobjMessageWindow = new MessageWindow();
            olobjMessageWindow.ShowInTaskbar = false;

            // Setting an owner ties the dialog to its parent window. Without one, the shared
            // helper sets the dialog up.
            if (pobjParentWindow != null)
                olobjMessageWindow.Owner = pobjParentWindow;
            else
                Utilityhelper.CreateModalDialog(olobjMessageWindow);

            if (isTopmost) {

                // A topmost dialog also gets a taskbar button, even though ShowInTaskbar was
                // switched off above.
                olobjMessageWindow.ShowInTaskbar = true;
            }

            olobjMessageWindow.Topmost = isTopmost;

            olobjMessageWindow.Show(pstrMessage, pstrWindowTitle,
                pstrButtonCaption, pstrImagePath);
            olobjMessageWindow.ShowDialog();
            olobjMessageWindow.Focus();
            // ShowDialog has returned by this point, so the result is read only after the window
            // has closed.
            mstrResult = olobjMessageWindow.lstrMsgResult.ToString();
        }
        /// <summary>
        /// Matches ShowMessage with isTopmost left false, except that Topmost is never assigned
        /// here.
        /// </summary>
        public static void ShowMessageDialog(string pstrMessage, string pstrWindowTitle, string pstrButtonCaption, string pstrImagePath, Window pobjParentWindow)
        {
            MessageWindow olobjMessageWindow = new MessageWindow();
            olobjMessageWindow.ShowInTaskbar = false;
            if (pobjParentWindow != null)
                olobjMessageWindow.Owner = pobjParentWindow;
            else
                Utilityhelper.CreateModalDialog(olobjMessageWindow);

            olobjMessageWindow.Show(pstrMessage, pstrWindowTitle,
            pstrButtonCaption, pstrImagePath);
            olobjMessageWindow.ShowDialog();
            olobjMessageWindow.Focus();
            mstrResult = olobjMessageWindow.lstrMsgResult.ToString();
        }
        public static void ShowDeleteMessage(string pstrMessage, string pstrWindowTitle,
        string pstrButtonCaption, string pstrImagePath, Window pobjParentWindow)
        {
            MessageWindow olobjMessageWindow = new MessageWindow();
            olobjMessageWindow.ShowInTaskbar = false;
            if (pobjParentWindow != null)
                olobjMessageWindow.Owner = pobjParentWindow;
            else
                Utilityhelper.CreateModalDialog(olobjMessageWindow);

            // The delete confirmation controls are made visible before the window is filled and
            // shown.
            olobjMessageWindow.DeleteConfirmationGrid.Visibility = Visibility.Visible;
            olobjMessageWindow.Show(pstrMessage, pstrWindowTitle,
                pstrButtonCaption, pstrImagePath);
            olobjMessageWindow.ShowDialog();
            olobjMessageWindow.Focus();
            mstrResult = olobjMessageWindow.lstrMsgResult.ToString();
        }
    }
}
