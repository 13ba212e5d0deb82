using System;
using System.Linq;
using System.Management;

namespace SimpleShareWPF.Helpers
{
    /// <summary>
    /// The operating system and runtime, for the capture info and the problem report.
    /// </summary>
    public static class EnvironmentInfo
    {
        public static string OSVersion
        {
            get { return Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor; }
        }

        public static int OSBuild
        {
            get { return Environment.OSVersion.Version.Build; }
        }

        /// <summary>
        /// The Windows name, such as "Microsoft Windows 10 Pro", or the runtime's OS text when WMI
        /// cannot tell.
        /// </summary>
        public static string GetOSFriendlyName()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                {
                    ManagementObject os = searcher.Get().OfType<ManagementObject>().FirstOrDefault();
                    if (os != null)
                    {
                        return os["Caption"].ToString().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetOSFriendlyName ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// "x64" or "x86".
        /// </summary>
        public static string GetOSProcessorArchitecture()
        {
            return Environment.Is64BitOperatingSystem ? "x64" : "x86";
        }

        public static string EnvironmentToString()
        {
            return "Operating System: " + GetOSFriendlyName() + " " + GetOSProcessorArchitecture() + Environment.NewLine
                + "OS Version: " + OSVersion + "." + OSBuild + Environment.NewLine
                + ".NET Version: " + Environment.Version + Environment.NewLine
                + "Processors: " + Environment.ProcessorCount + Environment.NewLine;
        }
    }
}
