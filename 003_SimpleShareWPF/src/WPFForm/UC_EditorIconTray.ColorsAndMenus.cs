/*
 * Part of the editor icon tray control that handles its colors, hover effects, menus and
 * magnifier. Colors chosen from swatch popups or the full color dialog are written to the shared
 * AppConfig instance, which is then stored, and to the drawing canvas when one exists. The shared
 * Mode field decides whether a dialog color goes to the border, the fill or the background. Public
 * methods turn whole groups of tray controls on or off for the video, slideshow and locked states.
 * The editor, gifEditor and videoEditor fields are checked in that order to decide which editor
 * receives an action.
 */
using CSharpAnalytics;
using DrawToolsLib;
using SimpleShareWPF.WPFForm;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using Color = System.Windows.Media.Color;
using Size = System.Windows.Size;
using Brushes = System.Windows.Media.Brushes;
using RadioButton = System.Windows.Controls.RadioButton;
using MenuItem = System.Windows.Controls.MenuItem;
using ColorConverter = System.Windows.Media.ColorConverter;
using Point = System.Windows.Point;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    ///  Provides icon tray in editor for Image editor and video editor and GIF editor.
    /// </summary>    
    public partial class UC_EditorIconTray : UserControl, INotifyPropertyChanged
    {

        //FUNCTION TO LOAD THE USER COLORS FROM CONFIG
        private void LoadColors()
        {
            // Every step sits in one try block, so an exception part way through stops the
            // remaining swatch assignments and is only logged; swatches already set keep their new
            // brushes.
            try
            {
                var config = AppConfig.GetInstance();
                // Each swatch gets a new brush built from the alpha, red, green and blue channels
                // of the matching stored config color, so a transparent stored color also gives a
                // transparent swatch.
                Color4.Background = new SolidColorBrush(Color.FromArgb(config.Color4.A, config.Color4.R, config.Color4.G, config.Color4.B));
                Color5.Background = new SolidColorBrush(Color.FromArgb(config.Color5.A, config.Color5.R, config.Color5.G, config.Color5.B));
                Color6.Background = new SolidColorBrush(Color.FromArgb(config.Color6.A, config.Color6.R, config.Color6.G, config.Color6.B));
                Color7.Background = new SolidColorBrush(Color.FromArgb(config.Color7.A, config.Color7.R, config.Color7.G, config.Color7.B));
                Color8.Background = new SolidColorBrush(Color.FromArgb(config.Color8.A, config.Color8.R, config.Color8.G, config.Color8.B));
                Color9.Background = new SolidColorBrush(Color.FromArgb(config.Color9.A, config.Color9.R, config.Color9.G, config.Color9.B));
                Color10.Background = new SolidColorBrush(Color.FromArgb(config.Color10.A, config.Color10.R, config.Color10.G, config.Color10.B));

                //FOR COMMON COLOR PALETTE
                _Color4.Background = new SolidColorBrush(Color.FromArgb(config.Color4.A, config.Color4.R, config.Color4.G, config.Color4.B));
                // The second palette reads the same config entries Color4 to Color10, so the two
                // palettes show the same user colors whenever this method runs.
                _Color5.Background = new SolidColorBrush(Color.FromArgb(config.Color5.A, config.Color5.R, config.Color5.G, config.Color5.B));
                _Color6.Background = new SolidColorBrush(Color.FromArgb(config.Color6.A, config.Color6.R, config.Color6.G, config.Color6.B));
                _Color7.Background = new SolidColorBrush(Color.FromArgb(config.Color7.A, config.Color7.R, config.Color7.G, config.Color7.B));
                _Color8.Background = new SolidColorBrush(Color.FromArgb(config.Color8.A, config.Color8.R, config.Color8.G, config.Color8.B));
                _Color9.Background = new SolidColorBrush(Color.FromArgb(config.Color9.A, config.Color9.R, config.Color9.G, config.Color9.B));
                _Color10.Background = new SolidColorBrush(Color.FromArgb(config.Color10.A, config.Color10.R, config.Color10.G, config.Color10.B));

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ChangeColorPosition" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        //SETS COLOR FOR BORDER
        private void imgColorPicker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Mode records which property the next color choice applies to; btnMoreColor_Click
            // reads it later to route the dialog color.
            Mode = SelctedMode.Border;
            Color11.Visibility = Visibility.Collapsed;
            // In border mode the popup shows Color12 and hides Color11; the fill handler below
            // does the reverse, so the popup's last swatch depends on the mode.
            Color12.Visibility = Visibility.Visible;
            popupColor.IsOpen = true;
        }

        //SETS COLOR FOR FILL
        private void imgFillColorPicker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mode = SelctedMode.Fill;
            Color11.Visibility = Visibility.Visible;
            Color12.Visibility = Visibility.Collapsed;
            popupColor.IsOpen = true;
        }

        //COLOR DIALOG FOR MORE COLOR
        private void btnMoreColor_Click(object sender, RoutedEventArgs e)
        {
            // Any text box being edited on the canvas is closed before the modal dialog opens.
            if (drawingCanvas != null)
                drawingCanvas.HideEditText();

            // FullOpen shows the custom color section straight away. Cancel or any result other
            // than OK leaves the config, the canvas and the tray unchanged.
            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
            colorDialog.FullOpen = true;
            System.Windows.Forms.DialogResult dr = colorDialog.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                var color = colorDialog.Color;
                var config = AppConfig.GetInstance();
                // Mode decides where the chosen color goes. Border updates the outline and text
                // colors, Fill updates the fill color, and any other value, including the BGColor
                // mode set by imgBGColorPicker_MouseLeftButtonUp, updates the slideshow background
                // color.
                if (Mode == SelctedMode.Border)
                {
                    // The dialog returns a System.Drawing color. It is stored in that form in the
                    // config and rebuilt as a WPF color for the canvas and the swatch brush.
                    config.Editor_ForeColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    // Border mode also sets the text color, so outlines and text share whatever
                    // color was picked here.
                    config.TextColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    // The canvas may be null; in that case only the config and the swatch change.
                    if (drawingCanvas != null) drawingCanvas.ObjectColor = Color.FromArgb(color.A, color.R, color.G, color.B);
                    if (drawingCanvas != null) drawingCanvas.ObjectTextColor = Color.FromArgb(color.A, color.R, color.G, color.B);
                    BorderColor.Background = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    // Storing the config after each branch keeps the choice when the editor is
                    // reopened.
                    config.Store();
                }
                else if (Mode == SelctedMode.Fill)
                {
                    config.Editor_BackColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    if (drawingCanvas != null) drawingCanvas.ObjectFillColor = Color.FromArgb(color.A, color.R, color.G, color.B);
                    FillColor.Background = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    config.Store();
                }
                else
                {
                    config.SlideshowEditor_BGColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    if (drawingCanvas != null) drawingCanvas.ObjectBackgroundColor = Color.FromArgb(color.A, color.R, color.G, color.B);
                    BorderBGColor.Background = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    config.Store();
                }
            }
        }

        //CHANGES BACKCOLOR AND BORDER COLOR FOR THICKNESS
        private void gridThickness_MouseEnter(object sender, MouseEventArgs e)
        {
            // The thickness and font setting blocks use the MouseSelect brushes, while the color
            // swatches below use the MouseOver brushes.
            gridThickness.BorderBrush = Constant.Constant.MouseSelectBorder;
            gridThickness.Background = Constant.Constant.MouseSelectBackground;
        }

        //REVERT BACKCOLOR AND BORDER COLOR FOR THICKNESS
        private void gridThickness_MouseLeave(object sender, MouseEventArgs e)
        {
            gridThickness.BorderBrush = Brushes.Transparent;
            gridThickness.Background = Brushes.Transparent;
        }

        //CHANGES BACKCOLOR AND BORDER COLOR FOR FONT SETTINGS
        private void Border_TextSetting_MouseEnter(object sender, MouseEventArgs e)
        {
            Border_TextSetting.BorderBrush = Constant.Constant.MouseSelectBorder;
            Border_TextSetting.Background = Constant.Constant.MouseSelectBackground;
        }

        //REVERT BACKCOLOR AND BORDER COLOR FOR FONT SETTINGS
        private void Border_TextSetting_MouseLeave(object sender, MouseEventArgs e)
        {
            Border_TextSetting.BorderBrush = Brushes.Transparent;
            Border_TextSetting.Background = Brushes.Transparent;
        }

        //CHANGES BACKCOLOR AND BORDER COLOR FOR COLORS
        private void BorderColor1_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Several swatch borders share this handler, so the border comes from the sender;
                // a sender that is not a Border is ignored.
                var border = sender as Border;
                if (border != null)
                {
                    border.BorderBrush = Constant.Constant.MouseOverBorder;
                    border.Background = Constant.Constant.MouseOverBackground;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("BorderColor1_MouseEnter" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        //REVERT BACKCOLOR AND BORDER COLOR FOR COLORS
        private void BorderColor1_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                var border = sender as Border;
                if (border != null)
                {
                    // Leaving resets both brushes to transparent rather than to any earlier value,
                    // so styling set elsewhere on these borders does not survive a hover.
                    border.BorderBrush = Brushes.Transparent;
                    border.Background = Brushes.Transparent;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("BorderColor1_MouseLeave" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        //shows the popup menu when mouse over save and share button
        private void btn_Upload_MouseEnter(object obj, MouseEventArgs e)
        {
            try
            {
                // The submenu opens 200 ms after the pointer enters, not at once. If the pointer
                // leaves first, btn_Upload_MouseLeave stops the timer, so passing quickly over the
                // button does not open the menu.
                timer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(200)
                };
                // The tick handler stops the timer after it opens the submenu, so it fires once
                // per hover.
                timer.Tick += (sender, args) =>
                {
                    mnuMoreMenu.IsSubmenuOpen = true;
                    timer.Stop();
                };
                // Start the timer
                timer.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("btn_Upload_MouseEnter" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        //stops the pending popup when mouse leaves save and share button
        private void btn_Upload_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The timer is null until the pointer has entered the button at least once, so it
                // is checked before Stop is called.
                if (timer != null)
                {
                    timer.Stop();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("btn_Upload_MouseEnter" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        //disables certain options in video editor bcz video editing is difficult w.r.to Image editing
        public void DisbaleEffectForVideoEditor()
        {
            // BeginInvoke queues the changes on the control's UI thread, so this method can be
            // called from another thread. The changes have not been applied yet when the method
            // returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Border_btnUndo.IsEnabled = false;
                Border_btnRedo.IsEnabled = false;
                Border_TextArrow.IsEnabled = false;
                Border_Numbering.IsEnabled = false;
                Border_Watermark.IsEnabled = false;
                BorderBGColor.IsEnabled = false;
                SizeChooser.IsEnabled = false;

                // Each disabled control is also set to half opacity so it looks unavailable.
                Border_btnRedo.Opacity = 0.5;
                Border_btnUndo.Opacity = 0.5;
                Border_TextArrow.Opacity = 0.5;
                Border_Numbering.Opacity = 0.5;
                Border_Watermark.Opacity = 0.5;
                BorderBGColor.Opacity = 0.5;
                SizeChooser.Opacity = 0.5;
                mnuCopyToClip.Visibility = Visibility.Collapsed;
                _menuEmail.Visibility = Visibility.Collapsed; //hided.
                _menuPrint.Visibility = Visibility.Collapsed; //hided.

                // The YouTube menu item is shown only when this check passes; otherwise its
                // visibility is left as it was.
                if(Utilityhelper.IsTTCloudUploadEnabled())
                mnuUploadYoutube.Visibility = Visibility.Visible; 
                
                // Effects are switched off here on top of the individual buttons above.
                gridEffects.IsEnabled = false;
                gridEffects.Opacity = 0.5;
            }));
        }

        //enables options for slideshow effect in image editor
        public void EnableForSlideshowEffect()
        {
            // This method and DisableforSlideshowEffect touch the same eight groups, one setting
            // IsEnabled true with opacity 1 and the other false with opacity 0.5, so calling one
            // undoes the other. Both are queued on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
           {
               gridActions.IsEnabled = true;
               gridActions.Opacity = 1;
               gridShapes.IsEnabled = true;
               gridShapes.Opacity = 1;
               gridAnnotations.IsEnabled = true;
               gridAnnotations.Opacity = 1;
               gridEffects.IsEnabled = true;
               gridEffects.Opacity = 1;
               gridcolors.IsEnabled = true;
               gridcolors.Opacity = 1;
               gridFormating.IsEnabled = true;
               gridFormating.Opacity = 1;
               gridCanvasProperties.IsEnabled = true;
               gridCanvasProperties.Opacity = 1;
               grid_Share.IsEnabled = true;
               grid_Share.Opacity = 1;
           }));
        }

        //disables options for slideshow effect in image editor
        public void DisableforSlideshowEffect()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
           {
               gridActions.IsEnabled = false;
               gridActions.Opacity = 0.5;
               gridShapes.IsEnabled = false;
               gridShapes.Opacity = 0.5;
               gridAnnotations.IsEnabled = false;
               gridAnnotations.Opacity = 0.5;
               gridEffects.IsEnabled = false;
               gridEffects.Opacity = 0.5;
               gridcolors.IsEnabled = false;
               gridcolors.Opacity = 0.5;
               gridFormating.IsEnabled = false;
               gridFormating.Opacity = 0.5;
               gridCanvasProperties.IsEnabled = false;
               gridCanvasProperties.Opacity = 0.5;
               grid_Share.IsEnabled = false;
               grid_Share.Opacity = 0.5;
           }));
        }

        //uploads video to YouTube
        private void Menu_UploadYoutube_Click(object sender, RoutedEventArgs e)
        {
            // The upload runs only when the config exists, YouTube integration is on and a video
            // editor is attached. If any of these is missing, including a null videoEditor, the
            // premium dialog is shown.
            AppConfig config = AppConfig.GetInstance();
            if (config != null && config.YoutubeIntegration && videoEditor != null)
            {
                videoEditor.UploadYoutube();
            }
            else
            {
                Utilityhelper.ShowPremiumDialogBox();
            }
        }

        //DISABLES ALL THE ICON TRAY OPTIONS INCASE OF OUT OF THE TRIAL PERIOD
        public void IconTray_DisableAll()
        {
            // Unlike the dispatcher-based methods, this runs straight away, so it must be called
            // on the UI thread. Unlike DisableforSlideshowEffect, it leaves grid_Share enabled and
            // hides the copy, email and print menu entries.
            gridActions.IsEnabled = false;
            gridActions.Opacity = 0.5;
            gridShapes.IsEnabled = false;
            gridShapes.Opacity = 0.5;
            gridAnnotations.IsEnabled = false;
            gridAnnotations.Opacity = 0.5;
            gridEffects.IsEnabled = false;
            gridEffects.Opacity = 0.5;
            gridcolors.IsEnabled = false;
            gridcolors.Opacity = 0.5;
            gridFormating.IsEnabled = false;
            gridFormating.Opacity = 0.5;
            gridCanvasProperties.IsEnabled = false;
            gridCanvasProperties.Opacity = 0.5;
            mnuCopyToClip.Visibility = Visibility.Collapsed;
            _menuEmail.Visibility = Visibility.Collapsed; //hided.
            _menuPrint.Visibility = Visibility.Collapsed; //hided.
            // The YouTube entry is shown here under the same check as in
            // DisbaleEffectForVideoEditor.
            if (Utilityhelper.IsTTCloudUploadEnabled())
                mnuUploadYoutube.Visibility = Visibility.Visible; 
        }

        private void mnuSaveCloud_Click(object sender, RoutedEventArgs e)
        {
            // The upload click handler is called with a null sender and null arguments, so it is
            // used here as a plain method.
            btn_Upload_MouseLeftButtonDown(null, null);
        }

        ////EVENTS TO HIGHLIGHT SAVE AND SHARE WHEN MOUSE OVER
        private void btn_grid_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Hovering turns both text blocks and the icon to the highlight color and the
                // green icon variant; the leave handler restores the #FF343434 text color and the
                // gray icon.
                txtSaveShare.Foreground = new BrushConverter().ConvertFromString("#FF0A9E46") as SolidColorBrush;
                imgSaveShare.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_Upload_Green));
                txtNameAnd.Foreground = new BrushConverter().ConvertFromString("#FF0A9E46") as SolidColorBrush;
            }
            catch (Exception)
            {
            }
        }

        private void btn_grid_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Exceptions here, as in the other hover handlers that follow, are caught with no
                // logging, so a failed image load can leave the hover styling partly applied.
                txtSaveShare.Foreground = new BrushConverter().ConvertFromString("#FF343434") as SolidColorBrush;
                txtNameAnd.Foreground = new BrushConverter().ConvertFromString("#FF343434") as SolidColorBrush;
                imgSaveShare.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_Upload_Gray));
            }
            catch (Exception)
            {
            }
        }

        private void btn_Share_MouseEnter(object sender, MouseEventArgs e)
        {

            try
            {
                // The share button gets the same hover swap as the grid above, using the
                // down-arrow icons.
                txtShare.Foreground = new BrushConverter().ConvertFromString("#FF0A9E46") as SolidColorBrush;
                imgShare.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_Down_Green));
            }
            catch (Exception) { }
        }

        private void btn_Share_MouseLeave(object sender, MouseEventArgs e)
        {

            try
            {
                txtShare.Foreground = new BrushConverter().ConvertFromString("#FF343434") as SolidColorBrush;
                imgShare.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_Down_Gray));
            }
            catch (Exception) { }
        }

        private void stkSaveandShareSingleClick_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the single-click entry runs the same upload path as mnuSaveCloud_Click.
            btn_Upload_MouseLeftButtonDown(null, null);
        }

        private void stkSaveandShare_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // Only the first non-null editor is used, in the order image editor, GIF editor,
                // video editor; if all three are null nothing happens.
                if (editor != null)
                {
                    editor.SaveOnlineWithNameAndTags();
                }
                else if (gifEditor != null)
                {
                    gifEditor.SaveOnlineWithNameAndTags();
                }
                else if (videoEditor != null)
                {
                    videoEditor.SaveOnlineWithNameAndTags();
                }
            }
            catch (Exception )
            {

                // The exception is rethrown unchanged, so it reaches the WPF event system instead
                // of being logged here.
                throw;
            }
           
        }

        private void StackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // This opens the submenu at once on click, without the hover delay used by
                // btn_Upload_MouseEnter.
                mnuMoreMenu.IsSubmenuOpen = true;
            }
            catch (Exception)
            {
            }
        }

        ////EVENTS TO HIGHLIGHT SAVE LOCALLY WHEN MOUSE OVER
        private void btn_grid_Savelocally_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The save locally entry uses the same green highlight and gray restore as the
                // save and share entries.
                txtSavelocally.Foreground = new BrushConverter().ConvertFromString("#FF0A9E46") as SolidColorBrush;
                imgSavelocally.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_SaveLocally_Green));
            }
            catch (Exception)
            {
            }
        }

        private void btn_grid_Savelocally_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                txtSavelocally.Foreground = new BrushConverter().ConvertFromString("#FF343434") as SolidColorBrush;
                imgSavelocally.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_SaveLocally_Gray));
            }
            catch (Exception)
            {
            }
        }

        private void stkSavelocally_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The menu's save locally click handler is called with null arguments, so it runs as a
            // plain method.
            mnuSaveLocally_Click(null, null);
        }

        ///Highlight single click
        private void stkSingleClickText_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Two text blocks and two images switch to their highlighted forms together, and
                // the leave handler switches all four back.
                txtOnline.Foreground = new BrushConverter().ConvertFromString("#FF0A9E46") as SolidColorBrush;
                txtSingleClick.Foreground = new BrushConverter().ConvertFromString("#FF0A9E46") as SolidColorBrush;
                imgSaveShareSingleClick.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_SingleClickUpload_Green));
                imgSaveShareSingleArrowClick.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_DownArrow_Green));
                // Only when a GIF editor is attached does hovering also open the cloud save
                // submenu. The IsSubmenuOpen check avoids setting it again when it is already
                // open.
                if (gifEditor != null && !this.mnuSaveOnCloudAsMenu.IsSubmenuOpen)
                {
                    this.mnuSaveOnCloudAsMenu.IsSubmenuOpen = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void stkSingleClickText_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                txtOnline.Foreground = new BrushConverter().ConvertFromString("#FF343434") as SolidColorBrush;
                txtSingleClick.Foreground = new BrushConverter().ConvertFromString("#FF343434") as SolidColorBrush;
                imgSaveShareSingleClick.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_SingleClickUpload_Gray));
                imgSaveShareSingleArrowClick.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Constant.Constant.Path_DownArrow_Grey));
                // The submenu is closed on leave only for the GIF editor, matching the enter
                // handler above.
                if (gifEditor != null && this.mnuSaveOnCloudAsMenu.IsSubmenuOpen)
                {
                    this.mnuSaveOnCloudAsMenu.IsSubmenuOpen = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Get Magnifying Scale
        /// </summary>
        private double GetMagnifyingScale()
        {
            try
            {
                // The stored scale is returned and pushed to the canvas only when a canvas exists.
                // With no canvas, or if reading the config throws, the method returns 100.
                var config = AppConfig.GetInstance();
                if (drawingCanvas != null)
                {
                    drawingCanvas.MagnifyingScale = config.Editor_MagnifyingScale;
                    return config.Editor_MagnifyingScale;
                }
            }
            catch (Exception e)
            {
                Utilityhelper.WriteToLogFile("GetMagnifyingScale ex=" + e.Message, true, true, Utilityhelper.LogType.Error);
            }
            return 100;
        }

        /// <summary>
        /// Get Eraser Size
        /// </summary>
        private double GetEraserSize()
        {
            try
            {
                // Works like GetMagnifyingScale: the stored eraser size reaches the canvas and the
                // caller only when a canvas exists; otherwise, or on an exception, the method
                // returns 2.
                var config = AppConfig.GetInstance();
                if (drawingCanvas != null)
                {
                    drawingCanvas.EraserSize = config.Editor_EraserSize;
                    return config.Editor_EraserSize;
                }
            }
            catch (Exception e)
            {
                Utilityhelper.WriteToLogFile("GetEraserSize ex=" + e.Message, true, true, Utilityhelper.LogType.Error);
            }
            return 2;
        }

        /// <summary>
        /// Save Magnifying Scale to Config
        /// </summary>
        private void SaveMagnifyingScaleToConfig()
        {
            try
            {
                var config = AppConfig.GetInstance();
                // Nothing is saved while there is no canvas, so scale changes made then stay only
                // in MagnifyingScale.
                if (drawingCanvas != null)
                {
                    // The comparison runs before the config is overwritten below. An analytics
                    // event is sent only when the scale really changed, and only if the analytics
                    // client was created.
                    if (config.Editor_MagnifyingScale != MagnifyingScale)
                    {
                        if (AutoMeasurement.Client != null)
                        {
                            AutoMeasurement.Client.TrackEvent("Magnifying Scale", "Editor toolset");
                        }
                    }

                    // The canvas, the config and MagnifyingScale are set to the same value, and
                    // the config is stored at once, so each step of the plus and minus buttons is
                    // saved.
                    drawingCanvas.MagnifyingScale = MagnifyingScale;
                    config.Editor_MagnifyingScale = (double)MagnifyingScale;
                    config.Store();
                }
            }
            catch (Exception e)
            {
                Utilityhelper.WriteToLogFile("SaveMagnifyingScaleToConfig ex=" + e.Message + e.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Button Tool Magnifier - On PreviewMouseUp
        /// </summary>
        private void ButtonToolMagnifier_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The image editor is checked before the GIF editor. Each branch switches the
                // canvas to the magnify tool and passes that editor's displayed image to the
                // canvas.
                if (editor != null)
                {
                    // Edit text is hidden and the selection cleared only when switching from
                    // another tool, so clicking while the magnifier is already active keeps the
                    // canvas state.
                    if (drawingCanvas != null && drawingCanvas.Tool != ToolType.MAGNIFY)
                    {
                        drawingCanvas.HideEditText();
                        drawingCanvas.UnselectAll();
                        drawingCanvas.Tool = ToolType.MAGNIFY;
                    }
                    CheckTool_Selected(sender, e);

                    // The cast throws if the displayed source is an ImageSource that is not a
                    // BitmapImage. The catch below then logs it, and the popup stays as it was.
                    BitmapImage bitmapImage = (BitmapImage)editor.imageBackground.Source;
                    if (drawingCanvas != null) drawingCanvas.OnMagnifyToolSelected(bitmapImage);

                    // The event is marked handled so later mouse-up handlers do not process this
                    // click; the scale popup is then opened.
                    e.Handled = true;
                    MagnifierPopup.IsOpen = true;
                }
                else if (gifEditor != null)
                {
                    if (drawingCanvas != null && drawingCanvas.Tool != ToolType.MAGNIFY)
                    {
                        drawingCanvas.HideEditText();
                        drawingCanvas.UnselectAll();
                        drawingCanvas.Tool = ToolType.MAGNIFY;
                    }
                    CheckTool_Selected(sender, e);

                    BitmapImage bitmapImage = (BitmapImage)gifEditor.ImageViewer.Source;
                    if (drawingCanvas != null) drawingCanvas.OnMagnifyToolSelected(bitmapImage);

                    e.Handled = true;
                    MagnifierPopup.IsOpen = true;
                }

            }
            catch (Exception ep)
            {
                Utilityhelper.WriteToLogFile("ButtonToolMagnifier_OnPreviewMouseUp ex=" + ep.Message + ep.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Button Tool Magnifier - Minus - On MouseLeftButtonUp
        /// </summary>
        private void ImgMagnifyMinus_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The minus button lowers the scale by 10 while it is above 100; for example 110 goes
            // to 100, and a further press does nothing.
            if (MagnifyingScale > 100)
            {
                MagnifyingScale -= 10;
                SaveMagnifyingScaleToConfig();
            }
        }

        /// <summary>
        /// Button Tool Magnifier - Plus - On MouseLeftButtonUp
        /// </summary>
        private void ImgMagnifyPlus_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The plus button raises the scale by 10 while it is below 500; for example 490 goes
            // to 500, and a further press does nothing.
            if (MagnifyingScale < 500)
            {
                MagnifyingScale += 10;
                SaveMagnifyingScaleToConfig();
            }
        }

        /// <summary>
        /// Button Tool Magnifier() - On MouseEnter
        /// </summary>
        private void ButtonToolMagnifier_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The hover look is applied only while another tool is active, so entering the button
            // does not overwrite the magnifier border while it is the selected tool.
            if (drawingCanvas != null && drawingCanvas.Tool != ToolType.MAGNIFY)
            {
                Border_Magnifier.BorderBrush = Constant.Constant.MouseOverBorder;
                Border_Magnifier.Background = Constant.Constant.MouseOverBackground;
            }
        }

        /// <summary>
        /// Button Tool Magnifier() - On MouseLeave
        /// </summary>
        private void ButtonToolMagnifier_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // For the same reason, leaving clears the brushes only when the magnifier is not the
            // active tool.
            if (drawingCanvas != null && drawingCanvas.Tool != ToolType.MAGNIFY)
            {
                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Magnify Scale Slider - On PreviewMouseUp
        /// </summary>
        private void MagnifyScaleSlider_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The slider changes MagnifyingScale while it is dragged; the value is sent to the
            // canvas and stored only when the mouse is released.
            SaveMagnifyingScaleToConfig();
        }

        /// <summary>
        /// Set Magnifying Scale
        /// </summary>
        public void SetMagnifyingScale(double scale)
        {
            // The scale is saved the same way as a slider or button change. The popup is reopened
            // only if the magnify tool is active.
            MagnifyingScale = scale;
            SaveMagnifyingScaleToConfig();

            if (drawingCanvas != null && drawingCanvas.Tool == ToolType.MAGNIFY)
                MagnifierPopup.IsOpen = true;
        }

        public void SetMagnifierScaleVisibility(bool isToolSelected)
        {
            // This has an effect only while the magnify tool is active; otherwise the popup stays
            // as it is whatever isToolSelected is.
            if (drawingCanvas != null && drawingCanvas.Tool == ToolType.MAGNIFY)
                MagnifierPopup.IsOpen = isToolSelected;
        }

        /// <summary>
        /// Magnifier Popup - Readjust
        /// </summary>
        public void ReadjustMagnifierPopup()
        {
            try
            {
                // Runs only while the magnify tool is active and the popup is open.
                if (drawingCanvas != null && drawingCanvas.Tool == ToolType.MAGNIFY && MagnifierPopup.IsOpen)
                {
                    // Each offset is moved by 1 and then set back. Assigning a different value
                    // makes WPF recompute the popup's position, so it follows its placement target
                    // after that target has moved; assigning the same value alone would not count
                    // as a change.
                    var var = MagnifierPopup.HorizontalOffset;
                    MagnifierPopup.HorizontalOffset = var + 1;
                    MagnifierPopup.HorizontalOffset = var;

                    var = MagnifierPopup.VerticalOffset;
                    MagnifierPopup.VerticalOffset = var + 1;
                    MagnifierPopup.VerticalOffset = var;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_EditorIconTray.ReadjustMagnifierPopup ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Magnifier Popup - Close
        /// </summary>
        public void CloseMagnifierPopup()
        {
            try
            {
                MagnifierPopup.IsOpen = false;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_EditorIconTray.CloseMagnifierPopup ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When this is called from a property setter with no argument, CallerMemberName makes the
        /// compiler pass the setter's property name, so bindings to that property refresh.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void stkExport_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void imgBGColorPicker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // BGColor mode makes btnMoreColor_Click write a dialog color to the slideshow
            // background. This handler uses its own popup and only makes _Color11 visible.
            Mode = SelctedMode.BGColor;
            _Color11.Visibility = Visibility.Visible;
            bgColorPopup.IsOpen = true;
        }

        private void LoadSlideshowOutputResol()
        {
            try
            {
                var config = AppConfig.GetInstance();
                // If the config has no default slideshow template, reading its name throws. The
                // exception is logged and the previous selection is kept.
                SelectedSlideshowOutputResolution = config.DefaultSlideshowOutputTemplate.TemplateName;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("LoadSlideshowOutputResol ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
