/*
 * Handles part of the editor window's work: wiring canvas and menu events, pasting from the
 * clipboard, opening the text dialog, loading drawing defaults from the app configuration, keeping
 * the title current, lining the drawing canvas up with the background image, and building a
 * "capture info" strip that is joined under a screenshot. Paste either adds copied tools or an
 * image to this canvas, or saves the clipboard image and hands it to a new editor window that
 * replaces this one. OnCaptureInfoLoaded reads the screenshot in FileName and asks
 * CreateCaptureInfoBox for a strip image. It stacks the two into a new PNG and then queues the UI
 * calls that swap the background, resize the canvas and realign it. The shared state is
 * drawingCanvas, imageBackground, FileName, imagePath, lastSaveFullPath and dir, and every method
 * logs its exceptions through Utilityhelper.WriteToLogFile instead of rethrowing them.
 */
#region

using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using CSharpAnalytics;
using DrawToolsLib;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;

using System.Windows.Controls;
using System.Windows.Media.Effects;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Dialog;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Windows.Size;
using Color = System.Drawing.Color;
using Pen = System.Drawing.Pen;
using Image = System.Drawing.Image;
using Path = System.IO.Path;

#endregion

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    ///     Interaction logic for MS_Editor.xaml
    /// </summary>
    public partial class MS_Editor : Window, IDisposable, INotifyPropertyChanged
    {
        #region Editor Loading

        /// <summary>
        ///     Subscribe to Event of control and drawing canvas
        /// </summary>
        private void SubscribeToEvents()
        {
            //For window resize event
            SizeChanged += Window_SizeChanged;

            //Notify to editor when selected tool didn't draw anythings
            drawingCanvas.MouseUp -= Uc_IconTray.CheckTool_Selected;
            // Removing the handler before adding it keeps exactly one subscription, even if
            // SubscribeToEvents runs again on the same window, so one mouse-up never runs
            // CheckTool_Selected twice.
            drawingCanvas.MouseUp += Uc_IconTray.CheckTool_Selected;

            // The same remove-then-add pattern keeps a single IsDirtyChanged subscription.
            drawingCanvas.IsDirtyChanged -= drawingCanvas_IsDirtyChanged;
            drawingCanvas.IsDirtyChanged += drawingCanvas_IsDirtyChanged;


            //UpdateMagnifying Scale while tool "resize selected object" is resizing
            drawingCanvas.NotifyEditorForMagnifyingScaleChange -= UpdateMagnifyingScaleOnToolbar;
            // The canvas raises this while objects are being resized, and the handler below
            // forwards the value to the toolbar.
            drawingCanvas.NotifyEditorForMagnifyingScaleChange += UpdateMagnifyingScaleOnToolbar;

            //END : UpdateMagnifying Scale while tool "resize selected object" is resizing

            #region Edit menu item events

            menuEdit.SubmenuOpened += new RoutedEventHandler(menuEdit_SubmenuOpened);
            // These menu handlers are attached with += only, with no prior removal.
            menuEditSelectAll.Click += new RoutedEventHandler(menuEditSelectAll_Click);
            menuEditUnselectAll.Click += new RoutedEventHandler(menuEditUnselectAll_Click);
            menuEditDelete.Click += new RoutedEventHandler(menuEditDelete_Click);
            menuEditDeleteAll.Click += new RoutedEventHandler(menuEditDeleteAll_Click);
            menuEditMoveToFront.Click += new RoutedEventHandler(menuEditMoveToFront_Click);
            menuEditMoveToBack.Click += new RoutedEventHandler(menuEditMoveToBack_Click);

            #endregion
        }

        /// <summary>
        /// Receives the current scale and whether the resize tool is active. The toolbar shows the
        /// number only while the tool is active, and otherwise it hides the scale readout.
        /// </summary>
        private void UpdateMagnifyingScaleOnToolbar(double magnifyingScale, bool isToolSelected)
        {
            if (isToolSelected)
            {
                Uc_IconTray.SetMagnifyingScale(magnifyingScale);
            }
            else
            {
                // This branch is reached only when isToolSelected is false, so the call always
                // passes false, which hides the readout.
                Uc_IconTray.SetMagnifierScaleVisibility(isToolSelected);
            }
        }

        #endregion

        #region Edit Menu Clicks

        /// <summary>
        ///     ctrl+v : Paste from clipboard
        /// </summary>
        private void menuEditPaste_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // "ToolData" is a custom clipboard format for copied drawing objects. The as-cast
                // gives null when the clipboard holds anything else, so this step is skipped and
                // the image check below still runs. If the clipboard carries both formats, both
                // pastes happen.
                ToolData data = Clipboard.GetData("ToolData") as ToolData;
                if (data != null)
                {
                    // The copied tool payload is loaded into the current canvas, and the event is
                    // recorded for analytics only after a successful load.
                    drawingCanvas.LoadCopyPasteTool(data.Data, 0);
                    Helpers.TrackingHelper.TrackEvent(Constant.Constant.PASTECOPYEDTOOL, "Editor toolset");
                }

                #region Screenshot based code

                // Image paste has two outcomes. If the rectangle tool button is enabled, the image
                // is added to this canvas. Otherwise it is saved to disk and opened in a fresh
                // editor window.
                if (Clipboard.ContainsImage())
                {
                    IDataObject iData = Clipboard.GetDataObject();

                    //if image tool is selected
                    if (Uc_IconTray.buttonToolRectangle.IsEnabled)
                    {
                        if (iData != null)
                        {
                            if (iData.GetDataPresent(DataFormats.Bitmap))
                            {
                                // The WinForms clipboard is used here because it returns a
                                // System.Drawing.Bitmap, which can provide a GDI handle for the
                                // WPF conversion.
                                Bitmap bitmap = (Bitmap) System.Windows.Forms.Clipboard.GetImage();

                                // GetHbitmap creates a GDI bitmap handle that belongs to the
                                // caller. The finally block releases it with DeleteObject, so the
                                // handle is freed even if the conversion throws.
                                IntPtr hBitmap = bitmap.GetHbitmap();
                                try
                                {
                                    // Int32Rect.Empty converts the whole bitmap instead of a
                                    // sub-rectangle.
                                    var bitmapSrc =
                                        System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero,
                                                                                      Int32Rect.Empty,
                                                                                      BitmapSizeOptions.
                                                                                          FromEmptyOptions());

                                    if (bitmapSrc != null)
                                    {
                                        if (drawingCanvas != null)
                                        {
                                            // The pasted image becomes an image object on the
                                            // existing drawing, which keeps the current background
                                            // and tools.
                                            drawingCanvas.AddImageTool(bitmapSrc);
                                        }
                                    }
                                }
                                finally
                                {
                                    DeleteObject(hBitmap);
                                }
                            }
                        }
                    }

                        //if selected tool is not image then create new editor window and upload cliboard image
                    else
                    {
                        if (iData != null)
                        {
                            if (iData.GetDataPresent(DataFormats.Bitmap))
                            {
                                // Same conversion as above, but here the bitmap is also saved as a
                                // file, so the new window can load it like any other image.
                                var image = ((Bitmap) System.Windows.Forms.Clipboard.GetImage());

                                IntPtr hBitmap = image.GetHbitmap();
                                try
                                {
                                    var bitmapSrc =
                                        System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero,
                                                                                      Int32Rect.Empty,
                                                                                      BitmapSizeOptions.
                                                                                          FromEmptyOptions());

                                    if (bitmapSrc != null)
                                    {
                                        if (drawingCanvas != null)
                                        {
                                            // load image in the drawing canvas.
                                            var newFilePath = Utilityhelper.SaveImage(image, Constant.Constant.Path_ApplicationData,
                                                                              "Untitled");

                                            // A new editor is built with the current crop settings
                                            // and given the saved file. It is shown, and only
                                            // after that is this window closed, so the user is
                                            // moved to the new window rather than left without
                                            // one.
                                            var Canvas = new MS_Editor(Utilityhelper.CropSettings(), true);
                                            Canvas.SetImage(newFilePath, true, true);

                                            // This lets the WPF window receive keyboard input when
                                            // it is opened modelessly from a Windows Forms message
                                            // loop.
                                            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(Canvas);
                                            Canvas.Show();

                                            Close();
                                        }
                                    }
                                }
                                finally
                                {
                                    DeleteObject(hBitmap);
                                }
                            }
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Paste failures are only written to the log, and nothing is shown to the user.
                Utilityhelper.WriteToLogFile("menuEditPaste_Click ex=" + ex.Message + ex.StackTrace, true, true,
                                             Utilityhelper.LogType.Error);
            }
        }

        private void menuEditCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copy is delegated to ToolCopy, which fills the clipboard that menuEditPaste_Click
            // reads back.
            ToolCopy();
        }

        private void menuPaste_Click(object sender, RoutedEventArgs e)
        {
            // A second paste entry point that shares all of the logic above.
            menuEditPaste_Click(sender, e);
        }

        #endregion

        #region UserControl

        public void buttonToolTextFont_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Declared outside the try block so the catch can close a dialog that was already
            // created when the error happened.
            MS_TextInputDialog textInputDialog = null;

            //track analytics
            if (AutoMeasurement.Client != null)
                AutoMeasurement.Client.TrackEvent(Constant.Constant.TEXTFONT, "Editor toolset");

            try
            {
                // Any in-place text editing on the canvas is hidden before the dialog opens, so
                // the dialog and the canvas are not both editing text.
                drawingCanvas.HideEditText();
                textInputDialog = new MS_TextInputDialog(drawingCanvas);
                // ShowDialog blocks until the user closes the dialog, and the dialog works
                // directly on drawingCanvas.
                textInputDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                // Closing the dialog on failure keeps a half-built modal window from staying open.
                if (textInputDialog != null)
                { textInputDialog.Close(); }
                Utilityhelper.WriteToLogFile("buttonToolTextFont_PreviewMouseDown ex=" + ex.Message + ex.StackTrace,
                                               true, true, Utilityhelper.LogType.Error);
            }

        }

        #endregion

        #region Other Functionality

        /// <summary>
        ///     Intialize Drawing Canvase
        /// </summary>
        private void InitializeDrawingCanvas()
        {
            try
            {
                // The configuration is a shared instance. If it is null, the canvas keeps its
                // existing defaults and only the pointer-border check below runs.
                var appConfig = AppConfig.GetInstance();

                if (appConfig != null)
                {
                    // Line width, colours, shadow and font are copied from the saved configuration
                    // onto the canvas.
                    drawingCanvas.LineWidth = appConfig.Editor_Thickness;
                    // The configuration stores System.Drawing colours, so each one is rebuilt
                    // channel by channel (A, R, G, B) as a WPF colour.
                    drawingCanvas.ObjectTextColor = System.Windows.Media.Color.FromArgb(appConfig.TextColor.A, appConfig.TextColor.R, appConfig.TextColor.G, appConfig.TextColor.B);
                    drawingCanvas.ObjectColor = System.Windows.Media.Color.FromArgb(appConfig.Editor_ForeColor.A, appConfig.Editor_ForeColor.R, appConfig.Editor_ForeColor.G, appConfig.Editor_ForeColor.B);
                    drawingCanvas.ObjectFillColor = System.Windows.Media.Color.FromArgb(appConfig.Editor_BackColor.A, appConfig.Editor_BackColor.R, appConfig.Editor_BackColor.G, appConfig.Editor_BackColor.B);
                    drawingCanvas.ObjectSetShadow = appConfig.Editor_SetShadow;
                    drawingCanvas.TextFontSize = appConfig.Editor_Font.Size;
                    drawingCanvas.TextFontFamilyName = appConfig.Editor_Font.FontFamily.Name;

                    //Set tool properties also with these properties.

                    Constant_DrawTools.ObjectTextColor = System.Windows.Media.Color.FromArgb(appConfig.TextColor.A, appConfig.TextColor.R, appConfig.TextColor.G, appConfig.TextColor.B);
                    // The same colours and font are also written to Constant_DrawTools, so the
                    // canvas and that static holder start with matching values.
                    Constant_DrawTools.ObjectColor = System.Windows.Media.Color.FromArgb(appConfig.Editor_ForeColor.A, appConfig.Editor_ForeColor.R, appConfig.Editor_ForeColor.G, appConfig.Editor_ForeColor.B);
                    Constant_DrawTools.ObjectFillColor = System.Windows.Media.Color.FromArgb(appConfig.Editor_BackColor.A, appConfig.Editor_BackColor.R, appConfig.Editor_BackColor.G, appConfig.Editor_BackColor.B);
                    Constant_DrawTools.TextFontSize = appConfig.Editor_Font.Size;
                    Constant_DrawTools.TextFontFamilyName = appConfig.Editor_Font.FontFamily.Name;

                    //End : Set tool properties also with these properties.
                }

                // When the current tool is the resize/select tool, its toolbar button border is
                // painted with the highlight brush to show that it is the selected tool.
                if (drawingCanvas.Tool == ToolType.ResizeObject)
                {
                    Uc_IconTray.Border_Pointer.BorderBrush = Constant.Constant.brush;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("InitializeDrawingCanvas ex=" + ex.Message + ex.StackTrace, true, true,
                                             Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        ///     Opens an alert box displaying the message.
        /// </summary>
        /// <param name="message">Error message</param>
        private void ShowError(string message)
        {
            var msgBox = new CustomMessageBox();
            msgBox.MessageBox(message);
        }

        /// <summary>
        ///     Updates the title by adding filename and unsaved state.
        /// </summary>
        private void UpdateTitle()
        {

            // The base title is a fixed string, and the file name is appended directly with no
            // separator between them.
            string title = "TinyTake by FenroDor";
            if (String.IsNullOrEmpty(FileName))
            {
                title = title ?? "";
            }
            else
            {
                title += Path.GetFileName(FileName);
            }

            // For example, FileName "C:\shots\a.png" with unsaved changes gives the base text +
            // "a.png(Unsaved)".
            if (drawingCanvas.IsDirty)
            {
                title += "(Unsaved)";
            }
            Title = title;
        }

        /// <summary>
        ///     Set Image background to canvas background image and canvas tools may shift given point or shift equally
        /// </summary>
        private void SetToCanvasData(bool shiftCanvasTools = true)
        {
            // The work runs on a short-lived thread that waits 100 ms and then posts back to the
            // UI dispatcher. The delay gives WPF time to finish layout, so the TranslatePoint
            // calls read the final positions. All UI access happens inside the dispatcher
            // callback, not on this thread.
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(100);

                Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
                {
                    try
                    {
                        if (imageBackground != null)
                        {
                            // Both origins are translated into window coordinates, so their
                            // difference is the canvas offset from the image. For example, an
                            // image at (20, 40) and a canvas at (50, 40) give left 30 and top 0.
                            // Math.Abs drops the sign, so the direction of the offset is lost.
                            Point point1 = imageBackground.TranslatePoint(new Point(0, 0), Window.GetWindow(imageBackground));
                            Point point2 = drawingCanvas.TranslatePoint(new Point(0, 0), Window.GetWindow(drawingCanvas));

                            double left = Math.Abs(point2.X - point1.X);
                            double top = Math.Abs(point2.Y - point1.Y);

                            drawingCanvas.SetImage(left, top);
                            drawingCanvas.RefreshClip();
                            // The clip is refreshed and the state updated after SetImage, so both
                            // use the new offset.
                            drawingCanvas.UpdateState();
                            // With shiftCanvasTools set, the existing drawing objects are moved
                            // using the last stored canvas position.
                            if (shiftCanvasTools)
                                drawingCanvas.SetTools(lastXPositionCanvas, lastyPositionCanvas);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("SetToCanvasData==" + ex.Message + ex.StackTrace, true, true,
                                      Utilityhelper.LogType.Error);
                    }
                }));

            });
            // The thread is marked STA, although it only sleeps and posts, and the UI work runs on
            // the dispatcher thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

        }

        #endregion

        #region Capture Info related functions

        /// <summary>
        ///     To Create Capture Info Box and save in temp folder
        /// </summary>
        /// <param name="captureInfo"> CaptureInfo object which contains capture information to display </param>
        /// <param name="width"> Width of new inormation </param>
        /// <returns> return FullPath of Image </returns>
        public string CreateCaptureInfoBox(CaptureInfo captureInfo, int width)
        {
            string filePath = string.Empty;
            try
            {
                #region Initialization

                #region Declaring objects for Font Drawing

                // The layout is measured and drawn with 11 pt Arial: bold for the description,
                // regular for the version and OS, and underlined for the URL.
                Font boldFont = new Font("Arial", 11, System.Drawing.FontStyle.Bold);
                Font regularFont = new Font("Arial", 11, System.Drawing.FontStyle.Regular);
                Font urlFont = new Font("Arial", 11, System.Drawing.FontStyle.Underline);

                #endregion

                #region DrawingBitmap initializing

                // A 1×1 bitmap exists only to get a Graphics for MeasureString. Each layout branch
                // disposes it and creates a bitmap of the real size.
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics graphics = Graphics.FromImage(bitmap);
                int padding = 15;
                int horizontalPadding = width / 3;

                #endregion

                #region Measure Text length in Image

                SizeF fileDescriptionSize = new SizeF();
                // A layout width of int.MaxValue stops wrapping, so each measurement is for a
                // single line.
                fileDescriptionSize = graphics.MeasureString(captureInfo.FileDescription, boldFont, int.MaxValue);

                SizeF appVersion = new SizeF();
                // The version and URL sizes stay at zero when their text is empty, so they add no
                // width or height to the layout sums below.
                if (!string.IsNullOrEmpty(captureInfo.ProductVersion))
                {
                    appVersion = graphics.MeasureString("Version " + captureInfo.ProductVersion, regularFont, int.MaxValue);
                }

                string dummyURL = "https://www.google.com/421563224875.jpg";
                SizeF domainName = new SizeF();
                if (!string.IsNullOrEmpty(captureInfo.BrowserURL))
                {
                    domainName = graphics.MeasureString(captureInfo.BrowserURL, urlFont, int.MaxValue);
                }

                string OSString = GetOSNameString();
                SizeF OSNameString = new SizeF();
                OSNameString = graphics.MeasureString(OSString, regularFont, int.MaxValue);

                #endregion

                #endregion

                // One of three layouts is chosen by comparing text widths with the target width.
                // Everything is stacked when the description, or the description plus the version,
                // does not fit. Two rows are used when the description, version and URL together
                // do not fit. Otherwise one row is used. For example, with width 800, padding 15
                // and widths 300/100/450: 330 ≤ 800 and 460 ≤ 800, but 300+100+450+90 = 940 > 800,
                // so the two-row layout is chosen.
                if (fileDescriptionSize.Width + (2 * padding) > width || fileDescriptionSize.Width + appVersion.Width + (4 * padding) > width)//When screen is small
                {
                    // In the stacked layout the width is the widest of the four lines plus padding
                    // on both sides, and this can be narrower than the requested width.
                    int mWidthInfo = (int)fileDescriptionSize.Width + (2 * padding);
                    if (appVersion.Width + (2 * padding) > mWidthInfo)
                        mWidthInfo = (int)appVersion.Width + (2 * padding);
                    if (domainName.Width + (2 * padding) > mWidthInfo)
                        mWidthInfo = (int)domainName.Width + (2 * padding);
                    if (OSNameString.Width + (2 * padding) > mWidthInfo)
                        mWidthInfo = (int)OSNameString.Width + (2 * padding);

                    int Offset = 10;
                    // The height is the sum of the four line heights plus 5 × 10 px of spacing.
                    int mHeightInfo = (int)fileDescriptionSize.Height + (int)appVersion.Height + (int)domainName.Height + (int)OSNameString.Height + (Offset * 5);

                    Rectangle rectfillingDescription = new Rectangle(0, 0, mWidthInfo, mHeightInfo);

                    // The measuring bitmap is replaced with one of the computed size, and graphics
                    // is re-pointed at the new bitmap.
                    bitmap.Dispose();
                    bitmap = new Bitmap(mWidthInfo, mHeightInfo);
                    graphics = Graphics.FromImage(bitmap);
                    var stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Near;
                    // The whole box is filled with a light grey background before the dark grey
                    // text is drawn over it.
                    graphics.DrawRectangle(new Pen(Color.FromArgb(235, 235, 235)), rectfillingDescription);
                    graphics.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), rectfillingDescription);

                    // Each line starts at the left padding. Its y position is the running Offset,
                    // which grows by 10 after each line, plus the heights of the lines above it.
                    rectfillingDescription = new Rectangle(padding, Offset, mWidthInfo, mHeightInfo);
                    graphics.DrawString(captureInfo.FileDescription, boldFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                    Offset += 10;
                    if (!string.IsNullOrEmpty(captureInfo.ProductVersion))
                    {
                        // The version line is placed only when a version exists. When it is
                        // skipped, appVersion.Height is zero, so the URL line moves up without
                        // leaving a gap.
                        rectfillingDescription = new Rectangle(padding, Offset + (int)fileDescriptionSize.Height, mWidthInfo, mHeightInfo - (int)fileDescriptionSize.Height);
                        graphics.DrawString("Version " + captureInfo.ProductVersion, regularFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                        Offset += 10;
                    }
                    rectfillingDescription = new Rectangle(padding, Offset + (int)fileDescriptionSize.Height + (int)appVersion.Height, mWidthInfo, mHeightInfo - (int)fileDescriptionSize.Height - (int)appVersion.Height);
                    graphics.DrawString(captureInfo.BrowserURL, urlFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                    Offset += 10;
                    rectfillingDescription = new Rectangle(padding, Offset + (int)fileDescriptionSize.Height + (int)appVersion.Height + (int)domainName.Height, mWidthInfo, mHeightInfo - (int)fileDescriptionSize.Height - (int)appVersion.Height - (int)domainName.Height);
                    graphics.DrawString(OSString, regularFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                }
                else if (fileDescriptionSize.Width + appVersion.Width + domainName.Width + (6 * padding) > width)
                {
                    //when fitting in one line, then place in two lines. 
                    int mWidthInfo = (int)fileDescriptionSize.Width + (int)appVersion.Width + (4 * padding);
                    if (domainName.Width + (2 * padding) > mWidthInfo)
                        mWidthInfo = (int)domainName.Width + (2 * padding);
                    if (OSNameString.Width + (2 * padding) > mWidthInfo)
                        mWidthInfo = (int)OSNameString.Width + (2 * padding);
                    // The two-row box is never narrower than the requested width, so it matches
                    // the screenshot width below it.
                    mWidthInfo = Math.Max(mWidthInfo, width);

                    int Offset = 10;
                    // The first row holds both the description and the version, so its height is
                    // the taller of the two. The URL and OS lines follow, with 4 × 10 px of
                    // spacing.
                    int mHeightInfo = Math.Max((int)fileDescriptionSize.Height, (int)appVersion.Height) + (int)domainName.Height + (int)OSNameString.Height + (Offset * 4);

                    Rectangle rectfillingDescription = new Rectangle(0, 0, mWidthInfo, mHeightInfo);

                    bitmap.Dispose();
                    bitmap = new Bitmap(mWidthInfo, mHeightInfo);
                    graphics = Graphics.FromImage(bitmap);
                    var stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Near;
                    graphics.DrawRectangle(new Pen(Color.FromArgb(235, 235, 235)), rectfillingDescription);
                    graphics.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), rectfillingDescription);

                    rectfillingDescription = new Rectangle(padding, Offset, mWidthInfo, mHeightInfo);
                    graphics.DrawString(captureInfo.FileDescription, boldFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);

                    if (!string.IsNullOrEmpty(captureInfo.ProductVersion))
                    {
                        // The version starts after the description, with a gap of two paddings.
                        // With padding 15 and a description 300 wide, it starts at x = 345.
                        rectfillingDescription = new Rectangle(((3 * padding) + (int)fileDescriptionSize.Width), Offset, mWidthInfo, mHeightInfo);
                        graphics.DrawString("Version " + captureInfo.ProductVersion, regularFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                    }

                    Offset += 10;
                    rectfillingDescription = new Rectangle(padding, Offset + Math.Max((int)fileDescriptionSize.Height, (int)appVersion.Height), mWidthInfo, mHeightInfo);
                    graphics.DrawString(captureInfo.BrowserURL, urlFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                    Offset += 10;
                    rectfillingDescription = new Rectangle(padding, Offset + Math.Max((int)fileDescriptionSize.Height, (int)appVersion.Height) + (int)domainName.Height, mWidthInfo, mHeightInfo - (int)Math.Max(fileDescriptionSize.Height, Math.Max(appVersion.Height, domainName.Height)));
                    graphics.DrawString(OSString, regularFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                }
                else
                {
                    // The one-row layout starts at the requested width and grows only if the OS
                    // line would not fit.
                    int mWidthInfo = width;
                    if (OSNameString.Width + (2 * padding) > mWidthInfo)
                        mWidthInfo = (int)OSNameString.Width + (2 * padding);
                    int Offset = 10;
                    int mHeightInfo = Math.Max(Math.Max((int)fileDescriptionSize.Height, (int)appVersion.Height), (int)domainName.Height) + (int)OSNameString.Height + (Offset * 4);

                    Rectangle rectfillingDescription = new Rectangle(0, 0, mWidthInfo, mHeightInfo);

                    //Adjust padding to accommodate all 3 comments in one line...
                    padding = (width - ((int)fileDescriptionSize.Width + (int)appVersion.Width + (int)domainName.Width)) / 6;
                    // The padding is recomputed as the unused width divided into six gaps, and
                    // shellOS caps the left margin at 15. For example, width 1200 with widths
                    // 300/100/450 gives padding (1200−850)/6 = 58, version x = 3·58+300 = 474, URL
                    // x = 5·58+400 = 690, and left margin min(15, 58) = 15.
                    int shellOS = Math.Min(15, padding);
                    bitmap.Dispose();
                    bitmap = new Bitmap(mWidthInfo, mHeightInfo);
                    graphics = Graphics.FromImage(bitmap);
                    var stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Near;
                    graphics.DrawRectangle(new Pen(Color.FromArgb(235, 235, 235)), rectfillingDescription);
                    graphics.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), rectfillingDescription);

                    rectfillingDescription = new Rectangle(shellOS, Offset, mWidthInfo, mHeightInfo);
                    graphics.DrawString(captureInfo.FileDescription, boldFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);

                    if (!string.IsNullOrEmpty(captureInfo.ProductVersion))
                    {
                        rectfillingDescription = new Rectangle(((3 * padding) + (int)fileDescriptionSize.Width), Offset, mWidthInfo, mHeightInfo);
                        graphics.DrawString("Version " + captureInfo.ProductVersion, regularFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                    }

                    // The URL is placed after the description and version, with the recomputed
                    // padding used as the spacing.
                    rectfillingDescription = new Rectangle(((5 * padding) + (int)fileDescriptionSize.Width + (int)appVersion.Width), Offset, mWidthInfo, mHeightInfo);
                    graphics.DrawString(captureInfo.BrowserURL, urlFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                    // Offset becomes 30, which moves the OS line below the tallest item on the
                    // first row with extra spacing.
                    Offset += 20;

                    rectfillingDescription = new Rectangle(shellOS, Offset + Math.Max((int)fileDescriptionSize.Height, Math.Max((int)appVersion.Height, (int)domainName.Height)), mWidthInfo, mHeightInfo - Math.Max((int)fileDescriptionSize.Height, Math.Max((int)appVersion.Height, (int)domainName.Height)));
                    graphics.DrawString(OSString, regularFont, new SolidBrush(Color.FromArgb(74, 74, 74)), rectfillingDescription, stringFormat);
                }

                // Both names carry a timestamp to the second in the current UI culture, so calls
                // within the same second produce the same names. Only the first path is returned
                // to the caller.
                filePath = Path.Combine(Constant.Constant.Path_ApplicationData, "TT_CapInfo_" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture) + Constant.Constant.PNG_Extention);
                string filePathForCopy = Path.Combine(Constant.Constant.Path_ApplicationData, "TT_CapInfo_Copy_" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture) + Constant.Constant.PNG_Extention);
                bitmap.Save(filePath);
                bitmap.Save(filePathForCopy);
                bitmap.Dispose();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateCaptureInfoBox ex:" + ex.Message, true, true,
                                Utilityhelper.LogType.Error);
            }
            // The path is still empty if anything above threw, and the caller checks for that
            // before loading the file.
            return filePath;
        }

        /// <summary>
        /// To build OS String along with version number and architecture
        /// </summary>
        private string GetOSNameString()
        {
            // Starts as empty, so a failure returns whatever part of the string was built before
            // the exception.
            string oS = string.Empty;
            try
            {
                oS = EnvironmentInfo.GetOSFriendlyName();
                if (!string.IsNullOrEmpty(EnvironmentInfo.GetOSProcessorArchitecture()))
                {
                    string osProcessorArchitecture = EnvironmentInfo.GetOSProcessorArchitecture();

                    // x86 and x64 are shown as " 32-bit" and " 64-bit", and any other non-empty
                    // architecture text is appended as it stands.
                    if (osProcessorArchitecture == "x86")
                    {
                        oS += " 32-bit";
                    }
                    else if (osProcessorArchitecture == "x64")
                    {
                        oS += " 64-bit";
                    }
                    else
                    {
                        oS += " " + osProcessorArchitecture;
                    }
                }
                // Ends with " Build " followed by OSVersion and OSBuild joined by a dot, and this
                // part is added even when no architecture was found.
                oS += " Build " + EnvironmentInfo.OSVersion + "." + EnvironmentInfo.OSBuild;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetOSNameString ex:" + ex.Message, true, true,
                                   Utilityhelper.LogType.Error);
            }
            return oS;
        }

        /// <summary>
        /// It will call when capture info received or not received and process image accodingly
        /// And set it to editor background image
        /// </summary>
        /// <param name="captureInfo"> If recieve captureinfo or not </param>
        /// <param name="fileID"> unique ID of current image </param>
        public void OnCaptureInfoLoaded(CaptureInfo captureInfo, string fileID)
        {
            try
            {
                //if this editor is editoing current shot received with apps and url information only.
                if (!String.IsNullOrEmpty(captureInfo.FileID) && !String.IsNullOrEmpty(FileName) && ((!String.IsNullOrEmpty(captureInfo.FileID) && !String.IsNullOrEmpty(FileName)) && (captureInfo.FileID.Equals(FileName))))
                {
                    #region Local Variable
                    // This path runs only when the info's FileID equals the file currently open in
                    // this editor, so info for a different capture is ignored.
                    Boolean isCaptureInfoLoaded = false;
                    #endregion

                    #region Reads Image

                    // Loading with OnLoad copies the pixels before the stream closes, so the file
                    // is not left locked. Freeze makes the bitmap read-only and usable across
                    // threads.
                    BitmapImage originalBitmap = new BitmapImage();
                    using (FileStream stream = File.OpenRead(FileName))
                    {
                        originalBitmap.BeginInit();
                        originalBitmap.CacheOption = BitmapCacheOption.OnLoad;
                        originalBitmap.StreamSource = stream;
                        originalBitmap.EndInit();
                        originalBitmap.Freeze();
                    }

                    #region Reads CaptureInfo

                    string captureInfoPath = string.Empty;
                    BitmapImage captureInfoBitmap = null;
                    if (captureInfo != null)
                    {
                        // The strip is built to the screenshot width converted with
                        // GetDIPIndependentHorizontal, so the two images line up when stacked.
                        captureInfoPath = CreateCaptureInfoBox(captureInfo, (int)Utilityhelper.GetDIPIndependentHorizontal(originalBitmap.Width));
                        if (!String.IsNullOrEmpty(captureInfoPath))
                        {
                            using (FileStream stream = File.OpenRead(captureInfoPath))
                            {
                                captureInfoBitmap = new BitmapImage();
                                captureInfoBitmap.BeginInit();
                                captureInfoBitmap.CacheOption = BitmapCacheOption.OnLoad;
                                captureInfoBitmap.StreamSource = stream;
                                captureInfoBitmap.EndInit();
                                captureInfoBitmap.Freeze();
                            }
                            // This is set only after the strip file was created and read back. It
                            // controls the merge, the background swap and the later UI update.
                            isCaptureInfoLoaded = true;
                        }
                    }

                    #endregion

                    #endregion

                    #region Draw Image to new Image

                    // The combined image is as wide as the wider of the two images and as tall as
                    // both heights added together when the strip exists.
                    int maxWidth = Math.Max((int)Utilityhelper.GetDIPIndependentHorizontal(originalBitmap.Width),
                                            (int)Utilityhelper.GetDIPIndependentHorizontal(captureInfoBitmap.Width));

                    using (Bitmap bmp = new Bitmap((maxWidth), ((int)Utilityhelper.GetDIPIndependentVertical(originalBitmap.Height) + (isCaptureInfoLoaded ? ((int)Utilityhelper.GetDIPIndependentVertical(captureInfoBitmap.Height)) : 0))))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            if (isCaptureInfoLoaded)
                            {
                                // The combined image gets a new timestamped path, and that path
                                // also becomes the last save location.
                                imagePath = Path.Combine(Constant.Constant.Path_ApplicationData, "TinyTake_" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture) + Constant.Constant.PNG_Extention);
                                lastSaveFullPath = imagePath;
                                // Image.FromFile keeps each file open until the image is disposed,
                                // so both images are disposed after saving and before the strip
                                // file is deleted.
                                Image imgScreenshotImage = Image.FromFile(FileName);
                                Image imgCaptureInfoImage = Image.FromFile(captureInfoPath);
                                // The screenshot is centred when the strip is wider. For example,
                                // a 900 px strip over an 800 px screenshot gives x = 50, and a
                                // negative result is clamped to 0.
                                int CaptureInfoX = (imgCaptureInfoImage.Width - imgScreenshotImage.Width) / 2;
                                g.DrawImage(imgScreenshotImage, (CaptureInfoX > 0 ? CaptureInfoX : 0), 0);
                                // The strip is drawn directly under the screenshot, starting at
                                // the screenshot's pixel height.
                                g.DrawImage(imgCaptureInfoImage, 0, imgScreenshotImage.Height);

                                bmp.Save(imagePath);

                                imgCaptureInfoImage.Dispose();
                                imgScreenshotImage.Dispose();
                                captureInfoBitmap = null;
                                try
                                {
                                    // The temporary strip file is no longer needed once it is
                                    // merged, and failures to delete it are ignored.
                                    File.Delete(captureInfoPath);
                                }
                                catch (Exception)
                                {
                                }
                                //to copy image to clipboard

                                if (Utilityhelper.CopyImageToClipboard(bmp))
                                    OnImageCopiedToClipboard();
                            }
                        }


                        // The UI changes are queued on the dispatcher, which runs them on the UI
                        // thread after the current work has finished.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (isCaptureInfoLoaded)
                            {
                                // These steps run in order: load the merged image as the
                                // background, size the canvas to match it, then start the delayed
                                // realignment.
                                SetImageBackgroundPostAppInfoLoaded(imagePath, FileName);
                                SetCanvasPostAppInfoLoaded();

                                SetToCanvasData(imageBackground.Source as BitmapImage);
                            }
                        }));


                        // DeleteIfExits runs on dir before the copy, because File.Copy without
                        // overwrite throws if the target already exists.
                        bool ret = DeleteIfExits(dir);
                        File.Copy(imagePath, dir + "1" + Constant.Constant.Image_extention);

                        // FileName now points at the merged image, so later saves and title
                        // updates use the image that includes the strip.
                        FileName = imagePath;
                    }
                    #endregion
                }
            }

            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnCaptureInfoLoaded ex:" + ex.Message, true, true,
                                               Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Set editor canvas to final image size
        /// </summary>
        private void SetCanvasPostAppInfoLoaded()
        {
            try
            {
                // The drawing surface is sized to the background image, so drawing coordinates
                // cover exactly the displayed image.
                drawingCanvas.Width = imageBackground.Width;
                drawingCanvas.Height = imageBackground.Height;
                drawingCanvas.RefreshClip();
                drawingCanvas.UpdateState();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetCanvasPostAppInfoLoaded ex:" + ex.Message, true, true,
                                               Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// To set image to image background after application info loaded
        /// </summary>
        /// <param name="combinedImagePath"> file path which contains of appInfoBox and captured image </param>
        /// <param name="originalImagePath"> file Path of original captured image </param>
        private void SetImageBackgroundPostAppInfoLoaded(string combinedImagePath,string originalImagePath)
        {
            try
            {
                // The image is read with OnLoad and frozen, as above, so the combined file is not
                // held open.
                BitmapImage bitmapImage = new BitmapImage();
                using (FileStream stream = File.OpenRead(combinedImagePath))
                {
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                }
                // The image is first sized to its own reported width and height, and the checks
                // below may replace those values.
                imageBackground.Stretch = Stretch.Uniform;
                imageBackground.Width = bitmapImage.Width;
                imageBackground.Height = bitmapImage.Height;

                #region this logic is just ported, not sure why it was written

                using (var graphicsObj = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    // When the image DPI, rounded, differs from the DPI in Utilityhelper.graphics,
                    // the width is recomputed from the pixel size and the image DPI with
                    // GetDIPDependent. The height below is handled the same way.
                    if (Math.Round(bitmapImage.DpiX, MidpointRounding.ToEven) != Utilityhelper.graphics.DpiX)
                    {
                        imageBackground.Width = Utilityhelper.GetDIPDependent(bitmapImage.Width, bitmapImage.DpiX);
                    }
                    if (Math.Round(bitmapImage.DpiY, MidpointRounding.ToEven) != Utilityhelper.graphics.DpiY)
                    {
                        imageBackground.Height = Utilityhelper.GetDIPDependent(bitmapImage.Height, bitmapImage.DpiY);
                    }

                    // The image DPI is stored on the window for other parts of the editor to use.
                    imageDPIX = bitmapImage.DpiX;
                    imageDPIY = bitmapImage.DpiY;
                    if (File.Exists(combinedImagePath))
                    {
                        imageBackground.Source = bitmapImage;
                    }

                    // SetSize is given the same bitmap after the source is set.
                    SetSize(bitmapImage);

                }

                bitmapImage = null;

                #endregion
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetImageBackgroundPostAppInfoLoaded ex:" + ex.Message, true, true,
                                               Utilityhelper.LogType.Error);
            }
        }
        #endregion

        #region ImageEditorImplement

        private void SetToCanvasData(BitmapImage bitmap)
        {
            // The delayed alignment is started (with tools shifted) and then the bitmap is given
            // to the canvas right away. The canvas therefore gets the bitmap about 100 ms before
            // the offset set by SetImage(left, top).
            SetToCanvasData();
            drawingCanvas.SetImage(bitmap);
        }

        private void SetToCanvasData(BitmapImage bitmap,bool shiftTools)
        {
            // Same as the overload above, except the caller decides whether the existing drawing
            // objects are shifted.
            SetToCanvasData(shiftTools);
            drawingCanvas.SetImage(bitmap);
        }
        #endregion
    }


}
