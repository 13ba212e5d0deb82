/*
 * Parses hot key strings, made of modifier names joined by "+" and a final key, and registers them
 * as Windows global hot keys against a window handle. GetShortcutKey splits a string into a
 * modifier bitmask and a virtual key code, and marks digit keys so both the top-row code and the
 * numeric-keypad code get registered. Each RegisterHotKey overload uses the caller's hotKeyCounter
 * as the hot key id, advances it only on success, and records every attempt in one of two static
 * sets shared by all instances. UnregisterHotkeys releases ids from 0 up to the counter, so it
 * pairs with a counter that was 0 when registration began. OnRegisterHotKey is a virtual hook,
 * empty here, that the overloads call with the id and the codes.
 */
using ScreenCapture.Native;
using SimpleShareWPF.Constant;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SimpleShareWPF.Helpers
{
    public class HotKeysManager
    {
        /// <summary>
        /// Static, so every HotKeysManager instance and caller sees the same set; nothing in this
        /// class removes entries, not even the unregister methods.
        /// </summary>
        public static HashSet<ShortcutKey> ShortcutKeys = new HashSet<ShortcutKey>();
        /// <summary>
        /// Collects the keys Windows refused, for example a combination already registered
        /// elsewhere; it is shared across instances like ShortcutKeys.
        /// </summary>
        public static HashSet<ShortcutKey> FailedToRegisterShortcutKeys = new HashSet<ShortcutKey>();

        /// <summary>
        /// Pairs hotKeys and shortcutNames by position, so both need the same order and
        /// shortcutNames needs at least as many items. If it runs out, ElementAt throws, the loop
        /// stops, the error is logged and the combined result of the keys handled so far is
        /// returned.
        /// </summary>
        public bool RegisterHotkeys(IEnumerable<string> hotKeys, IEnumerable<string> shortcutNames, int handle, ref int hotKeyCounter)
        {
            bool success = true;

            try
            {
                // Count() and ElementAt walk the sequences again on every pass, so a lazy sequence
                // is enumerated once per step.
                for (int count =0; count<hotKeys.Count(); count++ )
                {
                    bool success1 = RegisterDuplicateHotkeys(hotKeys.ElementAt(count), shortcutNames.ElementAt(count) , handle, ref hotKeyCounter);

                    // Combining with &= instead of returning early means one failed key does not
                    // stop the remaining keys from being tried.
                    success &= success1;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("RegisterHotkey ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return success;
        }

        /// <summary>
        /// Same steps as the public RegisterHotkey below: an empty or unparsable hotkey returns
        /// false without calling Windows.
        /// </summary>
        protected bool RegisterDuplicateHotkeys(string hotkey, string shortcutName, int handle, ref int hotKeyCounter)
        {
            try
            {
                if (!string.IsNullOrEmpty(hotkey))
                {
                    bool registerDuplicate = false;
                    ShortcutKey shortcutKeys = GetShortcutKey(hotkey, out registerDuplicate);

                    if (shortcutKeys != null)
                    {
                        if (registerDuplicate)
                        {
                            // Because of &&, the keypad variant is only tried once the top-row
                            // code registered; both registrations carry the same label in the logs
                            // and the sets.
                            return RegisterHotKey(shortcutKeys.modifierHexCode, shortcutKeys.virtualHexCode, handle, ref hotKeyCounter, shortcutName + " : " + hotkey) &&
                                RegisterHotKey(shortcutKeys.modifierHexCode, shortcutKeys.virtualKeyForNumericEntry, handle, ref hotKeyCounter, shortcutName + " : " + hotkey);
                        }
                        else
                        {
                            return RegisterHotKey(shortcutKeys.modifierHexCode, shortcutKeys.virtualHexCode, handle, ref hotKeyCounter, shortcutName + " : " + hotkey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("RegisterDuplicateHotkeys ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Splits on '+'. Every token but the last is looked up with Hotkeys.GetKey and OR-ed into
        /// the modifier mask, and the last token gives the key. For "Ctrl+Shift+5" the mask is
        /// GetKey("Ctrl") | GetKey("Shift"), the key is '5' = 53, registerDuplicate becomes true
        /// and the keypad code is 53 - 48 + 96 = 101. An exception, such as indexing the empty last
        /// token of "Ctrl+", is logged and null is returned, which the callers treat as failure.
        /// </summary>
        protected ShortcutKey GetShortcutKey(string hotkey, out bool registerDuplicate)
        {
            ShortcutKey shortcutKey = null;
            registerDuplicate = false;
            try
            {
                var tokens = hotkey.Split('+');

                int modifierKeyCode = 0;
                int virtualKeyCode = 0;
                int virtualKeyForNumericEntry = 0;

                for (int count = 0; count < tokens.Length; count++)
                {
                    if (count < tokens.Length - 1)
                        modifierKeyCode |= Hotkeys.GetKey(tokens[count].Trim());
                    else
                    {
                        // Only the first character of the last token is taken here; a longer name
                        // such as "PageUp" is resolved through the lookup in the else branch.
                        var input2 = tokens[count].Trim().ToCharArray()[0];

                        virtualKeyCode = input2;
                        // 48 to 57 are the character codes '0' to '9', and their keypad
                        // counterparts start at 96, so subtracting 48 and adding 96 maps one row
                        // onto the other.
                        if (input2 +0 >= 48 && input2 +0 <= 57)
                        {
                            registerDuplicate = true;
                            virtualKeyForNumericEntry = (input2 +0) - 48 + 96;
                        }
                        else if (input2 + 0 >= 96 && input2 + 0 <= 105)
                        {
                            registerDuplicate = true;
                            virtualKeyForNumericEntry =( input2 + 0) - 96 + 48;
                        }
                        else
                        {
                            // For any other first character the whole token is looked up by name;
                            // if GetKey returns 0, the code of the first character is used
                            // instead, e.g. 65 for a token "A".
                            virtualKeyCode = Hotkeys.GetKey(tokens[count].Trim());
                            if (virtualKeyCode == 0)
                            {
                                virtualKeyCode = input2;
                            }
                        }
                    }
                }
                shortcutKey = new ShortcutKey
                {
                    modifierHexCode = modifierKeyCode,
                    virtualHexCode = virtualKeyCode,
                    virtualKeyForNumericEntry = virtualKeyForNumericEntry
                };
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("hotKeysManager.GetShortcutKey ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return shortcutKey;
        }

        
        /// <summary>
        /// Registers one parsed key and, for a digit, also its keypad counterpart. It returns false
        /// for empty input, a parse failure, a refusal by Windows or an exception.
        /// </summary>
        public virtual bool RegisterHotkey(string hotkey, string shortcutName, int handle, ref int hotKeyCounter)
        {
            try
            {
                if (!string.IsNullOrEmpty(hotkey))
                {
                    bool registerDuplicate = false;
                    ShortcutKey shortcutKeys = GetShortcutKey(hotkey, out registerDuplicate);

                    if (shortcutKeys != null)
                    {
                        if (registerDuplicate)
                        {
                            return RegisterHotKey(shortcutKeys.modifierHexCode, shortcutKeys.virtualHexCode, handle, ref hotKeyCounter, shortcutName +" : " + hotkey) &&
                                RegisterHotKey(shortcutKeys.modifierHexCode, shortcutKeys.virtualKeyForNumericEntry, handle, ref hotKeyCounter, shortcutName + " : " + hotkey);
                        }
                        else 
                        {
                            return RegisterHotKey(shortcutKeys.modifierHexCode, shortcutKeys.virtualHexCode, handle, ref hotKeyCounter, shortcutName + " : " + hotkey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("RegisterHotkey ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Calls the Win32 RegisterHotKey with hotKeyCounter as the id. On success the key is
        /// recorded, OnRegisterHotKey is called before the increment so it sees the id just used,
        /// and the counter moves on. On failure the counter stays put, so the next attempt reuses
        /// the same id.
        /// </summary>
        protected bool RegisterHotKey(int modifierKeyCode, int virtualKeyCode, int handle, ref int hotKeyCounter, string hotKey)
        {
            int success = User32.RegisterHotKey(handle, hotKeyCounter, modifierKeyCode, virtualKeyCode);
            // Read straight after the native call, so no other call runs in between and changes
            // the last error before it is logged.
            int errorCode = Marshal.GetLastWin32Error();
            if (success != 0)
            {
                ShortcutKeys.Add(new ShortcutKey()
                {
                    modifierHexCode = modifierKeyCode,
                    virtualHexCode = virtualKeyCode,
                    hotKey = hotKey
                });
                OnRegisterHotKey(hotKeyCounter, modifierKeyCode, virtualKeyCode);
                hotKeyCounter++;
                Utilityhelper.WriteToLogFile("Shortcut key registered : Success : " + hotKey, true, false, Utilityhelper.LogType.Info);
            }
            else
            {
                FailedToRegisterShortcutKeys.Add(new ShortcutKey()
                {
                    modifierHexCode = modifierKeyCode,
                    virtualHexCode = virtualKeyCode,
                    hotKey = hotKey
                });
                Utilityhelper.WriteToLogFile("Shortcut key registered : Failed : " + hotKey + " Error code : " + errorCode.ToString(), true, false, Utilityhelper.LogType.Info);
            }
            return success != 0;
        }

        /// <summary>
        /// Typed variant whose argument order is key first, then modifiers. The WPF ModifierKeys
        /// values (Alt 1, Control 2, Shift 4) line up with the Win32 modifier flags, so the cast
        /// passes them through unchanged. This overload logs nothing, and it calls OnRegisterHotKey
        /// after the increment and on failure as well.
        /// </summary>
        protected bool RegisterHotKey(System.Windows.Forms.Keys virtualKeyCode, System.Windows.Input.ModifierKeys modifierKeyCode, int handle, ref int hotKeyCounter, string hotKey)
        {
            int success = User32.RegisterHotKey(handle, hotKeyCounter, (int)modifierKeyCode, (int)virtualKeyCode);
            if (success != 0)
            {
                ShortcutKeys.Add(new ShortcutKey()
                {
                    modifierHexCode = (int)modifierKeyCode,
                    virtualHexCode = (int)virtualKeyCode,
                    hotKey = hotKey
                });
                hotKeyCounter++;
            }
            else
            {
                FailedToRegisterShortcutKeys.Add(new ShortcutKey
                {
                    modifierHexCode = (int)modifierKeyCode,
                    virtualHexCode = (int)virtualKeyCode,
                    hotKey = hotKey
                });
            }
            System.Windows.Forms.Keys virtualKeyForNumericEntry = System.Windows.Forms.Keys.None;
            if (((int)virtualKeyCode) >= 48 && ((int)virtualKeyCode) <= 57)
            {
                virtualKeyForNumericEntry = (System.Windows.Forms.Keys)(((int)virtualKeyCode - 48) + 96);
            }
            else if (((int)virtualKeyCode) >= 96 && ((int)virtualKeyCode) <= 105)
            {
                virtualKeyForNumericEntry = (System.Windows.Forms.Keys)(((int)virtualKeyCode - 96) + 48);
            }
            OnRegisterHotKey(hotKeyCounter, (int)modifierKeyCode, (int)virtualKeyCode);
            return success != 0;
        }

        public virtual void OnRegisterHotKey(int hotKeyCounter, int modifierKeyCode, int virtualKeyCode)
        {
        }


        /// <summary>
        /// Releases ids 0 to hotKeyCounter - 1 for the handle without resetting the counter. An
        /// exception stops the loop and is logged with its stack trace only.
        /// </summary>
        public void UnregisterHotkeys(int handle, ref int hotKeyCounter)
        {
            try
            {
                for (int counter = 0; counter < hotKeyCounter; counter++)
                {
                    User32.UnregisterHotKey(handle, counter);
                }
            }
            catch (Exception ex)
            {

                Utilityhelper.WriteToLogFile("UnregisterHotkeys: " + ex.StackTrace, true, false, Utilityhelper.LogType.Error);
            }
        }

        public int UnregisterHotkey(int handle, ref int hotKeyCounter)
        {
            int unregResult = User32.UnregisterHotKey(handle, hotKeyCounter);
            hotKeyCounter--;
            return unregResult;
        }
    }
}
