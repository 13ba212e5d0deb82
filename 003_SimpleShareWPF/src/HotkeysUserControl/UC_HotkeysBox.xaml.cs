using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.HotkeysUserControl
{
    /// <summary>
    /// Shows a hotkey and records a new one from the keys released over it, in the form
    /// "Ctrl + Alt + 1" that the fixed-region templates keep.
    /// </summary>
    public partial class UC_HotkeysBox : UserControl
    {
        public static readonly DependencyProperty ShortcutProperty = DependencyProperty.Register(
            "Shortcut", typeof(string), typeof(UC_HotkeysBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((UC_HotkeysBox)d).ShowShortcut()));

        public string Shortcut
        {
            get { return (string)GetValue(ShortcutProperty); }
            set { SetValue(ShortcutProperty, value); }
        }

        private bool showKeyboardInputText = true;

        /// <summary>
        /// While no hotkey is set, asks for the keys when true and shows nothing when false.
        /// </summary>
        public bool ShowKeyboardInputText
        {
            get { return showKeyboardInputText; }
            set { showKeyboardInputText = value; ShowShortcut(); }
        }

        public UC_HotkeysBox()
        {
            InitializeComponent();
            ShowShortcut();
        }

        private void ShowShortcut()
        {
            textBlock_Shortcut.Text = !string.IsNullOrEmpty(Shortcut) ? Shortcut : (ShowKeyboardInputText ? "Press the hotkey" : string.Empty);
        }

        /// <summary>
        /// A key released with Ctrl, Alt or Shift held becomes the hotkey and the event is marked
        /// handled; a modifier alone, or a key without one, is not a hotkey.
        /// </summary>
        public void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            ModifierKeys modifiers = Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift);
            if (modifiers == ModifierKeys.None || key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt
                || key == Key.LeftShift || key == Key.RightShift || key == Key.LWin || key == Key.RWin)
            {
                return;
            }
            ShowKeyboardInputText = true;
            Shortcut = new ShortcutHelper().GetShortcutStringFromKeys((int)modifiers, KeyInterop.VirtualKeyFromKey(key));
            e.Handled = true;
        }
    }
}
