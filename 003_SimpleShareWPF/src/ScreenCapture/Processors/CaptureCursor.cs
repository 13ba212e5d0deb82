namespace ScreenCapture.Processors
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Security;

    using ScreenCapture.Native;

    /// <summary>
    /// Captures the mouse cursor.
    /// </summary>
    [SecurityCritical]
    public class CaptureCursor : IDisposable
    {
        /// <summary>
        /// Backing field for <see cref="Position"/>.
        /// </summary>
        private Point position;

        /// <summary>
        /// Contains a monochrome black and white image. If the size of the cursor
        /// is 32x64 pixels, the mask is 64x32 pixels (representing two cursors side-by-side)
        /// where the first cursor (32x32) is the "mask" used to create the appearance
        /// of the cursor and the second cursor is the "cursor image."
        /// </summary>
        private DeviceHandle mask;

        /// <summary>
        /// The size of the <see cref="CursorInfo"/> struct in bytes.
        /// </summary>
        private int cursorInfoSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureCursor"/> class.
        /// </summary>
        public CaptureCursor()
        {
            // One memory DC compatible with the desktop is created here and reused by every
            // GetBitmap call to hold the mask bitmap; Dispose releases it.
            var desktop = NativeMethods.GetDesktopWindow();

            using (var graphics = Graphics.FromHwnd(desktop))
            {
                this.mask = SafeNativeMethods.CreateCompatibleDC(graphics);
            }

            // Cached once; GetCursorInfo requires cbSize set to this size before each call.
            this.cursorInfoSize = Marshal.SizeOf(typeof(CursorInfo));
        }

        /// <summary>
        /// Gets the position of the mouse cursor.
        /// </summary>
        public Point Position
        {
            get
            {
                return this.position;
            }
        }

        /// <summary>
        /// Gets or sets the boundaries of the cursor in relation to the captureregion.
        /// </summary>
        public Rectangle CaptureRegion { get; set; }

        /// <summary>
        /// Gets the captured cursor as a bitmap.
        /// </summary>
        /// <returns>A captured cursor.</returns>
        /// <remarks>
        /// <para>
        /// See for more info http://msdn.microsoft.com/en-us/library/ms648070.aspx.
        /// </para>
        /// </remarks>
        public Bitmap GetBitmap()
        {
            var info = default(CursorInfo);
            info.cbSize = this.cursorInfoSize;

            bool cursorCaptured = NativeMethods.GetCursorInfo(out info);

            // Don't capture cursor
            if (!cursorCaptured)
                return null;

            // Only the exact showing state is captured; a hidden cursor gives null.
            if (info.flags != CursorState.CURSOR_SHOWING)
                return null;

            using (var cursor = SafeNativeMethods.GetCursorIcon(info))
            using (var cursorInfo = SafeNativeMethods.GetIconInfo(cursor))
            {
                if (cursorInfo == null)
                    return null;

                // Position becomes the image's top-left corner: pointer (500, 300) with hotspot
                // (10, 5) gives (490, 295), and a region at (400, 200) then gives (90, 95). Only
                // this corner is tested against the region, and Rectangle.Contains excludes the
                // right and bottom edges. Position is updated even when null is returned.
                this.position.X = info.ptScreenPos.X - cursorInfo.Hotspot.X;
                this.position.Y = info.ptScreenPos.Y - cursorInfo.Hotspot.Y;

                // Don't capture if it's not within the capture region
                if (!this.CaptureRegion.Contains(this.position))
                    return null;

                // Returns the cursor location relative to the capture region.
                this.position.X -= this.CaptureRegion.X;
                this.position.Y -= this.CaptureRegion.Y;

                Bitmap bitmap = null;

                // cursorInfo.MaskBitmap is 32 X 64
                using (var maskBitmap = Image.FromHbitmap(cursorInfo.MaskBitmap.Handle))
                {
                    // It's an animated cursor or it's a black and white icon
                    if (maskBitmap.Height == maskBitmap.Width * 2)
                    {
                        // Monochrome cursors stack two halves of equal width: a 32x64 mask gives
                        // size 32 and a 32x32 result.
                        int size = maskBitmap.Width;

                        // New bitmap is the extent of the static cursor (top half; 32 X 32)
                        bitmap = new Bitmap(maskBitmap.Width, maskBitmap.Width);

                        // Select the mask in our DC; this is made up of two sub images, the top icon sub image
                        // represents the alpha values for a 32x32 static cursor (or the first frame of an animated cursor),
                        // and the bottom sub image contains the color values for the first frame of an animated cursor.
                        var previous = NativeMethods.SelectObject(this.mask.Handle, cursorInfo.MaskBitmap.Handle);

                        // The bitmap for the result image.
                        using (var graphics = Graphics.FromImage(bitmap))
                        {
                            // Draw the bottom half first, then XOR the top half over it; the
                            // second blit combines with what the first left, so the order matters.
                            var hdc = graphics.GetHdc();

                            // Copy the bottom color icon sub image.
                            NativeMethods.BitBlt(hdc, 0, 0, size, size, this.mask.Handle, 0, size, CopyPixelOperation.SourceCopy);

                            // The reference for the white background color is the bottom image.
                            // Consider that a white pixel in the top (for NOTSRCCOPY lingo, Source) has a value of False or 0,
                            // and a black source pixel has a value of True or 1.
                            // Also consider black (True or 1) source pixels in DSna as unchanged pixels in the destination,
                            // and white (False or 0) pixels as inverted in the destination.
                            // Inversion apparently produces a black (0 or False) pixel for api calls, .Net likes -1 or True.
                            // So instances where the icon is white will result in a black color (because a white icon pixel is 0).
                            NativeMethods.BitBlt(hdc, 0, 0, size, size, this.mask.Handle, 0, 0, CopyPixelOperation.SourceInvert);

                            // The HDC must be released before the Graphics is disposed; GDI+
                            // drawing on it fails while it is held.
                            graphics.ReleaseHdc(hdc);
                        }

                        // Restore the DC's previous bitmap so the mask bitmap can be deleted.
                        NativeMethods.SelectObject(this.mask.Handle, previous);

                        // Find any pixels which are "White" and convert them to transparent.
                        bitmap.MakeTransparent(Color.White);
                    }
                    else
                    {
                        // icon is not animated, it has an alpha-channel.
                        // This method may return null.
                        using (var icon = Icon.FromHandle(cursor.Handle))
                        {
                            // Color cursor: the icon's bitmap keeps its alpha channel. The icon
                            // does not own the handle; the outer using releases it.
                            bitmap = icon.ToBitmap();
                        }
                    }
                }

                // The caller owns the bitmap. Null when cursor info is unavailable, the cursor is
                // not showing, icon info is missing, or the corner lies outside the region.
                return bitmap;
            }
        }

        /// <summary>
        /// Draws the cursor to the specified <see cref="Graphics"/> context.
        /// </summary>
        /// <param name="graphics">The targeted <see cref="Graphics"/> cotnext.</param>
        public void Draw(Graphics graphics)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            // GetBitmap sets Position relative to the region, so it must run before Position is
            // read.
            using (var cursor = this.GetBitmap())
            {
                // The cursor is null if it isn't present within the capture region
                if (cursor != null)
                    graphics.DrawImage(cursor, this.Position);
            }
        }

        /// <summary>
        /// Dispose the capture object.  
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="CaptureCursor"/> class.
        /// </summary>
        ~CaptureCursor()
        {
            // Finalizer calls Dispose(false)
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose the capture object.  
        /// </summary>
        /// <param name="disposing">true for disposing managed resources, false for finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit path touches mask; during finalization it may already have been
            // finalized itself.
            if (disposing)
            {
                this.mask.Dispose();
                this.mask = null;
            }
        }
    }
}
