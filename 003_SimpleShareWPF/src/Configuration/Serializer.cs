/*
 * Loads and stores three configuration types (SettingConfig, AccountConfig, AppConfig) as XML
 * through XmlSerializer, with a read method and a save method for each that take the file path.
 * The reads share one pattern. A missing file yields a freshly constructed default object, an
 * existing file is deserialized through a reader with external resolution turned off, and any
 * failure yields null, so callers can tell a missing file from an unreadable one. Saves create or
 * truncate the file and report whether serialization succeeded. The class keeps no fields, so any
 * instance behaves like any other.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SimpleShareWPF.Configuration
{
    public class Serializer
    {
        public Serializer()
        {
        }       

        public SettingConfig ReadDocumentsConfig(string pstrsettingConfigFileName)
        {
            XmlSerializer oSerializer;
            XmlSerializerNamespaces oSerializerNamespaces;
            SettingConfig oSettingConfig = null;
            FileStream Filestream = null;
            try
            {
                oSerializer = new XmlSerializer(typeof(SettingConfig));
                oSerializerNamespaces = new XmlSerializerNamespaces();
                if (File.Exists(pstrsettingConfigFileName))
                {
                    // FileShare.ReadWrite lets the file be opened while other handles still have
                    // it open for reading or writing.
                    Filestream = new FileStream(pstrsettingConfigFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    XmlTextReader oReader = new XmlTextReader(Filestream);
                    // With no resolver, DTDs or entities that point at external files or URLs are
                    // not fetched during deserialization.
                    oReader.XmlResolver = null;
                    oSettingConfig = (SettingConfig)oSerializer.Deserialize(oReader);
                }
                else
                {
                    oSettingConfig = new SettingConfig();
                }
                return oSettingConfig;
            }
            catch
            {
                // Null, unlike the default object above, signals that the file exists but could
                // not be opened or parsed.
                return null;
            }
            finally
            {
                // The stream is closed on every path, including a failed deserialize.
                if (Filestream != null)
                    Filestream.Close();
            }
        }

        public bool SaveSettingConfig(SettingConfig moSettinfConfig, string pstrDocumentConfigFileName)
        {
            XmlSerializer oSerializer;
            XmlSerializerNamespaces oSerializerNamespaces;
            TextWriter oTextWriter = null;
            try
            {
                oSerializer = new XmlSerializer(typeof(SettingConfig));
                oSerializerNamespaces = new XmlSerializerNamespaces();
                // FileMode.Create truncates an existing file, so a serialization that fails
                // partway leaves a partial file rather than the previous contents.
                oTextWriter = new StreamWriter(
                                                        new FileStream(pstrDocumentConfigFileName,
                                                                            FileMode.Create,
                                                                            FileAccess.ReadWrite, FileShare.Read));

                oSerializer.Serialize(oTextWriter, moSettinfConfig, oSerializerNamespaces);
                return true;
            }
            catch (Exception)
            {
                // Any exception from opening the file or serializing becomes false.
                return false;
            }
            finally
            {
                if (oTextWriter != null)
                {
                    // Buffered text reaches disk only at this Flush and Close, after the return
                    // value is fixed, so an I/O error here leaves the method as an exception
                    // rather than as false.
                    oTextWriter.Flush();
                    oTextWriter.Close();
                }
            }
        }

        public AccountConfig ReadAccountConfig(string AccountConfig_FilePAth)
        {
            XmlSerializer oSerializer;
            XmlSerializerNamespaces oSerializerNamespaces;
            AccountConfig oAccountConfig = null;
            FileStream Filestream = null;
            try
            {
                oSerializer = new XmlSerializer(typeof(AccountConfig));
                oSerializerNamespaces = new XmlSerializerNamespaces();
                if (File.Exists(AccountConfig_FilePAth))
                {
                    Filestream = new FileStream(AccountConfig_FilePAth, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    XmlTextReader oReader = new XmlTextReader(Filestream);
                    oReader.XmlResolver = null;
                    oAccountConfig = (AccountConfig)oSerializer.Deserialize(oReader);
                }
                else
                {
                    oAccountConfig = new AccountConfig();
                }
                return oAccountConfig;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (Filestream != null)
                    Filestream.Close();
            }
        }

        public bool SaveAccountConfig(AccountConfig moAccountConfig, string AccountConfig_FilePAth)
        {
            XmlSerializer oSerializer;
            XmlSerializerNamespaces oSerializerNamespaces;
            TextWriter oTextWriter = null;
            try
            {               
                oSerializer = new XmlSerializer(typeof(AccountConfig));
                oSerializerNamespaces = new XmlSerializerNamespaces();
                oTextWriter = new StreamWriter(
                                                        new FileStream(AccountConfig_FilePAth,
                                                                            FileMode.Create,
                                                                            FileAccess.ReadWrite, FileShare.Read));

                oSerializer.Serialize(oTextWriter, moAccountConfig, oSerializerNamespaces);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (oTextWriter != null)
                {
                    oTextWriter.Flush();
                    oTextWriter.Close();
                }
            }
        }

        /// <summary>
        /// Same contract as ReadDocumentsConfig, for the application settings (config.dat).
        /// </summary>
        public AppConfig ReadAppConfig(string AppConfig_FilePAth)
        {
            FileStream Filestream = null;
            try
            {
                // The XmlSerializer is built only when there is a file to read, and a missing file
                // returns before it is created.
                if (!File.Exists(AppConfig_FilePAth))
                {
                    return new AppConfig();
                }
                Filestream = new FileStream(AppConfig_FilePAth, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlTextReader oReader = new XmlTextReader(Filestream);
                oReader.XmlResolver = null;
                return (AppConfig)new XmlSerializer(typeof(AppConfig)).Deserialize(oReader);
            }
            catch
            {
                return null;
            }
            finally
            {
                if (Filestream != null)
                    Filestream.Close();
            }
        }

        /// <summary>
        /// Same truncating write as SaveSettingConfig, for the application settings.
        /// </summary>
        public bool SaveAppConfig(AppConfig moAppConfig, string AppConfig_FilePAth)
        {
            TextWriter oTextWriter = null;
            try
            {
                oTextWriter = new StreamWriter(new FileStream(AppConfig_FilePAth, FileMode.Create, FileAccess.ReadWrite, FileShare.Read));
                new XmlSerializer(typeof(AppConfig)).Serialize(oTextWriter, moAppConfig, new XmlSerializerNamespaces());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closing the StreamWriter also closes the FileStream it wraps.
                if (oTextWriter != null)
                {
                    oTextWriter.Flush();
                    oTextWriter.Close();
                }
            }
        }
    }
}
