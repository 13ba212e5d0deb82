/*
 * Acts as the tool tray shared by an image editor, a GIF editor and a video editor, and sends each
 * click or menu action to whichever of `editor`, `gifEditor` or `videoEditor` is set. Tool
 * settings such as thickness, font, font size and colors are applied to `drawingCanvas`, saved
 * through the `AppConfig` singleton with `Store()`, and then passed to the video editor through
 * `UpdateSelecteTools()` when that editor is the host. Color popups are filled by
 * `CreateColorList` in a fixed order: the transparent swatch first, then the static brushes, then
 * the recent colors, then the palette image last. `SelectedColor` depends on that order. Cropping
 * replaces the live canvas with a crop canvas and dims the tool groups through `Total_BlockTools`.
 * Most handlers catch exceptions and write them to the log file instead of passing them on.
 */
using DrawToolsLib;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Gif.View;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Video_Annotation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Rectangle = System.Windows.Shapes.Rectangle;
using System.Windows.Resources;

namespace SimpleShareWPF.WPFForm
{
    public partial class UC_EditorIconTray : UserControl, INotifyPropertyChanged
    {
        #region Varable



        #endregion

        #region Constructor

        /// <summary>
        /// Switches the canvas to the watermark tool and lets the user pick a watermark in a modal
        /// dialog. If a watermark already exists, its rectangle is read before `ResetWatermark`
        /// runs, so the rectangle is the one from before the reset. `removeRect` and that rectangle
        /// go to `OnWatermarkToolSelected` together with the chosen image.
        /// </summary>
        private void WatermarkMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                drawingCanvas.HideEditText();
                drawingCanvas.UnselectAll();
                drawingCanvas.Tool = DrawToolsLib.ToolType.Watermark;

                // Defaults for the case with no existing watermark: nothing to remove, and an
                // empty 0,0,0,0 rectangle.
                var removeRect = false;
                var rect = new Rect(0, 0, 0, 0);

                if (drawingCanvas.IsWatermarked)
                {
                    removeRect = true;
                    var graphicsWatermark = drawingCanvas.GetWatermark();
                    rect = graphicsWatermark.Rectangle;
                }

                drawingCanvas.ResetWatermark();
                CheckTool_Selected(sender, e);

                // The dialog's owner is the image editor when present, otherwise the GIF editor;
                // with neither host set, the dialog has no owner.
                var watermarkSelector = new WatermarkSelector();
                if (editor != null)
                {
                    watermarkSelector.Owner = editor;
                }
                else if (gifEditor != null)
                {
                    watermarkSelector.Owner = gifEditor;
                }

                // `ShowDialog` blocks until the selector closes, so `SelectedGrayScaleImage` is
                // read only after the user has finished with it.
                watermarkSelector.ShowDialog();

                drawingCanvas.OnWatermarkToolSelected(watermarkSelector.SelectedGrayScaleImage, removeRect, rect);

                TrackingHelper.TrackEvent(Constant_DrawTools.Tooltype, "Editor toolset");

                // Marks the mouse event as handled so it stops routing. This line is skipped when
                // an earlier step throws into the catch.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("WatermarkMouseDown ex=" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Undoes on the canvas, then calls the image editor's own undo handler with null sender
        /// and args, so that handler is invoked without event data. The tool selection is checked
        /// again afterwards.
        /// </summary>
        private void ToolMouseUp_Undo(object sender, MouseButtonEventArgs e)
        {
            drawingCanvas.Undo();
            if (editor != null) editor.btn_undo_MouseLeftButtonDown(null, null);
            CheckTool_Selected(null, null);
        }
        /// <summary>
        /// Mirrors the undo handler: redo on the canvas first, then the image editor's redo handler
        /// with null arguments.
        /// </summary>
        private void ToolMouseUp_Redu(object sender, MouseButtonEventArgs e)
        {
            drawingCanvas.Redo();
            if (editor != null) editor.btn_redo_MouseLeftButtonDown(null, null);
            CheckTool_Selected(null, null);
        }

