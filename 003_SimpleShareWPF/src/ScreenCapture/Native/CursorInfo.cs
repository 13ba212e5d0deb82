using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ScreenCapture.Native
{
    /// <summary>
    /// The CURSORINFO that GetCursorInfo fills; cbSize must hold its size before the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CursorInfo
    {
        public int cbSize;
        public CursorState flags;
        public IntPtr hCursor;
        public Point ptScreenPos;
    }

    /// <summary>
    /// CURSORINFO.flags: 0 when the cursor is hidden.
    /// </summary>
    internal enum CursorState
    {
        CURSOR_SHOWING = 0x00000001
    }
}
