/*
 * Defines the hotkey settings model and loads it at construction. SettingConfig wraps a
 * SettingDocuments collection of HotkeysConfig entries in a shape XmlSerializer can read and
 * write. SettingConfiguration reads the model from a file under the user's application-data folder
 * and seeds default hotkeys on first run. Its Add method updates the first entry or appends one,
 * then saves the whole model back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.Configuration
{
    public class SettingConfig
    {
        public SettingConfig()
        {
            Documents = new SettingDocuments();
        }


        public SettingDocuments Documents
        {
            set;
            get;
        }

    }

    /// <summary>
    /// XmlSerializer handles an ICollection type through its public Add method and integer indexer,
    /// so their HotkeysConfig parameter and return type decide the element type read and written
    /// for each entry.
    /// </summary>
    public class SettingDocuments : ICollection
    {
        ArrayList malDocuments;

        public SettingDocuments()
        {
            malDocuments = new ArrayList();
        }
        #region ICollection Members

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return malDocuments.Count; }
        }

        public void CopyTo(Array array, int index)
        {

        }

        public object SyncRoot
        {
            get { return null; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return malDocuments.GetEnumerator();
        }

        public HotkeysConfig this[int piIndex]
        {
            get { return (HotkeysConfig)malDocuments[piIndex]; }
        }

        public void Add(HotkeysConfig poDocument)
        {
            malDocuments.Add(poDocument);
        }

        public void Remove(HotkeysConfig poDocument)
        {
            malDocuments.Remove(poDocument);
        }
        #endregion

    }

    public class HotkeysConfig
    {
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create entries, and a property missing
        /// from the file keeps the default set here.
        /// </summary>
        public HotkeysConfig()
        {
            CaptureSelection = "PrtScrn";
            CaptureWindow = "Alt + PrtScrn";
            CaptureFullScreen = "Ctrl + PrtScrn";
        }

        public HotkeysConfig(string CaptureSelection, string CaptureWindow, string CaptureFullScreen)
        {
            this.CaptureSelection = CaptureSelection;
            this.CaptureWindow = CaptureWindow;
            this.CaptureFullScreen = CaptureFullScreen;
        }

        public string CaptureSelection { get; set; }
        public string CaptureWindow { get; set; }
        public string CaptureFullScreen { get; set; }

    }

    public class SettingConfiguration
    {
        public SettingConfig moSettingConfig;
        public SettingDocuments Documents
        {
            get
            {
                return moSettingConfig.Documents;
            }
        }

        /// <summary>
        /// The path combines the current user's application-data folder with a fixed subfolder and
        /// file name.
        /// </summary>
        public string SettingConfig_FilePAth = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TinyTake by FenroDor\\SettingConfig.dat");

        public SettingConfiguration()
        {
            Serializer oSerializer = new Serializer();
            moSettingConfig = new SettingConfig();
            // Replaces the object built just above, which is kept when the file exists but cannot
            // be read, so the next save writes a readable file.
            moSettingConfig = oSerializer.ReadDocumentsConfig(SettingConfig_FilePAth) ?? moSettingConfig;
            // Seeding happens only when the file is missing. In that case ReadDocumentsConfig
            // returned an empty model, so Add appends one entry and writes the file.
            if (!File.Exists(SettingConfig_FilePAth))
            {
                // These strings, not the HotkeysConfig defaults, are what a first run stores.
                Add("Shift+PrtScrn", "Alt+PrtScrn", "Ctrl+PrtScrn");
            }
        }    

        public bool Add(string CaptureSelection, string CaptureWindow, string CaptureFullScreen)
        {
            // Only the first entry is ever edited here. Any further entries loaded from the file
            // are saved back unchanged.
            HotkeysConfig mDocument = GetDocumentDetails();
            try
            {
                if (mDocument != null)
                {
                    mDocument.CaptureSelection = CaptureSelection;
                    mDocument.CaptureWindow = CaptureWindow;
                    mDocument.CaptureFullScreen = CaptureFullScreen;
                }
                else
                {
                    mDocument = new HotkeysConfig(CaptureSelection, CaptureWindow, CaptureFullScreen);
                    moSettingConfig.Documents.Add(mDocument);
                }

                Serializer oSerializer = new Serializer();

                // The whole model is rewritten on each call. The result is the save's success
                // flag, and the in-memory change stays even if saving fails.
                return oSerializer.SaveSettingConfig(moSettingConfig, SettingConfig_FilePAth);
            }
            catch (Exception exs)
            {
                Utilityhelper.WriteToLogFile("SettingConfiguration Add ex=" + exs.Message+exs.StackTrace, true, true, Utilityhelper.LogType.Error);
                return false;
            }
        }

        public HotkeysConfig GetDocumentDetails()
        {
            if ((moSettingConfig != null) && (moSettingConfig.Documents != null))
            {
                // This returns on the first iteration, so it yields the first entry, or null when
                // the collection is empty.
                foreach (HotkeysConfig oDocument in moSettingConfig.Documents)
                {
                    return oDocument;
                }
            }
            return null;
        }
    }  
}
