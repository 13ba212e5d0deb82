namespace SimpleShareWPF.Helpers
{
    /// <summary>
    /// One hotkey as RegisterHotKey takes it: the modifier mask (Alt 1, Ctrl 2, Shift 4), the virtual
    /// key code, the keypad twin of a digit key and a "name : hotkey" label.
    /// </summary>
    public class ShortcutKey
    {
        public int modifierHexCode;
        public int virtualHexCode;
        public int virtualKeyForNumericEntry;
        public string hotKey;
    }
}
