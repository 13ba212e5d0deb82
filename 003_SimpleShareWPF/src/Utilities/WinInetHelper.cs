using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;

namespace SimpleShareWPF.Utilities
{
    public static class WinInetHelper
    {
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool InternetSetOption(int hInternet, int dwOption,
            IntPtr lpBuffer, int dwBufferLength);

        public static bool SupressCookiePersist()
        {
            return SetOption(81, 3);
        }

        public static bool EndBrowserSession()
        {
            return SetOption(42, null);
        }

        /// <summary>
        /// The optional value is written to 4 bytes of unmanaged memory that are freed after the
        /// call. Null passes a null pointer with size 0. Handle 0 applies the option process-wide.
        /// </summary>
        private static bool SetOption(int settingCode, int? option)
        {
            IntPtr optionPtr = IntPtr.Zero;
            int size = 0;
            if (option.HasValue)
            {
                size = 4;
                optionPtr = Marshal.AllocCoTaskMem(size);
                Marshal.WriteInt32(optionPtr, option.Value);
            }

            bool success = InternetSetOption(0, settingCode, optionPtr, size);

            if (optionPtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(optionPtr);

            return success;
        }
    }
}
