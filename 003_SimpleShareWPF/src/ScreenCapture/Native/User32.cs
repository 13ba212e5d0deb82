using System;
using System.Runtime.InteropServices;

namespace ScreenCapture.Native
{
    /// <summary>
    /// Global hotkeys of user32.dll. The window handle comes in as an int, as HotKeysManager keeps it.
    /// </summary>
    public static class User32
    {
        [DllImport("user32.dll", EntryPoint = "RegisterHotKey", SetLastError = true)]
        private static extern int RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

        [DllImport("user32.dll", EntryPoint = "UnregisterHotKey", SetLastError = true)]
        private static extern int UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// Non-zero on success; WM_HOTKEY then reaches the window with this id.
        /// </summary>
        public static int RegisterHotKey(int hWnd, int id, int fsModifiers, int vk)
        {
            return RegisterHotKey(new IntPtr(hWnd), id, fsModifiers, vk);
        }

        public static int UnregisterHotKey(int hWnd, int id)
        {
            return UnregisterHotKey(new IntPtr(hWnd), id);
        }
    }
}
