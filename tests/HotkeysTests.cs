using SimpleShareWPF.Helpers;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>A stored hotkey is registered as the keys that WM_HOTKEY reports, and those keys find it again.</summary>
    public class HotkeysTests
    {
        /// <summary>
        /// Exposes the protected GetShortcutKey to the tests.
        /// </summary>
        private class Parser : HotKeysManager
        {
            public ShortcutKey Parse(string hotkey, out bool duplicate)
            {
                return GetShortcutKey(hotkey, out duplicate);
            }
        }

        [Fact]
        public void SettingsFormWithNamedKeyIsParsed()
        {
            // MS_Setting keeps the part after "ComboBoxItem:", so the stored text starts with a space.
            bool duplicate;
            ShortcutKey key = new Parser().Parse(" Shift+PrtScrn", out duplicate);
            // 4 is MOD_SHIFT and 0x2C is VK_SNAPSHOT.
            Assert.Equal(4, key.modifierHexCode);
            Assert.Equal(0x2C, key.virtualHexCode);
            Assert.False(duplicate);
        }

        [Fact]
        public void DigitHotkeyAlsoTakesItsKeypadTwin()
        {
            bool duplicate;
            ShortcutKey key = new Parser().Parse("Ctrl + Alt + 5", out duplicate);
            // 3 is MOD_ALT (1) | MOD_CONTROL (2).
            Assert.Equal(3, key.modifierHexCode);
            Assert.Equal((int)'5', key.virtualHexCode);
            // 101 is VK_NUMPAD5, so the keypad 5 fires the same hotkey.
            Assert.Equal(101, key.virtualKeyForNumericEntry);
            Assert.True(duplicate);
        }

        [Theory]
        [InlineData("Ctrl + Alt + 1")]
        [InlineData("Shift + F5")]
        [InlineData("Ctrl + Shift + PrintScreen")]
        public void PressedTemplateKeysGiveBackTheStoredText(string shortcut)
        {
            bool duplicate;
            ShortcutKey key = new Parser().Parse(shortcut, out duplicate);
            ShortcutHelper helper = new ShortcutHelper();
            Assert.Equal(shortcut, helper.GetShortcutStringFromKeys(key.modifierHexCode, key.virtualHexCode));
            if (duplicate)
            {
                // The keypad code has to map back to the same text too.
                Assert.Equal(shortcut, helper.GetShortcutStringFromKeys(key.modifierHexCode, key.virtualKeyForNumericEntry));
            }
        }
    }
}
