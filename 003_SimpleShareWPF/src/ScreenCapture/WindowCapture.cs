using System;
using System.Drawing;
using System.Runtime.InteropServices;
using ScreenCapture.Native;

namespace ScreenCapture
{
    /// <summary>
    /// One grab of the screen: the image of the region and the cursor that showed at that moment.
    /// Dispose frees both.
    /// </summary>
    public interface ICapture : IDisposable
    {
        Image Image { get; }

        /// <summary>
        /// A copy of the shown cursor, or null when it was hidden.
        /// </summary>
        Icon Cursor { get; }

        /// <summary>
        /// Where the cursor image's top left corner was, in screen pixels.
        /// </summary>
        Point CursorLocation { get; }
    }

    /// <summary>
    /// Grabs a rectangle of the screen, for the video frames and the image captures.
    /// </summary>
    public static class WindowCapture
    {
        /// <summary>
        /// The screen inside region (screen pixels) and the cursor.
        /// </summary>
        public static ICapture CaptureWindow(Rectangle region)
        {
            Bitmap image = new Bitmap(region.Width, region.Height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.CopyFromScreen(region.Location, Point.Empty, region.Size);
            }

            Icon cursor = null;
            Point cursorLocation = Point.Empty;
            CursorInfo info = default(CursorInfo);
            info.cbSize = Marshal.SizeOf(typeof(CursorInfo));
            if (NativeMethods.GetCursorInfo(out info) && info.flags == CursorState.CURSOR_SHOWING)
            {
                using (DeviceHandle icon = SafeNativeMethods.GetCursorIcon(info))
                using (IconInfo iconInfo = SafeNativeMethods.GetIconInfo(icon))
                {
                    if (iconInfo != null)
                    {
                        // The icon made from the handle does not own it; its clone owns a copy.
                        using (Icon shown = Icon.FromHandle(icon.Handle))
                        {
                            cursor = (Icon)shown.Clone();
                        }
                        cursorLocation = new Point(info.ptScreenPos.X - iconInfo.Hotspot.X, info.ptScreenPos.Y - iconInfo.Hotspot.Y);
                    }
                }
            }
            return new Capture(image, cursor, cursorLocation);
        }

        private sealed class Capture : ICapture
        {
            public Capture(Image image, Icon cursor, Point cursorLocation)
            {
                Image = image;
                Cursor = cursor;
                CursorLocation = cursorLocation;
            }

            public Image Image { get; private set; }

            public Icon Cursor { get; private set; }

            public Point CursorLocation { get; private set; }

            public void Dispose()
            {
                Image.Dispose();
                if (Cursor != null)
                {
                    Cursor.Dispose();
                }
            }
        }
    }
}
