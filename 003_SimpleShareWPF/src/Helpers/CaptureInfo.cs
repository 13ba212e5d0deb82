/*
 * Holds details of a captured window and its process, and converts them to and from JSON text with
 * Json.NET.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;

namespace SimpleShareWPF.Helpers
{
    [Serializable]
    public class CaptureInfo
    {
        public int WindowHandle;
        public string WindowTitle;
        public string CompanyName;
        public string FileDescription;
        public string FileName;
        public string FileVersion;
        public string Copyright;
        public string ProductName;
        public string ProductVersion;
        public System.Drawing.Rectangle WindowGuiRectangle;
        public uint ProcessId;
        public bool IsBrowser;
        public string BrowserURL;
        public string FileID;

        public static CaptureInfo DeserializeFromJson(string captureInfoJsonString)
        {
            // Json.NET fills the public fields whose names match. The JSON text "null" gives a
            // null result, and malformed text throws.
            var captureInfo = JsonConvert.DeserializeObject<CaptureInfo>(captureInfoJsonString);

            return captureInfo;
        }
        public static string SerializeToJson(CaptureInfo captureInfo)
        {
            string captureInfoJsonString = JsonConvert.SerializeObject(captureInfo);
            return captureInfoJsonString;
        }
    }
}
