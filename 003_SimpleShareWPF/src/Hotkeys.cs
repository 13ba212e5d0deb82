using SimpleShareWPF.Helpers;
using System;
using System.Windows.Forms;
using System.Windows.Input;

namespace SimpleShareWPF
{
    /// <summary>
    /// Holds one hotkey as modifier flags plus a Windows Forms key; the static helpers convert
    /// between key names, codes and text.
    /// </summary>
    public class Hotkeys
    {
        private bool _Ctrl;
        public bool Ctrl
        {
            get { return _Ctrl; }
            set { _Ctrl = value; }
        }

        private bool _Shift;
        public bool Shift
        {
            get { return _Shift; }
            set { _Shift = value; }
        }

        private bool _Alt;
        public bool Alt
        {
            get { return _Alt; }
            set { _Alt = value; }
        }

        private Keys _Key;
        public Keys Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        /// <summary>
        /// Modifiers always print in the order Ctrl, Shift, Alt, e.g. "Ctrl+Alt+F5", whatever order
        /// they were set in.
        /// </summary>
        public override string ToString()
        {
            return (Ctrl ? "Ctrl+" : "") + (Shift ? "Shift+" : "") + (Alt ? "Alt+" : "") + Key.ToString();
        }

        /// <summary>
        /// Accepts a single modifier name only, ignoring case and surrounding spaces. A combined
        /// string such as "Ctrl+Alt" or any unknown name gives None, and a null argument throws.
        /// </summary>
        public static ModifierKeys GetKeyEnum(string key)
        {
            key = key.ToUpper();
            key = key.Trim();
            ModifierKeys k = ModifierKeys.None;

            switch (key)
            {
                case "ALT":
                    return ModifierKeys.Alt;
                case "CTRL":
                    return ModifierKeys.Control;
                case "SHIFT":
                    return ModifierKeys.Shift;
                default:
                    return k;
            }
        }

        /// <summary>
        /// The lookup ignores case and surrounding spaces, so " f5 " matches "F5". Unknown names
        /// return 0, which callers cannot tell apart from a valid zero. A null argument throws.
        /// </summary>
        public static int GetKey(string Key)
        {
            Key = Key.ToUpper();
            Key = Key.Trim();
            int k = 0;
            switch (Key)
            {
                case "PRINTSCREEN":
                case "PRTSCRN":
                    return 0x2C;
                case "ALT":
                    return 0x01;
                case "CTRL":
                    return 0x02;
                case "SHIFT":
                    return 0x04;
                case "PAGEUP":
                    return 0x21;
                case "PAGEDOWN":
                    return 0x22;
                case "HOME":
                    return 0x24;
                case "END":
                    return 0x23;
                case "INSERT":
                    return 0x2D;
                case "DELETE":
                    return 0x2E;
                case "F1":
                    return 0x70;
                case "F2":
                    return 0x71;
                case "F3":
                    return 0x72;
                case "F4":
                    return 0x73;
                case "F5":
                    return 0x74;
                case "F6":
                    return 0x75;
                case "F7":
                    return 0x76;
                case "F8":
                    return 0x77;
                case "F9":
                    return 0x78;
                case "F10":
                    return 0x79;
                case "F11":
                    return 0x7A;
                case "F12":
                    return 0x7B;
                default:
                    return k;
            }
        }

        public static string SetKey(int Key)
        {
            // Codes 74 to 84 are shifted down by 40 before the lookup, e.g. 75 becomes 35 and
            // returns "1".
            if (Key > 73 && Key < 85)
            {
                Key -= 40;
            }
            switch (Key)
            {
                case 90:
                    return "F1";
                case 91:
                    return "F2";
                case 92:
                    return "F3";
                case 93:
                    return "F4";
                case 94:
                    return "F5";
                case 95:
                    return "F6";
                case 96:
                    return "F7";
                case 97:
                    return "F8";
                case 98:
                    return "F9";
                case 156:
                    return "F10";
                case 100:
                    return "F11";
                case 101:
                    return "F12";
                case 34:
                    return "0";
                case 35:
                    return "1";
                case 36:
                    return "2";
                case 37:
                    return "3";
                case 38:
                    return "4";
                case 39:
                    return "5";
                case 40:
                    return "6";
                case 41:
                    return "7";
                case 42:
                    return "8";
                case 43:
                    return "9";
                case 99:
                    break;
            }
            // Any code without a case ends here, 99 included.
            return "Invalid";
        }

        /// <summary>
        /// Digit keys come back as '0' to '9', and any other key is its code cast to char.
        /// </summary>
        public static char GetCharFromKey(Keys modifierKey)
        {
            char key = '\0';

            try
            {
                int tempForI_i = (int)modifierKey; //A = 65 Z = 90
                if (tempForI_i >= 48 && tempForI_i <= 57) //0 = 48 - 9 = 57
                {
                    return (char)tempForI_i;
                }
                else if (tempForI_i >= 96 && tempForI_i <= 105) //0 = 96 - 9 = 105
                {
                    // Keypad range, e.g. 99 - 96 + 48 = 51, which is '3'.
                    return (char)((tempForI_i - 96) + 48);
                }

                // In an unchecked context the char cast keeps only the low 16 bits, so modifier
                // bits are dropped: Keys.A | Keys.Control gives 'A'.
                key = (char)tempForI_i;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetCharFromKey ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return key;
        }

        /// <summary>
        /// Uses the same mapping as GetCharFromKey but returns a one-character string, which stays
        /// empty only if the conversion throws.
        /// </summary>
        public static string GetStringFromKey(Keys modifierKey)
        {
            string keyChar = string.Empty;

            try
            {
                int tempForI_i = (int)modifierKey; //A = 65 Z = 90
                if (tempForI_i >= 48 && tempForI_i <= 57) //0 = 48 - 9 = 57
                {

                    return "" + (char)tempForI_i;
                }
                else if (tempForI_i >= 96 && tempForI_i <= 105) //0 = 96 - 9 = 105
                {

                    return "" + (char)((tempForI_i - 96) + 48);
                }

                keyChar = "" + (char)(tempForI_i);

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetCharFromKey ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return keyChar;
        }

    }
}
