using System;
using System.Data;
using System.IO;

namespace SimpleShareWPF.Helpers
{
    /// <summary>
    /// Keeps a DataTable in a file (XML with its schema), as the history cache and the video
    /// projects do.
    /// </summary>
    public static class DataTable_ExportImport
    {
        public static void SetDataSourceToFile(DataTable table, string path)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                if (string.IsNullOrEmpty(table.TableName))
                {
                    table.TableName = "Table";
                }
                table.WriteXml(path, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetDataSourceToFile ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The table saved in the file, or null when the file is missing or cannot be read.
        /// </summary>
        public static DataTable GetDataSourceFromFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    DataTable table = new DataTable();
                    table.ReadXml(path);
                    return table;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetDataSourceFromFile ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }
    }
}
