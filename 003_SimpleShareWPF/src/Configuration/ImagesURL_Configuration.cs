/*
 * Keeps name-to-URL records in an XML file, each an Image element with ID, Name and URL children
 * under an Images root. SetImagesURL creates the file with an empty root when it is absent and
 * appends a numbered record. GetURL returns the URL of the first record whose Name matches, and
 * DeleteUrl removes that first match and saves. Each method reloads the file from the configured
 * path, so no state is kept between calls.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.Configuration
{
    public class ImagesURL_Configuration
    {         
        public static bool SetImagesURL(string name, string URL)
        {
            string AccountFileName = Constant.Constant.path_File_ImagesURl;
            try
            {
                // The empty root is written first so that the Load below always finds a document
                // element to append to.
                if (!File.Exists(AccountFileName))
                {
                    XmlTextWriter w = new XmlTextWriter(AccountFileName, Encoding.UTF8);
                    w.WriteStartDocument();
                    w.WriteStartElement("Images");
                    w.WriteEndElement();
                    w.WriteEndDocument();
                    w.Flush();
                    w.Close();
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(AccountFileName);
                XmlElement DocRoot = doc.CreateElement("Image");

                XmlDocument ExistingAccXmlFile = new XmlDocument();
                ExistingAccXmlFile.XmlResolver = null;
                ExistingAccXmlFile.Load(AccountFileName);
                XmlNodeList accNodeList = ExistingAccXmlFile.SelectNodes("Images/Image");

                int total_accounts = accNodeList.Count;
                // The new ID is the last record's ID plus one, not the largest: with IDs 1, 2, 5
                // the next is 6, and after deleting ID 3 from 1, 2, 3 it is 3 again. An ID that is
                // not numeric or lies outside Int16 range throws, and the catch returns false.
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
                // AppendChild on a node already in the tree moves it, so the later calls with
                // DocRoot keep it as the single last child instead of adding copies.
                doc.DocumentElement.AppendChild(DocRoot);

                XmlElement NameElement = doc.CreateElement("Name");
                XmlText nameText = doc.CreateTextNode(name);
                NameElement.AppendChild(nameText);
                DocRoot.AppendChild(NameElement);
                doc.DocumentElement.AppendChild(DocRoot);

                XmlElement ElementURL = doc.CreateElement("URL");
                XmlText urlText = doc.CreateTextNode(URL);
                ElementURL.AppendChild(urlText);
                DocRoot.AppendChild(ElementURL);
                doc.DocumentElement.AppendChild(DocRoot);
                // Names are not checked for duplicates, so repeated calls add several records with
                // the same Name.
                doc.Save(AccountFileName);

            }
            catch (Exception exs)
            {
                Utilityhelper.WriteToLogFile("SetImagesURL ex=" + exs.Message+exs.StackTrace, true, true, Utilityhelper.LogType.Error);
                return false;
            }
            return true;
        }
        
        public static string GetURL(string name)
        {
            string url = string.Empty;

            string AccountFileName = Constant.Constant.path_File_ImagesURl;

            try
            {
                if (File.Exists(AccountFileName))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(AccountFileName);
                    XmlElement DocRoot = doc.DocumentElement;

                    // Children are compared in file order and the first match wins. A child
                    // lacking Name or URL throws, which is logged and leaves the empty result.
                    foreach (XmlNode node in DocRoot)
                    {
                        if (node["Name"].InnerText == name)
                        {
                            url = node["URL"].InnerText;
                            return url;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetURL ex=" + ex.Message+ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return url;
        }

        public static bool DeleteUrl(string name)
        {
            string AccountFileName = Constant.Constant.path_File_ImagesURl;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            if (File.Exists(AccountFileName))
            {
                // Load sits outside the try, so an unreadable file throws to the caller instead of
                // returning false.
                doc.Load(AccountFileName);
                XmlElement DocRoot = doc.DocumentElement;
                try
                {


                    foreach (XmlNode node in DocRoot)
                    {
                        if (node["Name"].InnerText == name)
                        {
                            node.ParentNode.RemoveChild(node);
                            // Leaving the loop right after RemoveChild stops enumeration over the
                            // modified child list and removes only the first match.
                            break;
                        }
                    }
                    // The file is rewritten even when no name matched, and a missing file also
                    // yields true.
                    doc.Save(AccountFileName);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
