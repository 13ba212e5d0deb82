/*
 * Stores recording times by name in an XML file whose RecordingTime root holds Time elements, each
 * with ID, Name and RecordTime children. SetTime creates the file with an empty root when it is
 * absent and appends a record. GetTime returns the RecordTime text of the first record with a
 * matching Name, and DeleteTime removes that first match and rewrites the file. Every call reloads
 * the file from the configured path, so records added by one call are seen by the next.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.Configuration
{
    /// <summary>
    /// Without an access modifier the class is internal, usable only inside this assembly.
    /// </summary>
    class VideoRecording_Time
    {
        public static bool SetTime(string name, string time)
        {
            string AccountFileName = Constant.Constant.path_File_VideoRecording_Time;
            try
            {
                if (!File.Exists(AccountFileName))
                {
                    XmlTextWriter w = new XmlTextWriter(AccountFileName, Encoding.UTF8);
                    w.WriteStartDocument();
                    w.WriteStartElement("RecordingTime");
                    w.WriteEndElement();
                    w.WriteEndDocument();
                    w.Flush();
                    w.Close();
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(AccountFileName);
                XmlElement DocRoot = doc.CreateElement("Time");

                // This second load is used only to find the last Time record for numbering, and
                // all changes go into doc.
                XmlDocument ExistingAccXmlFile = new XmlDocument();
                ExistingAccXmlFile.XmlResolver = null;
                ExistingAccXmlFile.Load(AccountFileName);
                XmlNodeList accNodeList = ExistingAccXmlFile.SelectNodes("RecordingTime/Time");

                int total_accounts = accNodeList.Count;
                // Numbering follows the last record, not the highest: with IDs 2, 7 present the
                // new record gets 8, and on an empty root it gets 1. A non-numeric ID or one
                // outside Int16 range throws, and the method returns false.
                int new_account_id = 1;
                if (total_accounts != 0)
                {
                    XmlNode last_account = accNodeList.Item(total_accounts - 1);
                    new_account_id = Convert.ToInt16(last_account["ID"].InnerText) + 1;
                }

                XmlElement ID_Element = doc.CreateElement("ID");
                XmlText ID_Text = doc.CreateTextNode("" + new_account_id);
                ID_Element.AppendChild(ID_Text);
                DocRoot.AppendChild(ID_Element);
                doc.DocumentElement.AppendChild(DocRoot);

                XmlElement NameElement = doc.CreateElement("Name");
                XmlText nameText = doc.CreateTextNode(name);
                NameElement.AppendChild(nameText);
                DocRoot.AppendChild(NameElement);
                doc.DocumentElement.AppendChild(DocRoot);

                XmlElement ElementTime = doc.CreateElement("RecordTime");
                XmlText urlText = doc.CreateTextNode(time);
                ElementTime.AppendChild(urlText);
                DocRoot.AppendChild(ElementTime);
                // Re-appending DocRoot moves the existing child rather than copying it, so exactly
                // one Time element is added per call.
                doc.DocumentElement.AppendChild(DocRoot);

                doc.Save(AccountFileName);

            }
            catch (Exception exs)
            {
                Utilityhelper.WriteToLogFile("SetTime ex=" + exs.Message + exs.StackTrace, true, true, Utilityhelper.LogType.Error);
                return false;
            }
            return true;
        }

        public static string GetTime(string name)
        {
            // The empty string is returned for a missing file, for no matching name, or after a
            // logged failure.
            string url = string.Empty;

            string AccountFileName = Constant.Constant.path_File_VideoRecording_Time;

            try
            {
                if (File.Exists(AccountFileName))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(AccountFileName);
                    XmlElement DocRoot = doc.DocumentElement;

                    // A child without Name or RecordTime elements throws inside the loop, and the
                    // catch logs it so the empty result stands.
                    foreach (XmlNode node in DocRoot)
                    {
                        if (node["Name"].InnerText == name)
                        {
                            url = node["RecordTime"].InnerText;
                            return url;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetTime ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return url;
        }

        public static bool DeleteTime(string name)
        {
            string AccountFileName = Constant.Constant.path_File_VideoRecording_Time;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            if (File.Exists(AccountFileName))
            {
                // An unreadable file throws out of the method here, since Load runs before the
                // try.
                doc.Load(AccountFileName);
                XmlElement DocRoot = doc.DocumentElement;
                try
                {


                    foreach (XmlNode node in DocRoot)
                    {
                        if (node["Name"].InnerText == name)
                        {
                            node.ParentNode.RemoveChild(node);
                            // Stopping right after RemoveChild avoids continuing over the modified
                            // child list, so any duplicates past the first stay.
                            break;
                        }
                    }
                    doc.Save(AccountFileName);
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("DeleteTime ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                    return false;
                }
            }
            // A missing file counts as success, and the file is saved even when nothing matched.
            return true;
        }
    }
}
