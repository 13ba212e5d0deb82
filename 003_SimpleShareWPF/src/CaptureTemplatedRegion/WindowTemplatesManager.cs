/*
 * Reads, looks up and changes the capture templates kept in the AppConfig instance: slideshow
 * output templates and fixed-region templates, found by name, hotkey string or key codes. Updates
 * store the fixed-region list sorted by width, then height, so an index passed in by a caller
 * refers to that order. SaveChanges checks a new or edited template on a background STA thread
 * against the other templates' hotkeys, the settings hotkeys and a trial system registration. It
 * puts a deep copy of the old list back when a check fails and reports through
 * AddTemplateResponse. Each method catches and logs exceptions in its own body and returns a
 * default value.
 */
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TemplateWindowModel;
using SimpleShareWPF.WPFForm.History;
using SimpleShareWPF.Constant;
using SimpleShareWPF.WPFForm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

namespace SimpleShareWPF.CaptureTemplatedRegion
{
  /// <summary>
  /// Keeps no template data itself: everything is read from and written to AppConfig.GetInstance(),
  /// and the only member is the AddTemplateResponse event.
  /// </summary>
  public  class WindowTemplatesManager
    {
        /// <summary>
        /// Raised by SaveChanges from its worker thread, not the UI thread, so a handler that
        /// touches WPF controls has to marshal to the dispatcher. Success carries no message, while
        /// the failure values carry the text to show.
        /// </summary>
        public event AddTemplateResponseEventHandler AddTemplateResponse;

        #region Methods

