using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;
using ScreenCapture.Native;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.WPFForm;

namespace ScreenCapture
{
    /// <summary>
    /// The image captures that MS_CaptureHistory.CaptureAction starts (tray, hotkeys, templates,
    /// the history's Capture button): each grabs the screen, saves the grab as PNG and opens it in
    /// the image editor.
    /// </summary>
    public static class ImageCapture
    {
        /// <summary>
        /// Time for a just-closed menu or the hidden hub to leave the screen before it is grabbed.
        /// </summary>
        private const int ScreenSettleTime = 200;

        /// <summary>
        /// An empty region lets the user select one on the frozen screen; else that screen
        /// rectangle (a fixed-region template) is captured.
        /// </summary>
        public static void CaptureRegion(Rectangle region)
        {
            try
            {
                if (!region.IsEmpty)
                {
                    OpenInEditor(CaptureScreen(region));
                    return;
                }
                Rectangle virtualScreen = SystemInformation.VirtualScreen;
                BitmapSource screen = CaptureScreen(virtualScreen);
                region = CaptureOverlay.SelectRegion(screen, SimpleShareWPF.Constant.Constant.TXTCURSORIMAGE);
                if (!region.IsEmpty)
                {
                    OpenInEditor(new CroppedBitmap(screen, new Int32Rect(region.X - virtualScreen.X, region.Y - virtualScreen.Y, region.Width, region.Height)));
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ImageCapture.CaptureRegion ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The active window. Windows of this program (the hub, the tray menu) and topmost ones
        /// such as the taskbar are passed over for the next visible window below them.
        /// </summary>
        public static void CaptureWindow()
        {
            try
            {
                uint ownProcess = (uint)Process.GetCurrentProcess().Id;
                IntPtr window = NativeMethods.GetForegroundWindow();
                while (window != IntPtr.Zero)
                {
                    uint process;
                    int cloaked;
                    NativeMethods.RECT bounds;
                    NativeMethods.GetWindowThreadProcessId(window, out process);
                    NativeMethods.DwmGetWindowAttribute(window, NativeMethods.DWMWA_CLOAKED, out cloaked, sizeof(int));
                    if (process != ownProcess && cloaked == 0 && NativeMethods.IsWindowVisible(window) && !NativeMethods.IsIconic(window)
                        && (NativeMethods.GetWindowLong(window, NativeMethods.GWL_EXSTYLE) & NativeMethods.WS_EX_TOPMOST) == 0
                        && NativeMethods.GetWindowRect(window, out bounds))
                    {
                        Rectangle area = Rectangle.Intersect(Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), SystemInformation.VirtualScreen);
                        if (!area.IsEmpty)
                        {
                            OpenInEditor(CaptureScreen(area));
                            return;
                        }
                    }
                    window = NativeMethods.GetWindow(window, NativeMethods.GW_HWNDNEXT);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ImageCapture.CaptureWindow ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The whole screen the mouse is on.
        /// </summary>
        public static void CaptureFullScreen()
        {
            try
            {
                OpenInEditor(CaptureScreen(Screen.FromPoint(Cursor.Position).Bounds));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ImageCapture.CaptureFullScreen ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The screen inside bounds (screen pixels), without the cursor.
        /// </summary>
        public static BitmapSource CaptureScreen(Rectangle bounds)
        {
            Thread.Sleep(ScreenSettleTime);
            using (ICapture capture = WindowCapture.CaptureWindow(bounds))
            {
                IntPtr hBitmap = ((Bitmap)capture.Image).GetHbitmap();
                try
                {
                    BitmapSource screen = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    screen.Freeze();
                    return screen;
                }
                finally
                {
                    NativeMethods.DeleteObject(hBitmap);
                }
            }
        }

        /// <summary>
        /// Saves the capture under the untitled images and opens it in a new editor, unsaved.
        /// </summary>
        private static void OpenInEditor(BitmapSource image)
        {
            string path = Path.Combine(SimpleShareWPF.Constant.Constant.Path_ApplicationData_UntitedImages, "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture) + SimpleShareWPF.Constant.Constant.PNG_Extention);
            Utilityhelper.SaveCaptureImagePNG(image, path);
            MS_Editor editor = new MS_Editor(Utilityhelper.CropSettings(), true);
            if (editor.SetImage(path, true, true))
            {
                ElementHost.EnableModelessKeyboardInterop(editor);
                editor.Show();
                editor.Activate();
            }
        }
    }
}