        /// <summary>
        /// Image insertion works only when the image editor is the host; with a GIF or video host
        /// this does nothing.
        /// </summary>
        private void ToolMouseUp_Image(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (editor != null)
                {
                    editor.SelectImage();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ToolMouseUp_Image ex=" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills a color list in a fixed order and then opens its popup. Index 0 is the transparent
        /// swatch, then one rectangle per static brush, then one per saved recent color, and the
        /// palette image comes last. The helpers return the same ListBox they receive, so
        /// reassigning the parameter keeps the same list. If anything throws, the popup stays
        /// closed.
        /// </summary>
        void CreateColorList(Popup Popup, ListBox ListColor)
        {
            try
            {
                ListColor = CreateTransparentImage(ListColor);
                foreach (var item in Constant.Constant.Staticbrush)
                {
                    ListColor.Items.Add(CreateRectagle(item));
                }

                // Recent colors are stored as ARGB components and rebuilt here into new
                // SolidColorBrush swatches with the same alpha, red, green and blue.
                if (AppConfig.GetInstance().Editor_Recent_Colors != null)
                {
                    //Add recent colors
                    var listcolor = AppConfig.GetInstance().Editor_Recent_Colors;
                    for (int i = 0; i < listcolor.Count; i++)
                    {
                        System.Windows.Media.Brush Color = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(listcolor[i].A, listcolor[i].R, listcolor[i].G, listcolor[i].B));
                        ListColor.Items.Add(CreateRectagle(Color));
                    }
                }

                ListColor = CreatePalletImage(ListColor);
                Popup.IsOpen = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateColorList" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Selects the swatch matching a color. Transparent always maps to index 0, the transparent
        /// grid. Other colors are matched by comparing brush strings; opaque red, for example,
        /// gives "#FFFF0000" on both sides. The grid and the palette image are not Rectangles, so
        /// the `as` cast skips them. The loop does not stop at the first match, so when a color
        /// appears both among the static brushes and the recent colors, the later recent-color
        /// swatch ends up selected.
        /// </summary>
        private void SelectedColor(ListBox listColor, System.Windows.Media.Color color)
        {
            if (color == System.Windows.Media.Colors.Transparent)
            {
                listColor.SelectedIndex = 0;
                return;
            }

            for (int i = 0; i < listColor.Items.Count; i++)
            {
                var list = listColor.Items[i] as System.Windows.Shapes.Rectangle;
                if (list != null)
                {
                    if (list.Fill.ToString() == new System.Windows.Media.SolidColorBrush(color).ToString())
                    {
                        listColor.SelectedIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Appends the palette image as the last list item. Its bottom margin is 7, larger than the
        /// other items' margins, which sets it apart from the swatches above it.
        /// </summary>
        private ListBox CreatePalletImage(ListBox ListColor)
        {
            Image img = new Image();
            img.Stretch = Stretch.Fill;
            img.Width = 50;
            img.Height = 15;
            img.Margin = new Thickness(2, 2, 2, 7);
            img.HorizontalAlignment = HorizontalAlignment.Center;
            img.Source = new BitmapImage(new Uri(Constant.Constant.Path_Pallet_Image));
            img.ToolTip = "Edit Colors";
            ListColor.Items.Add(img);
            return ListColor;
        }

        /// <summary>
        /// Builds one 50x15 color swatch filled with the given brush. The Red test compares
        /// references against the shared `Brushes.Red` instance. If construction throws, the error
        /// is logged and null is returned.
        /// </summary>
        private Rectangle CreateRectagle(System.Windows.Media.Brush Color)
        {
            try
            {
                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                rect.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                rect.Fill = Color;
                rect.Width = 50;
                rect.Height = 15;
                if (Color == System.Windows.Media.Brushes.Red)
                {
                    rect.Margin = new Thickness(2, 2, 2, 2);
                }
                else
                {
                    rect.Margin = new Thickness(2);
                }
                return rect;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateRectagle" + ex.Message + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Builds the transparent entry as a Grid that layers a transparent rectangle under the
        /// transparency image. Because the entry is a Grid and not a Rectangle, `SelectedColor`
        /// reaches it only through its index-0 special case.
        /// </summary>
        private ListBox CreateTransparentImage(ListBox ListColor)
        {
            Rectangle rect = new Rectangle();
            rect.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            rect.Fill = System.Windows.Media.Brushes.Transparent;
            rect.Width = 50;
            rect.Height = 15;

            Image img = new Image();
            img.Stretch = Stretch.Fill;
            img.Width = 50;
            img.Height = 15;
            img.Source = new BitmapImage(new Uri(Constant.Constant.Path_Trans_Image));

            Grid g = new Grid();
            g.Width = 50;
            g.Height = 15;
            g.Margin = new Thickness(2);
            g.Children.Add(rect);
            g.Children.Add(img);
            g.ToolTip = "Transparent";
            ListColor.Items.Add(g);
            return ListColor;
        }

        /// <summary>
        /// When the line-thickness combo changes, the canvas releases any mouse capture it holds,
        /// so later mouse input is no longer routed to it by capture.
        /// </summary>
        private void Combobox_Linethickness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                drawingCanvas.ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Combobox_Linethickness_SelectionChanged ex=" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Integer overload: sets the canvas line width, saves it as the editor thickness, and
        /// updates the video editor. When `drawingCanvas` is null, nothing is applied or saved.
        /// Unlike the double overload, it sends no analytics event.
        /// </summary>
        public void SetThickness(int thickness)
        {
            try
            {
                var appSettings = AppConfig.GetInstance();
                if (drawingCanvas != null)
                {
                    drawingCanvas.LineWidth = thickness;
                    appSettings.Editor_Thickness = thickness;
                    appSettings.Store();
                    if (videoEditor != null)
                    {
                        videoEditor.UpdateSelecteTools();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetThickness ex=" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region Varable

        #endregion

        #region Event

        #endregion

        #region Events

        /// <summary>
        /// Enters crop mode for the image or GIF host; a video host gets nothing. The host supplies
        /// the bitmap to crop. When that is null, the image editor's crop-cancel handler runs, or
        /// the GIF editor's `CancelCrop`. Otherwise the share grid is replaced by `Crop_Tray`, the
        /// live canvas and background are hidden, the crop image and crop canvas are shown with the
        /// Crop tool, and the tool groups are blocked. Only the image editor branch also disables
        /// its menus and calls `CheckFirstTimeVisit`.
        /// </summary>
        public void buttonToolCrop_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (editor != null)
            {
                SetPopupVisibility(false);
                var bitmap = editor.GetImage_Crop();
                if (bitmap != null)
                {
                    editor.Menus_Disabled();
                    editor.menuOpen.IsEnabled = false;
                    editor.menuOpen.Foreground = System.Windows.Media.Brushes.Gray;
                    grid_Share.Visibility = System.Windows.Visibility.Collapsed;
                    Crop_Tray.Visibility = System.Windows.Visibility.Visible;
                    editor.drawingCanvasCrop.Tool = DrawToolsLib.ToolType.Crop;
                    editor.drawingCanvas.Visibility = System.Windows.Visibility.Hidden;
                    editor.imageBackgroundCrop.Visibility = System.Windows.Visibility.Visible;
                    editor.imageBackgroundCrop.Stretch = Stretch.Uniform;
                    editor.imageBackgroundCrop.Source = bitmap;
                    // The crop image copies the background image's size, so the crop overlay
                    // matches the area the user was editing.
                    editor.imageBackgroundCrop.Height = editor.imageBackground.Height;
                    editor.imageBackgroundCrop.Width = editor.imageBackground.Width;
                    editor.imageBackground.Visibility = System.Windows.Visibility.Hidden;
                    editor.drawingCanvasCrop.Visibility = System.Windows.Visibility.Visible;
                    editor.drawingCanvasCrop.SetCursor(btn_Crop);
                    Total_BlockTools();
                    editor.CheckFirstTimeVisit();
                }
                else
                {
                    btn_Crop_Cancle_Click(null, null);
                }
            }
            else if (gifEditor != null)
            {
                SetPopupVisibility(false);
                // The GIF branch repeats the image branch, using the GIF editor's crop canvas, the
                // current frame's canvas and the viewer images.
                var bitmap = gifEditor.GetCroppedImage();
                if (bitmap != null)
                {
                    grid_Share.Visibility = System.Windows.Visibility.Collapsed;
                    Crop_Tray.Visibility = System.Windows.Visibility.Visible;
                    gifEditor.DrawingCanvasCrop.Tool = DrawToolsLib.ToolType.Crop;
                    gifEditor.GetCurrentDrawingCanvas().Visibility = System.Windows.Visibility.Hidden;
                    gifEditor.ImageViewerCrop.Visibility = System.Windows.Visibility.Visible;
                    gifEditor.ImageViewerCrop.Stretch = Stretch.Uniform;
                    gifEditor.ImageViewerCrop.Source = bitmap;
                    gifEditor.ImageViewerCrop.Height = gifEditor.ImageViewer.Height;
                    gifEditor.ImageViewerCrop.Width = gifEditor.ImageViewer.Width;
                    gifEditor.ImageViewer.Visibility = System.Windows.Visibility.Hidden;
                    gifEditor.DrawingCanvasCrop.Visibility = System.Windows.Visibility.Visible;
                    gifEditor.DrawingCanvasCrop.SetCursor(btn_Crop);
                    Total_BlockTools();
                }
                else
                {
                    gifEditor.CancelCrop();
                }
            }
        }

        /// <summary>
        /// Disables all seven tool groups and dims them to 30% opacity; `Total_UnBlockTools` sets
        /// the same groups back to enabled and opacity 1.
        /// </summary>
        public void Total_BlockTools()
        {
            try
            {
                gridActions.IsEnabled = false;
                gridShapes.IsEnabled = false;
                gridAnnotations.IsEnabled = false;
                gridEffects.IsEnabled = false;
                gridcolors.IsEnabled = false;
                gridFormating.IsEnabled = false;
                gridCanvasProperties.IsEnabled = false;

                gridActions.Opacity = 0.3;
                gridShapes.Opacity = 0.3;
                gridAnnotations.Opacity = 0.3;
                gridEffects.Opacity = 0.3;
                gridcolors.Opacity = 0.3;
                gridFormating.Opacity = 0.3;
                gridCanvasProperties.Opacity = 0.3;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Total_BlockTools ex=" + ex.Message + ex.StackTrace);
            }
        }
        public void Total_UnBlockTools()
        {
            try
            {
                gridActions.IsEnabled = true;
                gridShapes.IsEnabled = true;
                gridAnnotations.IsEnabled = true;
                gridEffects.IsEnabled = true;
                gridcolors.IsEnabled = true;
                gridFormating.IsEnabled = true;
                gridCanvasProperties.IsEnabled = true;

                gridActions.Opacity = 1;
                gridShapes.Opacity = 1;
                gridAnnotations.Opacity = 1;
                gridEffects.Opacity = 1;
                gridcolors.Opacity = 1;
                gridFormating.Opacity = 1;
                gridCanvasProperties.Opacity = 1;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Total_UnBlockTools ex=" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Upload depends on the host. The image editor uploads directly. The GIF editor opens its
        /// cloud submenu only when it is closed. Because of the else-if chain, when `gifEditor` is
        /// set but the submenu is already open, control falls through to the `videoEditor` check.
        /// </summary>
        private void btn_Upload_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (editor != null)
            {
                editor.UploadImageToServer(true);
            }
            else if (gifEditor != null && !mnuSaveOnCloudAsMenu.IsSubmenuOpen)
            {
                mnuSaveOnCloudAsMenu.IsSubmenuOpen = true;
            }
            else if (videoEditor != null)
            {
                videoEditor.btn_Upload_MouseLeftButtonDown();
            }
        }

        /// <summary>
        /// Forwards the click with its real sender and args to the image editor; other hosts ignore
        /// it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (editor != null)
            {
                editor.Button_Click(sender, e);
            }
        }

        /// <summary>
        /// Crop cancel is forwarded only to the image editor. `buttonToolCrop_MouseLeftButtonUp`
        /// also calls it with null arguments when there is no bitmap to crop.
        /// </summary>
        private void btn_Crop_Cancle_Click(object sender, RoutedEventArgs e)
        {
            if (editor != null)
            {
                editor.btn_Crop_Cancle_Click(sender, e);
            }
        }

        /// <summary>
        /// Save-and-share runs the image editor's save command with null arguments; other hosts
        /// ignore it.
        /// </summary>
        private void mnuSaveShare_Click(object sender, RoutedEventArgs e)
        {
            if (editor != null)
            {
                editor.FileSaveCommand(null, null);
            }
        }


        /// <summary>
        /// Local save goes to the image editor's Save As command, or otherwise to the video editor.
        /// A GIF host does nothing here.
        /// </summary>
        private void mnuSaveLocally_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (editor != null)
                {
                    editor.FileSaveAsCommand(null, null);
                }
                else if (videoEditor != null)
                {
                    videoEditor.SaveLocally();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("mnuSaveLocally_Click ex=" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clipboard copy and the two email actions below forward to the image editor with null
        /// arguments and do nothing for other hosts.
        /// </summary>
        private void Menu_CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            if (editor != null)
            {
                editor.Menu_CopyToClipboard_Click(null, null);
            }
        }
        private void menuEmailAsAttachment_Click(object sender, RoutedEventArgs e)
        {
            if (editor != null)
            {
                editor.menuEmailAsAttachment_Click(null, null);
            }
        }

        private void menuEmailAsLink_Click(object sender, RoutedEventArgs e)
        {
            if (editor != null)
            {
                editor.menuMail_Link_Click(null, null);
            }
        }


        /// <summary>
        /// Only restores full opacity on the tray buttons and choosers; it does not change
        /// `IsEnabled`. It is the visual counterpart of `Total_Block`, which dims to 0.5.
        /// </summary>
        public void Total_Unblock()
        {
            buttonToolPointer.Opacity = 1;
            buttonToolRectangle.Opacity = 1;
            buttonToolEllipse.Opacity = 1;
            buttonToolLine.Opacity = 1;
            buttonToolArrow.Opacity = 1;
            buttonToolText.Opacity = 1;
            buttonToolPencil.Opacity = 1;
            buttonToolTextFont.Opacity = 1;
            buttonToolHighLighter.Opacity = 1;
            btn_Upload.Opacity = 1;
            btn_redo.Opacity = 1;
            buttonToolTextArrow.Opacity = 1;
            buttonToolCrop.Opacity = 1;
            Border_btnBlur.Opacity = 1;
            moreMenu.Opacity = 1;
            buttonToolBlur.Opacity = 1;
            btn_Upload.Opacity = 1;
            brdThickness.Opacity = 1;
            BorderColor.Opacity = 1;
            FillColor.Opacity = 1;
            BorderBGColor.Opacity = 1;
            SizeChooser.Opacity = 1;
        }

        /// <summary>
        /// Dims the tray buttons and choosers to half opacity without disabling them, so they still
        /// respond to input unless disabled elsewhere.
        /// </summary>
        public void Total_Block()
        {
            buttonToolPointer.Opacity = 0.5;
            buttonToolRectangle.Opacity = 0.5;
            buttonToolEllipse.Opacity = 0.5;
            buttonToolLine.Opacity = 0.5;
            buttonToolArrow.Opacity = 0.5;
            buttonToolText.Opacity = 0.5;
            buttonToolTextArrow.Opacity = 0.5;
            buttonToolPencil.Opacity = 0.5;
            buttonToolTextFont.Opacity = 0.5;
            buttonToolHighLighter.Opacity = 0.5;
            btn_Upload.Opacity = 0.5;
            btn_undo.Opacity = 0.5;
            btn_redo.Opacity = 0.5;
            btn_redo.Opacity = 0.5;
            buttonToolCrop.Opacity = 0.5;
            Border_btnBlur.Opacity = 0.5;
            moreMenu.Opacity = 0.5;
            buttonToolBlur.Opacity = 0.5;
            btn_Upload.Opacity = 0.5;
            brdThickness.Opacity = 0.5;
            BorderColor.Opacity = 0.5;
            FillColor.Opacity = 0.5;
            BorderBGColor.Opacity = 0.5;
            SizeChooser.Opacity = 0.5;
        }
        /// <summary>
        /// Enables each tray button, the tray itself, the host image editor (its `IsEnable` flag
        /// and its drag grid) and the canvas when one is present.
        /// </summary>
        public void IconTray_Enabled()
        {
            buttonToolPointer.IsEnabled = true;
            buttonToolRectangle.IsEnabled = true;
            buttonToolEllipse.IsEnabled = true;
            buttonToolLine.IsEnabled = true;
            buttonToolArrow.IsEnabled = true;
            buttonToolText.IsEnabled = true;
            buttonToolPencil.IsEnabled = true;
            buttonToolHighLighter.IsEnabled = true;
            btn_Upload.IsEnabled = true;
            btn_undo.IsEnabled = true;
            btn_redo.IsEnabled = true;
            buttonToolTextFont.IsEnabled = true;
            Border_btnCrop.IsEnabled = true;
            Border_btnBlur.IsEnabled = true;
            moreMenu.IsEnabled = true;
            buttonToolBlur.IsEnabled = true;
            btn_Upload.IsEnabled = true;
            BorderBGColor.IsEnabled = true;
            SizeChooser.IsEnabled = true;

            this.IsEnabled = true;
            if (editor != null)
            {
                editor.IsEnable = true;
                editor.gridDragMe.Visibility = Visibility.Visible;
            }
            if (drawingCanvas != null)
                drawingCanvas.IsEnabled = true;
        }

        /// <summary>
        /// Disables and hides the whole tray, turns off the image editor's `IsEnable` flag and drag
        /// grid, and disables the canvas.
        /// </summary>
        public void IconTray_Disabled()
        {
            this.IsEnabled = false;
            this.Visibility = Visibility.Hidden;
            if (editor != null)
            {
                editor.IsEnable = false;
                editor.gridDragMe.Visibility = Visibility.Hidden;
            }
            drawingCanvas.IsEnabled = false;
        }

        /// <summary>
        /// Ends any text editing on the canvas before opening the text formatting popup.
        /// </summary>
        private void buttonToolTextFont_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            drawingCanvas.HideEditText();
            popupText.IsOpen = true;
        }

        /// <summary>
        /// Opens the thickness popup.
        /// </summary>
        private void gridThickness_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            popup.IsOpen = true;
        }

        /// <summary>
        /// One handler serves four step images, told apart by their upper-cased Name. Thickness
        /// steps by 1 between 0 and 15, and font size between 0 and 72; "FONTSIZEINIMAGE" decreases
        /// the size and "FONTSIZEOUTIMAGE" increases it. After each step, the matching
        /// drag-completed handler runs to apply and save the value. For example, thickness 15 with
        /// ZOOMINIMAGE is left at 15 and nothing is saved.
        /// </summary>
        private void zoomoutimahe_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var img = sender as Image;
            if (img.Name.ToUpper() == "ZOOMOUTIMAGE")
            {
                if (sliderScale.Value != 0)
                {
                    sliderScale.Value = sliderScale.Value - 1;
                    MySliderThickness_DragCompleted(null, null);
                }
            }
            else if (img.Name.ToUpper() == "ZOOMINIMAGE")
            {
                if (sliderScale.Value != 15)
                {
                    sliderScale.Value = sliderScale.Value + 1;
                    MySliderThickness_DragCompleted(null, null);
                }
            }

            if (img.Name.ToUpper() == "FONTSIZEINIMAGE")
            {
                if (sliderScaleFontSize.Value != 0)
                {
                    sliderScaleFontSize.Value = sliderScaleFontSize.Value - 1;
                    MySlider_DragCompleted(null, null);
                }
            }
            else if (img.Name.ToUpper() == "FONTSIZEOUTIMAGE")
            {
                if (sliderScaleFontSize.Value != 72)
                {
                    sliderScaleFontSize.Value = sliderScaleFontSize.Value + 1;
                    MySlider_DragCompleted(null, null);
                }
            }
        }

        /// <summary>
        /// Hovering either "In" image highlights both the thickness and the font-size "In"
        /// backgrounds together with the same gray; the leave handler clears both.
        /// </summary>
        private void zoomoutimage_MouseEnter(object sender, MouseEventArgs e)
        {
            thicknessIn.Background = new System.Windows.Media.BrushConverter().ConvertFromString("#FF969696") as System.Windows.Media.SolidColorBrush;
            FontSizeIn.Background = new System.Windows.Media.BrushConverter().ConvertFromString("#FF969696") as System.Windows.Media.SolidColorBrush;

        }

        private void zoomoutimage_MouseLeave(object sender, MouseEventArgs e)
        {
            thicknessIn.Background = System.Windows.Media.Brushes.Transparent;
            FontSizeIn.Background = System.Windows.Media.Brushes.Transparent;
        }

        /// <summary>
        /// Same shared highlight for the "Out" images of thickness and font size.
        /// </summary>
        private void zoominimage_MouseEnter(object sender, MouseEventArgs e)
        {
            thicknessOut.Background = new System.Windows.Media.BrushConverter().ConvertFromString("#FF969696") as System.Windows.Media.SolidColorBrush;
            FontSizeOut.Background = new System.Windows.Media.BrushConverter().ConvertFromString("#FF969696") as System.Windows.Media.SolidColorBrush;
        }

        private void zoominimage_MouseLeave(object sender, MouseEventArgs e)
        {
            thicknessOut.Background = System.Windows.Media.Brushes.Transparent;
            FontSizeOut.Background = System.Windows.Media.Brushes.Transparent;
        }

        /// <summary>
        /// Shows the rounded slider value as text. The null check covers the case where the label
        /// does not exist yet when the event fires.
        /// </summary>
        private void sliderScale_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (thicknessLevel != null)
                thicknessLevel.Text = Math.Round(sliderScale.Value).ToString() ?? "";
        }

        /// <summary>
        /// Double overload used by the slider. An analytics event is sent only when the new value
        /// differs from the saved one and the analytics client exists. The value is saved as a
        /// truncated int, while the canvas gets the double. Callers round first: a slider at 4.6
        /// becomes 5, and `Math.Round` rounds 2.5 to 2 because it rounds halves to even.
        /// </summary>
        public void SetThickness(double thickness)
        {
            try
            {
                var appSettings = AppConfig.GetInstance();
                if (drawingCanvas != null)
                {
                    if (appSettings.Editor_Thickness != thickness)
                    {
                        if (CSharpAnalytics.AutoMeasurement.Client != null)
                            CSharpAnalytics.AutoMeasurement.Client.TrackEvent("Border Thickness", "Editor toolset");
                    }

                    drawingCanvas.LineWidth = thickness;
                    appSettings.Editor_Thickness = (int)thickness;
                    appSettings.Store();
                    if (videoEditor != null)
                    {
                        videoEditor.UpdateSelecteTools();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetThickness ex=" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirrors the font-size slider into its label, rounded. Both controls are checked for null
        /// before use.
        /// </summary>
        private void sliderScaleFontSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (sliderScaleFontSize != null && FontSizeLevel != null)
                {
                    FontSizeLevel.Text = Math.Round(sliderScaleFontSize.Value).ToString() ?? "";
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("sliderScaleFontSize_ValueChanged ex=" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Saves the chosen font as a regular-style `System.Drawing.Font`, named after the selected
        /// item, with the size parsed from the font-size label. If that label is not an integer,
        /// `Convert.ToInt32` throws and the catch logs it before anything is stored. With no
        /// selection, the font already saved is stored again. The canvas then gets only the family
        /// name.
        /// </summary>
        private void comboFonts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var appSettings = AppConfig.GetInstance();
                if (comboFonts.SelectedItem != null) appSettings.Editor_Font = new System.Drawing.Font(comboFonts.SelectedItem.ToString(), Convert.ToInt32(FontSizeLevel.Text), System.Drawing.FontStyle.Regular);
                appSettings.Store();
                if (drawingCanvas != null) drawingCanvas.TextFontFamilyName = appSettings.Editor_Font.FontFamily.Name;
                if (videoEditor != null)
                {
                    videoEditor.UpdateSelecteTools();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("comboFonts_SelectionChanged ex=" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Saves and applies the text size as the slider value truncated to an int, then updates
        /// the video editor.
        /// </summary>
        private void MySlider_DragCompleted(object sender, MouseButtonEventArgs e)
        {
            AppConfig.GetInstance().TextSize = (int)sliderScaleFontSize.Value;
            AppConfig.GetInstance().Store();
            if (drawingCanvas != null) drawingCanvas.TextFontSize = (int)sliderScaleFontSize.Value;
            if (videoEditor != null)
            {
                videoEditor.UpdateSelecteTools();
            }
        }

        /// <summary>
        /// Rounds the slider value before passing it to the double `SetThickness` overload.
        /// </summary>
        private void MySliderThickness_DragCompleted(object sender, MouseButtonEventArgs e)
        {
            SetThickness(Math.Round(sliderScale.Value));
        }

        private void LInkMoreColor_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Applies the color of the clicked swatch, a Border, according to `Mode`. Border mode sets
        /// both the shape color and the text color, and ignores the transparent swatch. Fill mode
        /// sets the fill color. BGColor mode sets the slideshow background and copies it to the GIF
        /// editor's preview. Colors are converted between WPF and `System.Drawing` with the same
        /// ARGB values. A background that is not a SolidColorBrush makes the cast throw; only the
        /// message is logged.
        /// </summary>
        private void ChangeColor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (drawingCanvas != null)
                    drawingCanvas.HideEditText();

                var Chooser = sender as Border;

                // The transparent swatch is detected by comparing brush strings ("#00FFFFFF"), so
                // in Border mode picking it returns early and changes nothing.
                if (Mode == SelctedMode.Border)
                {
                    if (Chooser.Background.ToString().Equals(System.Windows.Media.Brushes.Transparent.ToString()))
                    {
                        return;
                    }
                }

                var appSettings = AppConfig.GetInstance();

                if (Mode == SelctedMode.Border)
                {
                    System.Windows.Media.Color color = ((SolidColorBrush)Chooser.Background).Color;
                    appSettings.Editor_ForeColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    appSettings.TextColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

                    if (drawingCanvas != null)
                    {
                        drawingCanvas.ObjectColor = color;
                        drawingCanvas.ObjectTextColor = color;
                    }
                    BorderColor.Background = Chooser.Background;
                    appSettings.Store();
                }
                else if (Mode == SelctedMode.Fill)
                {
                    System.Windows.Media.Color color = ((SolidColorBrush)Chooser.Background).Color;

                    appSettings.Editor_BackColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    if (drawingCanvas != null) drawingCanvas.ObjectFillColor = color;
                    FillColor.Background = Chooser.Background;
                    appSettings.Store();
                }
                else if (Mode == SelctedMode.BGColor)
                {
                    System.Windows.Media.Color color = ((SolidColorBrush)Chooser.Background).Color;

                    appSettings.SlideshowEditor_BGColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    if (drawingCanvas != null) drawingCanvas.ObjectBackgroundColor = color;
                    BorderBGColor.Background = Chooser.Background;
                    appSettings.Store();
                    if (gifEditor != null)
                    {
                        gifEditor.BorderBGColor.Background = Chooser.Background;
                    }
                }

                // Runs after any mode, so a video host picks up the new color settings.
                if (videoEditor != null)
                {
                    videoEditor.UpdateSelecteTools();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ChangeColor_MouseLeftButtonUp" + ex.Message);
            }
        }
        #endregion

    }
}
