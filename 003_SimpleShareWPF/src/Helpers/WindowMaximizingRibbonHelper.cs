/*
 * Makes a window maximize into the work area of the monitor it is on instead of covering the whole
 * screen. win_SourceInitialized, which has a SourceInitialized handler signature, adds a message
 * hook to the window. WindowProc catches WM_GETMINMAXINFO, and WmGetMinMaxInfo rewrites the
 * maximize position and size from the nearest monitor's work area and DPI. The nested structs
 * mirror the Win32 POINT, RECT, MONITORINFO and MINMAXINFO layouts used by the P/Invoke calls.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace SimpleShareWPF.Helpers
{
    public class WindowMaximizingRibbonHelper
    {
        /// <summary>
        /// Sequential layout keeps x and then y as two 32-bit ints, matching the native POINT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
            public int x;
            public int y;


        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// GetMonitorInfo needs cbSize set to the struct's size before the call, so it is
            /// filled in when the object is constructed.
            /// </summary>
            public int cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public static readonly RECT Empty = new RECT();

            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Width is the absolute difference, while Height is plain bottom minus top and can be
            /// negative.
            /// </summary>
            public int Width
            {
                get {
                    return Math.Abs(right - left);
                }
            }
            public int Height { get { return bottom - top; } }
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
            public RECT(RECT rcSrc)
            {
                left = rcSrc.left;
                top = rcSrc.top;
                right = rcSrc.right;
                bottom = rcSrc.bottom;
            }

            /// <summary>
            /// True when the rectangle has no area or is inverted, e.g. left 10 and right 10.
            /// </summary>
            public bool IsEmpty { get { return left >= right || top >= bottom; } }
            public override string ToString()
            {
                if (this == RECT.Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            public override bool Equals(object obj)
            {
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }

            /// <summary>Return the HashCode for this struct (not garanteed to be unique)</summary>
            public override int GetHashCode()
            {
                // Sums the four fields, so rectangles with equal totals, such as (0,0,1,2) and
                // (1,0,0,2), share a hash; Equals still tells them apart.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }


            /// <summary> Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            /// <summary>Determine if 2 RECT are different(deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr MonitorFromPoint(POINT pt, MonitorOptions dwFlags);

        public enum DpiType
        {
            Effective = 0,
            Angular = 1,
            Raw = 2,
        }



        [DllImport("Shcore.dll")]
        static extern IntPtr GetDpiForMonitor([In] IntPtr hmonitor, [In] DpiType dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, Int32 flags);


        /// <summary>
        /// The field order must match the native MINMAXINFO, because the struct is read from and
        /// written back to the message's lParam.
        /// </summary>
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };


        private enum MonitorOptions : uint
        {
            MONITOR_DEFAULTTONULL = 0x00000000,
            MONITOR_DEFAULTTOPRIMARY = 0x00000001,
            MONITOR_DEFAULTTONEAREST = 0x00000002
        }

        /// <summary>
        /// Window position saved when the source is initialized. The DPI below comes from the
        /// window's current monitor, not from this position. These fields are shared by
        /// every window using the helper.
        /// </summary>
        private static int Left = 0;
        private static int Top = 0;

        /// <summary>
        /// Adds one hook per call. If sender is not a Window, the interop helper cannot be built,
        /// and the empty catch leaves the window without the hook.
        /// </summary>
        public static void win_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                if (sender is Window)
                {
                    Left = (int)((Window)sender).Left;
                    Top = (int)((Window)sender).Top;
                }
                IntPtr handle = (new WindowInteropHelper(sender as Window)).Handle;
                HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
            }
            catch
            {

            }
        }

        /// <summary>
        /// 0x0024 is WM_GETMINMAXINFO. handled is set so WPF does no further processing of it, and
        /// 0 is returned as Windows expects for a processed message. Every other message passes
        /// through untouched.
        /// </summary>
        static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }
            return (IntPtr)0;
        }

        static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            try
            {
                MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

                // Adjust the maximized size and position to the monitor nearest the window
                int MONITOR_DEFAULTTONEAREST = 0x00000002;
                IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

                if (monitor != System.IntPtr.Zero)
                {

                    MONITORINFO monitorInfo = new MONITORINFO();
                    GetMonitorInfo(monitor, monitorInfo);
                    RECT rcWorkArea = monitorInfo.rcWork;
                    RECT rcMonitorArea = monitorInfo.rcMonitor;
                    // The maximize position is the work area's offset inside the monitor; a
                    // 40-pixel taskbar on the left gives work-area left 40 and monitor left 0, so
                    // x = 40.
                    mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                    mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                    uint dpix = 0;
                    uint dpiy = 0;
                    // The effective DPI is returned per axis; dpix and dpiy keep their initial 0
                    // if the call fails.
                    GetDpiForMonitor(monitor, DpiType.Effective, out dpix, out dpiy);
                    // The maximized size is the work area, not the full monitor area, converted
                    // with the window's current monitor's DPI.
                    mmi.ptMaxSize.x = (int)Utilityhelper.GetDIPIndependent(Math.Abs(rcWorkArea.right - rcWorkArea.left), dpix);
                    mmi.ptMaxSize.y = (int)Utilityhelper.GetDIPIndependent(Math.Abs(rcWorkArea.bottom - rcWorkArea.top), dpiy);
                }
                // mmi is a copy of the native struct, so the changes take effect only once written
                // back to lParam. When no monitor was found, the struct is written back unchanged.
                Marshal.StructureToPtr(mmi, lParam, true);
            }
            catch
            {

            }
        }
    }
}
