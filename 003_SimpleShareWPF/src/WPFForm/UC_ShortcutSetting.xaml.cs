/*
 * A user control for viewing and re-recording one named keyboard shortcut, with the name and key
 * text held in dependency properties that XAML bindings can set. The clear command saves the
 * current shortcut, empties it, focuses the grid and draws a black border to show that it is
 * waiting for a key. Key-up events go to ShortcutControl, and a handled event turns the border off
 * again. When focus leaves with nothing captured, Shortcut_LostFocus puts the saved value back.
 * The delete command empties that saved value first, so the shortcut stays removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.HotkeysUserControl;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_ShortcutSetting.xaml
    /// </summary>
    public partial class UC_ShortcutSetting : UserControl
    {
        RelayCommand clearShortcutKeyCommand;
        RelayCommand deleteShortcutKeyCommand;
        /// <summary>
        /// Holds the shortcut as it was when editing began, so Shortcut_LostFocus can restore it if
        /// no new key arrives.
        /// </summary>
        string oldShortcut = string.Empty;

        // ShortCutName
        public static readonly DependencyProperty ShortcutNameProperty = DependencyProperty.Register(
            "ShortcutName", typeof(string), typeof(UC_ShortcutSetting), new FrameworkPropertyMetadata(null));

        public string ShortcutName
        {
            get { return (string)GetValue(ShortcutNameProperty); }
            set { SetValue(ShortcutNameProperty, value); }
        }

        // Shortcut
        public static readonly DependencyProperty ShortcutProperty = DependencyProperty.Register(
            "Shortcut", typeof(string), typeof(UC_ShortcutSetting), new FrameworkPropertyMetadata(null));

        public string Shortcut
        {
            get { return (string)GetValue(ShortcutProperty); }
            set { SetValue(ShortcutProperty, value); }
        }

        public TemplateWindowModel.PositionEnum PositionSetting = TemplateWindowModel.PositionEnum.Top_Left;

        public ICommand ClearShortcutKeyCommand
        {
            get
            {
                if (clearShortcutKeyCommand == null)
                {
                    // Built once on first access and then reused. A parameter that is not a string
                    // arrives as null, and the handler does not read it anyway.
                    clearShortcutKeyCommand = new RelayCommand(param => Shortcut_MouseLeftButtonDown(param as string));
                }
                return clearShortcutKeyCommand;
            }
        }

        public ICommand DeleteShortcutKeyCommand
        {
            get
            {
                if (deleteShortcutKeyCommand == null)
                {
                    deleteShortcutKeyCommand = new RelayCommand(param => DeleteCurrentShortcutKey(param as string));
                }
                return deleteShortcutKeyCommand;
            }
        }

        public delegate void ShortcutSetEventHandler(string name, string shortcut);
        public event ShortcutSetEventHandler ShortcutSet;

        public UC_ShortcutSetting()
        {
            InitializeComponent();
        }

        private void DeleteCurrentShortcutKey(string shortcutName)
        {
            try
            {
                // Unlike the clear path, this empties the saved value, so on losing focus Shortcut
                // becomes an empty string instead of the old keys.
                oldShortcut = string.Empty;
                this.Shortcut = null;
                ShortcutGrid.Focus();
                ShortcutControl.ShowKeyboardInputText = false;
                SetBorderThickness(ShortcutBorder, true);
            }
            catch(Exception ex)
            {
                // Errors are logged and not rethrown, so a failed delete leaves the control on
                // screen.
                Utilityhelper.WriteToLogFile("DeleteCurrentShortcutKey ex:" + ex.Message, true, true);
            }
        }

        private void Shortcut_MouseLeftButtonDown(string shortcutName)
        {
            try
            {
                // Saved before nulling. For example, "Ctrl+S" is saved and Shortcut becomes null;
                // if focus then leaves with no keystroke, Shortcut goes back to "Ctrl+S".
                oldShortcut = this.Shortcut;
                this.Shortcut = null;
                ShortcutGrid.Focus();
                SetBorderThickness(ShortcutBorder, true);

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Shortcut_MouseLeftButtonDown ex:" + ex.Message, true, true);
            }


        }

        private void SetBorderThickness(Border borderName, bool isFocus)
        {
            // A black border marks the control as waiting for input, and a transparent one ends
            // that state. Each call creates a new brush.
            if (isFocus)
            {
                borderName.BorderBrush = new SolidColorBrush(Colors.Black);
            }
            else
            {
                borderName.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
        }

        public void Shortcut_KeyUp(object sender, KeyEventArgs e)
        {

            // Key capture is left to ShortcutControl; a Handled flag set during that call is taken
            // here as a finished capture.
            ShortcutControl.UserControl_KeyUp(sender, e);

            if (e.Handled == true)
            {
                ShortcutGrid.ForceCursor = false;
                SetBorderThickness(ShortcutBorder, false);
            }


        }

        private void Shortcut_LostFocus(object sender, RoutedEventArgs e)
        {
            // A null or empty value means no key was captured since editing began.
            if (string.IsNullOrEmpty(this.Shortcut))
                this.Shortcut = oldShortcut;
            SetBorderThickness(ShortcutBorder, false);
        }
    }
}
