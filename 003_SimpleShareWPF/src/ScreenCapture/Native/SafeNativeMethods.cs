using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ScreenCapture.Native
{
    /// <summary>
    /// Handle-making calls for CaptureCursor; what they hand out is a DeviceHandle the caller
    /// disposes.
    /// </summary>
    internal static class SafeNativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct ICONINFO
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteDC(IntPtr hdc);

        [DllImport("user32.dll")]
        private static extern IntPtr CopyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);

        /// <summary>
        /// A memory device context compatible with the device of graphics.
        /// </summary>
        internal static DeviceHandle CreateCompatibleDC(Graphics graphics)
        {
            IntPtr hdc = graphics.GetHdc();
            try
            {
                return new DeviceHandle(CreateCompatibleDC(hdc), DeleteDC);
            }
            finally
            {
                graphics.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// A copy of the cursor that info shows; disposing it destroys the copy only.
        /// </summary>
        internal static DeviceHandle GetCursorIcon(CursorInfo info)
        {
            return new DeviceHandle(CopyIcon(info.hCursor), DestroyIcon);
        }

        /// <summary>
        /// The hotspot and the bitmaps of an icon, or null when Windows gives none.
        /// </summary>
        internal static IconInfo GetIconInfo(DeviceHandle icon)
        {
            ICONINFO info;
            if (!GetIconInfo(icon.Handle, out info))
            {
                return null;
            }
            return new IconInfo
            {
                Hotspot = new Point(info.xHotspot, info.yHotspot),
                MaskBitmap = new DeviceHandle(info.hbmMask, NativeMethods.DeleteObject),
                ColorBitmap = new DeviceHandle(info.hbmColor, NativeMethods.DeleteObject)
            };
        }
    }

    /// <summary>
    /// What GetIconInfo tells of an icon; disposing it deletes the two bitmaps Windows made for it.
    /// </summary>
    internal sealed class IconInfo : IDisposable
    {
        public Point Hotspot;
        public DeviceHandle MaskBitmap;
        public DeviceHandle ColorBitmap;

        public void Dispose()
        {
            MaskBitmap.Dispose();
            ColorBitmap.Dispose();
        }
    }
}
