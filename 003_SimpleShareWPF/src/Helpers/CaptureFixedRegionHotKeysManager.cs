/*
 * Keeps the system hotkeys for fixed-region capture templates in step with the template
 * configuration. Shortcuts are saved through WindowTemplatesManager, and
 * RegisterFixedRegionHotKeys starts a new pass by clearing the shared registry and passing every
 * configured shortcut and template name to the base RegisterHotkeys. OnRegisterHotKey is the only
 * shown code that adds to the registry; it files each hotkey counter under the template that owns
 * the shortcut. UpdateHotkeyForTemplate uses the registry to unregister a template's ids, then
 * either drops the template or registers it again. Errors are logged and never rethrown.
 */
using SimpleShareWPF.CaptureTemplatedRegion;
using SimpleShareWPF.TemplateWindowModel;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimpleShareWPF.Helpers
{
    public class CaptureFixedRegionHotKeysManager : HotKeysManager
    {
        /// <summary>
        /// Set Hotkey String in config file
        /// </summary>
        /// <param name="shortcut"></param>
        /// <param name="shortcutName"></param>
        /// <param name="position"></param>
        public void SetKeyInConfig(string shortcut, string shortcutName, TemplateWindowModel.PositionEnum position)
        {
            try
            {
                // Each call builds a new WindowTemplatesManager and saves the shortcut for the
                // template picked by name and position. A failure is only logged, so the caller
                // gets no sign that the save did not happen.
                var windowTemplatesManager = new WindowTemplatesManager();
                windowTemplatesManager.SetShortcut(shortcut, shortcutName, position);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureFixedRegionHotKeysManager.SetKeyInConfig ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Set hotkey string in Config file
        /// </summary>
        /// <param name="shortcut"></param>
        /// <param name="index"></param>
        public void SetKeyInConfig(string shortcut, int index)
        {
            try
            {
                // Works like the overload above, but this one picks the template by index.
                var windowTemplatesManager = new WindowTemplatesManager();
                windowTemplatesManager.SetShortcut(shortcut, index);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureFixedRegionHotKeysManager.SetKeyInConfig ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }


        /// <summary>
        /// Both fields are static, so every instance of this class shares them. The comparer
        /// decides when two WindowTemplate objects count as the same dictionary key.
        /// </summary>
        private static WindowTemplateComparer comparer = new WindowTemplateComparer();
        /// <summary>
        /// Holds every hotkey id registered for a template. It uses a list because one template can
        /// own more than one id, for example ids 7 and 12 if its shortcut was registered twice.
        /// </summary>
        private static Dictionary<WindowTemplate, List<int>> FixedRegionHotkeyRegistry = new Dictionary<WindowTemplate, List<int>>(comparer);
        /// <summary>
        /// Register Fixed Region Hotkeys
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="hotKeyCounter"></param>
        public void RegisterFixedRegionHotKeys(int handle, ref int hotKeyCounter)
        {
            try
            {
                // The registry is replaced with an empty one on each pass, so ids from an earlier
                // pass are gone before the shortcuts reach RegisterHotkeys.
                FixedRegionHotkeyRegistry = new Dictionary<WindowTemplate, List<int>>(comparer);
                var windowTemplatesManager = new WindowTemplatesManager();
                var windowTemplates = windowTemplatesManager.GetWindowTemplatesFromConf();
                if (windowTemplates != null)
                {
                    // Both sequences come from the same list in the same order, so the nth
                    // shortcut pairs with the nth template name.
                    var shortcuts = windowTemplates.Select(x => x.Shortcut);
                    var templateNames = windowTemplates.Select(x => x.TemplateName);
                    RegisterHotkeys(shortcuts, templateNames, handle, ref hotKeyCounter);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureFixedRegionHotKeysManager.RegisterFixedRegionHotKeys ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Add new hotkey in Registry
        /// </summary>
        /// <param name="hotKeyCounter"></param>
        /// <param name="modifierKeyCode"></param>
        /// <param name="virtualKeyCode"></param>
        public override void OnRegisterHotKey(int hotKeyCounter, int modifierKeyCode, int virtualKeyCode)
        {
            try
            {
                var windowTemplatesManager = new WindowTemplatesManager();
                // The template is found from the modifier and virtual key codes. If the lookup
                // returns null, the dictionary lookup throws, and the exception ends up in the
                // log.
                var captureTemplate = windowTemplatesManager.GetWindowTemplatesFromConfByShortcut(modifierKeyCode, virtualKeyCode);
                if (FixedRegionHotkeyRegistry.ContainsKey(captureTemplate))
                {
                    FixedRegionHotkeyRegistry[captureTemplate].Add(hotKeyCounter);
                }
                else
                {
                    FixedRegionHotkeyRegistry.Add(captureTemplate, new List<int>() { hotKeyCounter });
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureFixedRegionHotKeysManager.OnRegisterHotKey ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Update Hotkey for Templates
        /// </summary>
        /// <param name="captureWindowTemplate"></param>
        /// <param name="handle"></param>
        /// <param name="hotKeyCounter"></param>
        /// <param name="remove"></param>
        public void UpdateHotkeyForTemplate(WindowTemplate captureWindowTemplate, int handle, ref int hotKeyCounter, bool remove = false)
        {
            try
            {
                // This is a linear scan that uses the template's own Equals. When nothing matches,
                // FirstOrDefault returns a default KeyValuePair whose Value is null, and the next
                // check tests for exactly that.
                var toUpdate = FixedRegionHotkeyRegistry.Where(x => x.Key.Equals(captureWindowTemplate)).FirstOrDefault();
                if (toUpdate.Value == null)
                {
                    string shortcut = captureWindowTemplate.Shortcut;
                    // Nothing is recorded for this template yet, so it is registered as new and
                    // the history refresh is skipped.
                    RegisterDuplicateHotkeys(shortcut, captureWindowTemplate.TemplateName, handle, ref hotKeyCounter);
                    return;
                }
                //unregister all hotkeys for capture template
                foreach (var hotkeyId in toUpdate.Value)
                {
                    // The id is copied because UnregisterHotkey takes it by ref, and a foreach
                    // iteration variable cannot be passed by ref.
                    int id = hotkeyId;
                    UnregisterHotkey(handle, ref id);
                }
                // The entry is removed before the remove flag is checked. A later update for the
                // same template therefore goes down the not-found path above.
                FixedRegionHotkeyRegistry.Remove(toUpdate.Key);
                //if hotkey deleted then don't register the hotkey again
                if (remove)
                {
                    // After a deletion, the capture history singleton refreshes its hotkeys with
                    // the same arguments used after re-registration.
                    MS_CaptureHistory MSCaptureHistory = MS_CaptureHistory.Instance;
                    MSCaptureHistory.RefreshHotkeys(30, false);
                    return;
                }
                //register hotkeys for capture templates again
                var result = RegisterDuplicateHotkeys(captureWindowTemplate.Shortcut, captureWindowTemplate.TemplateName, handle, ref hotKeyCounter);
                
                // The refresh runs only when re-registration reports success.
                if (result)
                {
                    MS_CaptureHistory MSCaptureHistory = MS_CaptureHistory.Instance;
                    MSCaptureHistory.RefreshHotkeys(30, false);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureFixedRegionHotKeysManager.UpdateHotkeyForTemplate ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