        public IEnumerable<WindowTemplate> GetSlideshowOutputTemplatesFromConf()
        {
            // Stays null when reading the configuration throws, so callers must handle null as
            // well as an empty sequence.
            IEnumerable<WindowTemplate> windowTemplates = null;
            try
            {
                var instance = AppConfig.GetInstance();
                windowTemplates = instance.SlideshowOutputTemplates;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.GetSlideshowOutputTemplatesFromConf ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return windowTemplates;
        }

        /// <summary>
        /// Determines whether [is duplicate slideshow output template] [the specified template].
        /// </summary>
        /// <param name="template">The template.</param>
        /// <returns></returns>
        public bool IsDuplicateSlideshowOutputTemplate(WindowTemplate template)
        {
            bool result = false;
            try
            {
                var instance = AppConfig.GetInstance();
                var existingTemplates = instance.SlideshowOutputTemplates;
                if (existingTemplates != null && existingTemplates.Count() > 0)
                {
                    // Two templates count as duplicates when width and height both match, with a
                    // missing value treated as 0. For example, a template with Width null and
                    // Height 768 matches a stored 0 x 768 entry. Position, name and shortcut are
                    // not compared.
                    var duplicateTemplate = existingTemplates.Where(x => (x.Width ?? 0) == (template.Width ?? 0) && (x.Height ?? 0) == (template.Height ?? 0));
                    // With no slideshow templates stored the answer stays false. Any exception
                    // while filtering, such as one from a null template, is logged and the answer
                    // is also false.
                    if (duplicateTemplate != null && duplicateTemplate.FirstOrDefault() != null)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.IsDuplicateSlideshowOutputTemplate ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return result;
        }

        public IEnumerable<WindowTemplate> GetWindowTemplatesFromConf()
        {
            // Null when reading the configuration throws, which callers in this class check for
            // before using the list.
            IEnumerable<WindowTemplate> windowTemplates = null;
            try
            {
                var instance = AppConfig.GetInstance();
                windowTemplates = instance.FixedRegionTemplates;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.GetWindowTemplatesFromConf ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return windowTemplates;
        }

        /// <summary>
        /// Gets all templates shortcuts from config.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetAllTemplatesShortcutsFromConfig()
        {
            IEnumerable<string> shortcutList;
            try
            {
                var result = GetWindowTemplatesFromConf();
                // The projection is deferred, so the shortcuts are read when the caller enumerates
                // the result. A template whose Shortcut is null yields a null entry.
                if (result != null) { shortcutList = result.Select(x => x.Shortcut); }
                else { shortcutList = new List<string>(); }
            }
            catch (Exception ex)
            {
                shortcutList = new List<string>();
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.GetAllTemplatesShortcutsFromConfig ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return shortcutList;
        }

        public List<WindowTemplate> GetDefaultWindowTemplates()
        {
            // Returns four centered presets in ascending size, bound to Ctrl + Alt + 1 through 4.
            // They are only built here and are not written to the configuration.
            List<WindowTemplate> windowTemplates = null;
            try
            {
                windowTemplates = new List<WindowTemplate>();
                windowTemplates.Add(new WindowTemplate() { Width = 1024, Height = 768, Position = PositionEnum.Center, Shortcut = "Ctrl + Alt + 1" });
                windowTemplates.Add(new WindowTemplate() { Width = 1280, Height = 1024, Position = PositionEnum.Center, Shortcut = "Ctrl + Alt + 2" });
                windowTemplates.Add(new WindowTemplate() { Width = 1680, Height = 1050, Position = PositionEnum.Center, Shortcut = "Ctrl + Alt + 3" });
                windowTemplates.Add(new WindowTemplate() { Width = 1920, Height = 1080, Position = PositionEnum.Center, Shortcut = "Ctrl + Alt + 4" });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.GetDefaultWindowTemplates ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return windowTemplates;
        }

        /// <summary>
        /// Returns as soon as the worker thread starts, and the outcome arrives later through
        /// AddTemplateResponse. isNew chooses between appending the template and replacing the
        /// entry at selectedIndex. selectedIndex is also the position skipped by the in-list
        /// duplicate check. A null template changes nothing and raises no event.
        /// </summary>
        public void SaveChanges(WindowTemplate template, bool isNew, int selectedIndex)
        {
            // The catch covers only creating and starting the thread. Exceptions thrown inside the
            // lambda happen later on the worker thread and are not logged here.
            try
            {
                // Configuration reads and writes below run on this worker thread, while the trial
                // hotkey registration and the final UI update are sent to the UI thread through
                // the dispatcher.
                Thread slideThread = new Thread(() =>
                {
                    if (template != null)
                    {
                        var instance = AppConfig.GetInstance();
                        // With no list stored yet, the template becomes the only entry without any
                        // hotkey checks, and Success follows.
                        if (instance.FixedRegionTemplates == null)
                        {
                            instance.FixedRegionTemplates = new List<WindowTemplate> { template };
                        }
                        else
                        {
                            if (isNew)
                            {
                                var existingTemplates = instance.FixedRegionTemplates.ToList();
                                // The count is taken before adding. With a limit of N, a list
                                // holding N-1 entries still accepts one more, while a list already
                                // at N is refused with Failed.
                                if (existingTemplates.Count() == Constant.Constant.MaximumWindowTemplates)
                                {
                                    if (AddTemplateResponse != null)
                                    {
                                        AddTemplateResponse(AddTemplateResponseEnum.Failed, "Could not save. Maximum limit reached.");
                                        return;
                                    }
                                }

                                //Saving old copy
                                var oldConfig = Utilityhelper.DeepCopy(existingTemplates);

                                // Checked before the template is added, so the comparison covers
                                // only the stored entries, apart from the one at selectedIndex.
                                if (IsDuplicateShortcutWithinTemplates(template, selectedIndex, existingTemplates))
                                {
                                    if (AddTemplateResponse != null)
                                    {
                                        string str = "Unable to register below Hot keys as it is already in use.\n\n"
                                        + template.TemplateName + " : " + template.Shortcut + "\n\n"
                                        + "Please select a different hot key.";
                                        AddTemplateResponse(AddTemplateResponseEnum.DuplicateShortcutkey, str);
                                        return;
                                    }
                                }

                                existingTemplates.Add(template);
                                // The candidate list is written into the configuration before the
                                // global and other-application checks. The deep copy restores the
                                // earlier list if either check fails.
                                instance.FixedRegionTemplates = existingTemplates.OrderBy(x => x.Width)
                                    .ThenBy(x => x.Height)
                                    .ToList();

                                // IsDuplicateShortcutGlobally is evaluated first, and the trial
                                // registration with the system is attempted only when it reports
                                // no clash.
                                if (IsDuplicateShortcutGlobally() && AddTemplateResponse != null)
                                {
                                    // The caller is told that the hotkey clashes.
                                    instance.FixedRegionTemplates = oldConfig;
                                    AddTemplateResponse(AddTemplateResponseEnum.DuplicateShortcutkey, "Unable to register below Hot keys as it is already in use.\n\n"
                                        + template.TemplateName + " : " + template.Shortcut + "\n\n"
                                        + "Please select a different hot key.");
                                    return;
                                }

                                else if (IsShotcutAlreadyRegisteredByOtherApp(template) && AddTemplateResponse != null)
                                {
                                    // Restoring oldConfig puts back the list exactly as it was
                                    // before the candidate was added.
                                    instance.FixedRegionTemplates = oldConfig;
                                    if (AddTemplateResponse != null)
                                    {
                                        AddTemplateResponse(AddTemplateResponseEnum.HotKeyAlreadyRegistered, Constant.Constant.Text_SelectDifferentHotkey);
                                    }
                                    return;
                                }

                                instance.FixedRegionTemplates = existingTemplates.OrderBy(x => x.Width)
                                    .ThenBy(x => x.Height)
                                    .ToList();

                            }

                            else
                            {
                                // ElementAtOrDefault gives null for an index outside the list. In
                                // that case nothing is changed, but Success is still raised
                                // further down.
                                var oldTemplate = instance.FixedRegionTemplates.ElementAtOrDefault(selectedIndex);
                                if (oldTemplate != null)
                                {
                                    var existingTemplates = instance.FixedRegionTemplates.ToList();
                                    // Taken before the edit so the list can be restored when the
                                    // global or other-application check fails.
                                    var oldTemplates = Utilityhelper.DeepCopy(existingTemplates);

                                    // An edited template with an empty shortcut skips every hotkey
                                    // check here and below, so clearing a hotkey always reaches
                                    // Success.
                                    if (!string.IsNullOrEmpty(template.Shortcut) && IsDuplicateShortcutWithinTemplates(template, selectedIndex, existingTemplates))
                                    {
                                        if (AddTemplateResponse != null)
                                        {
                                            string str = "Unable to register below Hot keys as it is already in use.\n\n"
                                             + template.TemplateName + " : " + template.Shortcut + "\n\n"
                                             + "Please select a different hot key.";
                                            AddTemplateResponse(AddTemplateResponseEnum.DuplicateShortcutkey, str);
                                            return;
                                        }
                                    }

                                    // The old entry is replaced by removing it, adding the new one
                                    // and re-sorting. If the size changed, the template can end up
                                    // at a different index than selectedIndex.
                                    existingTemplates.RemoveAt(selectedIndex);
                                    existingTemplates.Add(template);
                                    instance.FixedRegionTemplates = existingTemplates.OrderBy(x => x.Width)
                                    .ThenBy(x => x.Height)
                                    .ToList();

                                    if (!string.IsNullOrEmpty(template.Shortcut) && IsDuplicateShortcutGlobally() && AddTemplateResponse != null)
                                    {
                                        instance.FixedRegionTemplates = oldTemplates;
                                        AddTemplateResponse(AddTemplateResponseEnum.DuplicateShortcutkey, "Unable to register below Hot keys as it is already in use.\n\n"
                                            + template.TemplateName + " : " + template.Shortcut + "\n\n"
                                            + "Please select a different hot key.");
                                        return;
                                    }
                                    else if (!string.IsNullOrEmpty(template.Shortcut)
                                        && !template.Shortcut.Equals(oldTemplate.Shortcut)
                                        && IsShotcutAlreadyRegisteredByOtherApp(template)
                                        && AddTemplateResponse != null)
                                    {
                                        instance.FixedRegionTemplates = oldTemplates;

                                        if (AddTemplateResponse != null)
                                        {
                                            AddTemplateResponse(AddTemplateResponseEnum.HotKeyAlreadyRegistered, Constant.Constant.Text_SelectDifferentHotkey);
                                        }
                                        return;
                                    }
                                }
                            }
                        }

                        // Success is raised before the UI update below has run, since BeginInvoke
                        // only queues it.
                        if (AddTemplateResponse != null)
                        {
                            AddTemplateResponse(AddTemplateResponseEnum.Success);
                        }

                        // Queued to the UI thread because MS_CaptureHistory is a window. The
                        // template's hotkey is updated with false as the flag, and
                        // PopulateCaptureWindowTemplates runs even when the shortcut is empty.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                            if (!string.IsNullOrEmpty(template.Shortcut))
                            {
                                MS_CaptureHistory _captureFormObject = MS_CaptureHistory.Instance;
                                _captureFormObject.UpdateHotkeyForTemplate(template, false);
                            }

                            MS_CaptureHistory.Instance.PopulateCaptureWindowTemplates();
                        }));
                    }
                });

                slideThread.IsBackground = true;
                // The apartment state has to be set before Start. As a background thread, it does
                // not keep the process running on exit.
                slideThread.SetApartmentState(ApartmentState.STA);
                slideThread.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.SaveChanges ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Determines whether [is shotcut already registered by other application] [the specified template].
        /// </summary>
        /// <param name="template">The template.</param>
        /// <returns></returns>
        private bool IsShotcutAlreadyRegisteredByOtherApp(WindowTemplate template)
        {
            // Starts at true, so an exception anywhere below counts as already registered and
            // blocks the save.
            bool result = true;
            try
            {
                // The shared FailedToRegisterShortcutKeys list is emptied on every call, including
                // calls that return early for an empty shortcut.
                HotKeysManager.FailedToRegisterShortcutKeys.Clear();
                if (string.IsNullOrEmpty(template.Shortcut))
                {
                    return false;
                }
                // counter is passed by ref and RegisterHotkey may move it forward. Its distance
                // from oldcounter tells how many ids this probe used.
                int counter = 0xe226;
                int oldcounter = 0xe226;
                // Invoke blocks the worker thread until the registration has run on the UI thread.
                // That is where the handle of the MS_CaptureHistory window is read, and result is
                // set before the method returns it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    result = !new CaptureFixedRegionHotKeysManager().RegisterHotkey(template.Shortcut, template.TemplateName, (int)new WindowInteropHelper(MS_CaptureHistory.Instance).Handle, ref counter);
                    // A successful registration here is only a probe, so it is undone. For
                    // example, if counter came back as 0xe227, the loop runs once and unregisters
                    // id 0xe226. After a failed registration nothing is unregistered.
                    if (!result)
                    {
                        for (int i = 0; i < counter - oldcounter; i++)
                        {
                            int counter2 = oldcounter + i;
                            new CaptureFixedRegionHotKeysManager().UnregisterHotkey((int)new WindowInteropHelper(MS_CaptureHistory.Instance).Handle, ref counter2);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("IsShotcutAlreadyRegisteredByOtherApp ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return result;
        }

        /// <summary>
        /// Answers true when SaveHotKey on a new MS_Setting instance returns false. It also answers
        /// true when that call throws, so an error blocks the save the same way a clash does.
        /// </summary>
        private bool IsDuplicateShortcutGlobally()
        {
            try
            {
                MS_Setting settingsForm = new MS_Setting();
                return !settingsForm.SaveHotKey();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.IsDuplicateShortcutGlobally ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is duplicate shortcut within templates] [the specified template].
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="existingTemplates">The existing templates.</param>
        /// <returns></returns>
        private bool IsDuplicateShortcutWithinTemplates(WindowTemplate template, int selectedIndex, List<WindowTemplate> existingTemplates)
        {
            try
            {
                // Stops at the first match. The entry at selectedIndex is skipped so an edited
                // template is not compared with its own old version. Entries with an empty
                // shortcut never match, and the comparison ignores case. Example: with stored
                // shortcuts "Ctrl + Alt + 1" and "Ctrl + Alt + 2", the shortcut "ctrl + alt + 2"
                // gives false for selectedIndex 1 and true for selectedIndex 0.
                bool result = false;
                for (int i = 0; i < existingTemplates.Count() && !result; i++)
                {
                    if (i == selectedIndex) { continue; }

                    result = !string.IsNullOrEmpty(existingTemplates.ElementAtOrDefault(i).Shortcut)
                                && existingTemplates.ElementAtOrDefault(i).Shortcut.Equals(template.Shortcut, StringComparison.InvariantCultureIgnoreCase);
                }
                return result;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.IsDuplicateShortcutWithinTemplates ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            // An exception, for example from a null entry in the list, is logged and answered as a
            // duplicate.
            return true;
        }

        public void RemoveTemplateAt(int index)
        {
            try
            {
                // Negative indexes are ignored. An index at or past the end makes RemoveAt throw
                // if nothing earlier does. That exception is logged, and the stored list is not
                // replaced.
                if (index > -1)
                {
                    
                    var instance = AppConfig.GetInstance();
                    if (instance.FixedRegionTemplates == null) { return; }
                    var existingTemplates = instance.FixedRegionTemplates.ToList();
                    MS_CaptureHistory _captureFormObject = MS_CaptureHistory.Instance;
                    // The entry's hotkey is updated with true as the flag while the entry is still
                    // in the stored list, before its removal. This runs on the caller's thread,
                    // unlike the dispatcher call in SaveChanges.
                    _captureFormObject.UpdateHotkeyForTemplate(instance.FixedRegionTemplates.ElementAtOrDefault(index),true);
                    existingTemplates.RemoveAt(index);
                    instance.FixedRegionTemplates = existingTemplates.OrderBy(x => x.Width)
                                    .ThenBy(x => x.Height)
                                    .ToList();
                        // Runs only after the stored list has been replaced by the list without
                        // the removed entry.
                        MS_CaptureHistory.Instance.PopulateCaptureWindowTemplates();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.RemoveTemplateAt ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public bool SetShortcut(string shortcut, string shortcutName, PositionEnum position)
        {
            bool result = false;
            try
            {
                var windowTemplates = GetWindowTemplatesFromConf();
                if (windowTemplates != null)
                {
                    // Picks the first template whose name equals shortcutName ignoring case and
                    // whose position equals position. A template with a null TemplateName that is
                    // reached before a match makes Equals throw, which is logged.
                    var template = windowTemplates.Where(x => x.TemplateName.Equals(shortcutName, StringComparison.InvariantCultureIgnoreCase) && x.Position == position).FirstOrDefault();
                    if (template != null) 
                    { 
                        // The shortcut is set on the template object taken from the configuration,
                        // and the list is then assigned back sorted by width and height, the same
                        // order every other update keeps.
                        template.Shortcut = shortcut;

                        var instance = AppConfig.GetInstance();
                        instance.FixedRegionTemplates = windowTemplates.ToList();
                        instance.FixedRegionTemplates = instance.FixedRegionTemplates.OrderBy(x => x.Width)
                                    .ThenBy(x => x.Height)
                                    .ToList(); 
                    }

                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.SetShortcut ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return result;
        }

        public bool SetShortcut(string shortcut, int index)
        {
            bool result = false;
            try
            {
                var windowTemplates = GetWindowTemplatesFromConf();
                // index counts in the stored order, which is sorted by width then height. A
                // negative index passes this check, but ElementAtOrDefault then returns null, so
                // nothing changes.
                if (windowTemplates != null && index < windowTemplates.Count())
                {
                    var template = windowTemplates.ElementAtOrDefault(index);
                    if (template != null)
                    {
                        template.Shortcut = shortcut;

                        var instance = AppConfig.GetInstance();
                        instance.FixedRegionTemplates = windowTemplates.ToList();
                        instance.FixedRegionTemplates = instance.FixedRegionTemplates.OrderBy(x => x.Width)
                                    .ThenBy(x => x.Height)
                                    .ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.SetShortcut ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return result;
        }

        public WindowTemplate GetWindowTemplatesFromConfByShortcut(int modifierKeyCode, int virtualKeyCode)
        {
            WindowTemplate windowTemplate = null;
            try
            {
                var windowTemplates = GetWindowTemplatesFromConf();
                if (windowTemplates != null)
                {
                    // ShortcutHelper turns the key codes into a shortcut string. When it returns
                    // an empty string, the method returns null without searching.
                    var shortCutString = new ShortcutHelper().GetShortcutStringFromKeys(modifierKeyCode, virtualKeyCode);
                    if (!string.IsNullOrEmpty(shortCutString))
                    {
                        // Calling Equals on the lookup string rather than on x.Shortcut lets
                        // templates with a null shortcut be passed over instead of throwing. The
                        // first case-insensitive match wins.
                        return windowTemplates.Where(x => shortCutString.Equals(x.Shortcut, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.GetWindowTemplatesFromConf by shortcut ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return windowTemplate;
        }

        public WindowTemplate GetWindowTemplatesFromConfByShortcut(string shortCutString)
        {
            WindowTemplate windowTemplate = null;
            try
            {
                var windowTemplates = GetWindowTemplatesFromConf();
                if (windowTemplates != null)
                {
                    if (!string.IsNullOrEmpty(shortCutString))
                    {
                        // Same lookup as the key-code overload, without the conversion. A null or
                        // empty string returns null.
                        return windowTemplates.Where(x => shortCutString.Equals(x.Shortcut, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.GetWindowTemplatesFromConf by shortcut ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return windowTemplate;
        }

        public WindowTemplate GetWindowTemplatesFromConf(string templateName)
        {
            WindowTemplate windowTemplate = null;
            try
            {
                if (!string.IsNullOrEmpty(templateName))
                {
                    var windowTemplates = GetWindowTemplatesFromConf();
                    if (windowTemplates != null)
                    {
                        // The name comparison ignores case and the first match wins, so of two
                        // templates whose names differ only by case, only the earlier one in
                        // sorted order is returned.
                        return windowTemplates.Where(x => templateName.Equals(x.TemplateName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WindowTemplatesManager.GetWindowTemplatesFromConf by TemplateName ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return windowTemplate;
        }


        #endregion

        #region Enums

        /// <summary>
        /// Outcomes that SaveChanges reports through AddTemplateResponse.
        /// </summary>
        public enum AddTemplateResponseEnum
        {
            Success,
            Failed,
            DuplicateShortcutkey,
            DuplicateTemplate,
            HotKeyAlreadyRegistered

        }

        #endregion

        #region Delegates

        /// <summary>
        /// errorMessage defaults to null, which is what the Success call relies on.
        /// </summary>
        public delegate void AddTemplateResponseEventHandler(AddTemplateResponseEnum response, string errorMessage = null);

        #endregion

    }
}
