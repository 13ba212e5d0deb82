/*
 * Turns hot key codes back into display text: a modifier bitmask plus a virtual key code become
 * strings such as "Ctrl + Shift + 5". Top-row and keypad digits are both shown as plain digits so
 * the two rows read the same. PrintScreen, PageUp and PageDown get fixed names instead of the Keys
 * enum names.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace SimpleShareWPF.Helpers
{
    public class ShortcutHelper
    {
        /// <summary>
        /// Reads the mask as a binary string and checks its last three characters, where bit 0 is
        /// Alt, bit 1 Ctrl and bit 2 Shift, and writes them in the order Ctrl, Shift, Alt. For
        /// example, 7 is "111" and gives "Ctrl + Shift + Alt", while 4 is "100" and gives "Shift".
        /// A mask of 0 leaves the prefix empty, so the text starts with " + ".
        /// </summary>
        public string GetShortcutStringFromKeys(int modifierKeyCode, int virtualKeyCode)
        {
            string binary = Convert.ToString(modifierKeyCode, 2);
            string displayString = string.Empty;
            if (!string.IsNullOrEmpty(binary))
            {
                char[] binaryArray = binary.ToCharArray();
                if (binaryArray.Length >= 2 && binaryArray[binaryArray.Length - 2] == '1')
                    displayString += "Ctrl";

                if (binaryArray.Length >= 3 && binaryArray[binaryArray.Length - 3] == '1')
                {
                    if (!string.IsNullOrEmpty(displayString))
                    {
                        displayString += " + Shift";
                    }
                    else
                    {
                        displayString = Keys.Shift.ToString();
                    }
                }

                if (binaryArray.Length >= 1 && binaryArray[binaryArray.Length - 1] == '1')
                {
                    if(!string.IsNullOrEmpty(displayString))
                    {
                        displayString += " + Alt";
                    }
                    else
                    {
                        displayString = Keys.Alt.ToString();
                    }
                }
            }
            // The key part is joined with " + " after whatever modifier text was built, including
            // none.
            displayString = displayString + " + " + GetStringFromKey(virtualKeyCode);
            return displayString;
        }

        /// <summary>
        /// 53 ('5') and 101 (keypad 5) both give "5"; 44, 33 and 34 give fixed names; any other
        /// code uses the Keys enum name, so 65 gives "A".
        /// </summary>
        public string GetStringFromKey(int key)
        {
            string displayKey = string.Empty;
            if (key >= 48 && key <= 57)
            {
                displayKey = (((int)key - 48)).ToString();
            }
            else if (key >= 96 && key <= 105)
            {
                displayKey = (((int)key - 96)).ToString();
            }
            else if(key == 44)
            {
                return "PrintScreen";
            }
            else if(key == 33)
            {
                return "PageUp";
            }
            else if (key == 34)
            {
                return "PageDown";
            }
            else
            {
                displayKey = ((Keys)(int)key).ToString();
            }
            return displayKey;
        }

        /// <summary>
        /// Returns the key as the character to show: digits and letters use the character of their
        /// key code, and keypad digits map to the top-row character, e.g. NumPad3 (99) gives 99 -
        /// 96 + 48 = 51, which is '3'.
        /// </summary>
        public string GetCharFromKey(Keys key)
        {
            string displayKey = string.Empty;
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                displayKey = ((char)(int)key).ToString();
            }
            else if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            {
                displayKey = ((char)((int)key - 96 + 48)).ToString();
            }
            else if (key >= Keys.A && key <= Keys.Z)
            {
                displayKey = ((char)(int)key).ToString();
            }
            else if (key == Keys.Snapshot || key ==Keys.PageUp || key == Keys.PageDown)
            {
                // Keys.Snapshot, Keys.PageUp and Keys.PageDown have the values 44, 33 and 34
                // matched here.
                switch ((int)key)
                {
                    case 44:
                        displayKey = "PrintScreen";
                        break;
                    case 33:
                        displayKey = "PageUp";
                        break;
                    case 34:
                        displayKey = "PageDown";
                        break;
                }
            }
            else
            {
                displayKey = key.ToString();
            }
            return displayKey;
        }

    }
}
