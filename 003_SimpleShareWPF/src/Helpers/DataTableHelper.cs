using System.Data;
using System.Xml;
using Newtonsoft.Json;

namespace SimpleShareWPF.Helpers
{
    public static class DataTableHelper
    {
        /// <summary>
        /// Adds a column of the default value's type with that default, unless the table has it
        /// already.
        /// </summary>
        public static DataTable AddColumnsToDT(string columnName, DataTable table, object defaultValue)
        {
            if (!table.Columns.Contains(columnName))
            {
                table.Columns.Add(columnName, defaultValue.GetType()).DefaultValue = defaultValue;
            }
            return table;
        }

        /// <summary>
        /// A server's JSON reply as a DataSet: each JSON object that holds other objects or arrays
        /// becomes a table named after its key, e.g. {"ms_response":{"files":[...]}} gives the
        /// tables "ms_response" and "files". A root name wraps a reply that has several top-level
        /// keys.
        /// </summary>
        public static DataSet GetDataFromJSON(string json, string rootName)
        {
            XmlDocument document = string.IsNullOrEmpty(rootName) ? JsonConvert.DeserializeXmlNode(json) : JsonConvert.DeserializeXmlNode(json, rootName);
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(new XmlNodeReader(document));
            return dataSet;
        }
    }
}
