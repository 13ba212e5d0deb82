/*
 * Handles the icon tray's pop-ups and hover effects: picking or adding a slideshow output
 * resolution kept in the AppConfig singleton, the eraser tool and its size popup, and the preview
 * and save-on-cloud submenus. Which editor is active is decided by whether editor or gifEditor is
 * non-null, and both paths drive the shared drawingCanvas. The eraser popup only opens or closes
 * while the canvas tool is Eraser, so the tool must be switched before SetEraserPopupVisibility is
 * called. Eraser size changes are applied to the canvas and written to the configuration together,
 * and every handler logs its exceptions instead of rethrowing them.
 */
using CSharpAnalytics;
using DrawToolsLib;
using SimpleShareWPF.CaptureTemplatedRegion;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TemplateWindowModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_EditorIconTray.xaml
    /// </summary>
    public partial class UC_EditorIconTray : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds the resolution names from the configuration each time the chooser is clicked,
        /// so templates added since the last opening appear. It then selects the configured default
        /// and opens the popup.
        /// </summary>
        private void SizeChooser_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                string defaultOption = appConfig.DefaultSlideshowOutputTemplate.TemplateName;
                // The list is replaced before the selection is set, so the default name can match
                // an item of the new collection.
                SlideshowOutputResolutionList = new ObservableCollection<string>(new WindowTemplatesManager().GetSlideshowOutputTemplatesFromConf().Select(x => x.TemplateName));
                SelectedSlideshowOutputResolution = defaultOption;
                slideshowSizePopup.IsOpen = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SizeChooser_MouseLeftButtonUp ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Looks up the template whose name equals the current selection and makes it the
        /// configured default. If no template has that name, FirstOrDefault yields null and null is
        /// stored as the default.
        /// </summary>
        private void SlideshowOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                appConfig.DefaultSlideshowOutputTemplate   = new WindowTemplatesManager().GetSlideshowOutputTemplatesFromConf().Where(x => x.TemplateName == SelectedSlideshowOutputResolution).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SlideshowOutput_SelectionChanged ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
    }

        /// <summary>
        /// Opens a modal dialog for a custom width and height. It adds that size to the configured
        /// templates unless it is a duplicate, then selects it. If the dialog returns no size, the
        /// earlier selection is restored.
        /// </summary>
        private void CustomizeSlideshowOutput_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Remembered before the dialog opens so the else branch can restore it when no
                // size is chosen.
                string lastTemplateBeforeCustomWindow = SelectedSlideshowOutputResolution;

                // The tick stays visible only while the dialog is open. Both branches below hide
                // it again.
                CustomizeTickImage.Visibility = Visibility.Visible;

                GetCustomResolutionWindow gwcw = new GetCustomResolutionWindow();

                gwcw.ShowDialog();

                WindowTemplate newCustomOutputResolution = new WindowTemplate() { Width = gwcw.SelectedWindowWidth, Height = gwcw.SelectedWindowHeight };

                // Width and Height are nullable here, and either one being null means the dialog
                // produced no size.
                if (newCustomOutputResolution.Width != null && newCustomOutputResolution.Height != null)
                {
                    if (!new WindowTemplatesManager().IsDuplicateSlideshowOutputTemplate(newCustomOutputResolution))
                    {
                        AppConfig appConfig = AppConfig.GetInstance();

                        // The configured templates are copied into a new list, extended and then
                        // assigned back, so the configuration receives a whole new collection.
                        List<WindowTemplate> newCustomOutputResolutionList = appConfig.SlideshowOutputTemplates.ToList();

                        newCustomOutputResolutionList.Add(newCustomOutputResolution);

                        // Keeps the templates sorted by width and then by height. For example,
                        // adding 1600x900 to 1280x720 and 1920x1080 places it between them.
                        appConfig.SlideshowOutputTemplates = newCustomOutputResolutionList.OrderBy(x => x.Width).ThenBy(x => x.Height).ToList();

                        SlideshowOutputResolutionList = new ObservableCollection<string>(new WindowTemplatesManager().GetSlideshowOutputTemplatesFromConf().Select(x => x.TemplateName));
                    }

                    // Runs for duplicates as well, so an existing size entered again is simply
                    // selected.
                    SelectedSlideshowOutputResolution = newCustomOutputResolution.TemplateName;
                    CustomizeTickImage.Visibility = Visibility.Hidden;

                }
                else
                {
                    //User did not select any new window size. So, revert back to last selected template.
                    SelectedSlideshowOutputResolution = lastTemplateBeforeCustomWindow;
                    CustomizeTickImage.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CustomizeSlideshowOutput_MouseLeftButtonUp ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #region Eraser
        /// <summary>
        /// Activates the eraser on whichever editor is present and opens the size popup. If neither
        /// editor exists, nothing happens.
        /// </summary>
        private void buttonToolEraser_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (editor != null)
                {
                    // Text editing is closed and the selection cleared only when switching into
                    // the eraser, so clicking the button again while erasing leaves the canvas
                    // untouched.
                    if (drawingCanvas != null && drawingCanvas.Tool != ToolType.Eraser)
                    {
                        drawingCanvas.HideEditText();
                        drawingCanvas.UnselectAll();
                        drawingCanvas.Tool = ToolType.Eraser;
                    }

                    CheckTool_Selected(sender, e);

                    BitmapImage bmpimgMain = (BitmapImage)editor.imageBackground.Source;

                    e.Handled = true;
                    // Must follow the tool change, because SetEraserPopupVisibility ignores calls
                    // unless the tool is Eraser.
                    SetEraserPopupVisibility(true);
                }
                else if (gifEditor != null)
                {
                    if (drawingCanvas != null && drawingCanvas.Tool != ToolType.Eraser)
                    {
                        drawingCanvas.HideEditText();
                        drawingCanvas.UnselectAll();
                        drawingCanvas.Tool = ToolType.Eraser;
                    }
                    CheckTool_Selected(sender, e);

                    BitmapImage bmpimgMain = (BitmapImage)gifEditor.ImageViewer.Source;

                    e.Handled = true;
                    SetEraserPopupVisibility(true);
                }

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("buttonToolEraser_OnPreviewMouseUp ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void EraserClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetEraserPopupVisibility(false);
        }

        /// <summary>
        /// Also reached from SetPopupVisibility, so general requests to show or hide pop-ups leave
        /// the eraser popup alone unless the eraser is the active tool.
        /// </summary>
        public void SetEraserPopupVisibility(bool isOpen)
        {
            try
            {
                if (drawingCanvas != null && drawingCanvas.Tool == ToolType.Eraser)
                {
                    EraserPopup.IsOpen = isOpen;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetEraserPopupvisibility ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The buttons keep the size within 2 to 10. At 2 a click does nothing, and nothing is
        /// saved.
        /// </summary>
        private void ImgEraserMinus_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (EraserSize > 2)
            {
                EraserSize -= 1;
                SaveEraserSizeToConfig();
            }
        }

        /// <summary>
        /// At 10 a further click neither changes nor saves the size, which matches the lower bound
        /// kept by the minus button.
        /// </summary>
        private void ImgEraserPlus_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (EraserSize < 10)
            {
                EraserSize += 1;
                SaveEraserSizeToConfig();
            }
        }

        /// <summary>
        /// The slider saves when the mouse is released rather than on every value change, so
        /// dragging writes the configuration once.
        /// </summary>
        private void EraserSizeSlider_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            SaveEraserSizeToConfig();
        }

        /// <summary>
        /// Pushes EraserSize to the canvas and to the stored configuration. Nothing is applied or
        /// saved while drawingCanvas is null.
        /// </summary>
        private void SaveEraserSizeToConfig()
        {
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();

                if (drawingCanvas != null)
                {
                    // The analytics event is sent only when the size differs from the stored one,
                    // so repeated saves of the same value are not counted.
                    if (appConfig.Editor_EraserSize != EraserSize)
                    {
                        if (AutoMeasurement.Client != null)
                        {
                            AutoMeasurement.Client.TrackEvent("Eraser Size", "Editor toolset");
                        }
                    }
                    drawingCanvas.EraserSize = EraserSize;
                    appConfig.Editor_EraserSize = EraserSize;
                    // Stored on every call, even when the value has not changed.
                    appConfig.Store();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveEraserSizeToConfig ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Shifting each offset by one and back makes WPF recalculate the open popup's position
        /// against its placement target. Nothing happens while the popup is closed or the eraser is
        /// not the active tool.
        /// </summary>
        public void ReadjustEraserPopup()
        {
            try
            {
                if (drawingCanvas != null && drawingCanvas.Tool == ToolType.Eraser && EraserPopup.IsOpen)
                {
                    double currHorzOffset = EraserPopup.HorizontalOffset;
                    EraserPopup.HorizontalOffset = currHorzOffset + 1;
                    EraserPopup.HorizontalOffset = currHorzOffset;

                    double currVertOffset = EraserPopup.VerticalOffset;
                    EraserPopup.VerticalOffset = currVertOffset + 1;
                    EraserPopup.VerticalOffset = currVertOffset;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_EditorIconTray.ReadjustEraserPopup ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion

        #region General

        /// <summary>
        /// Shows or hides both the magnifier-scale and eraser pop-ups together. The eraser part
        /// only takes effect while the eraser tool is active.
        /// </summary>
        internal void SetPopupVisibility(bool isOpen)
        {
            try
            {
                SetMagnifierScaleVisibility(isOpen);
                SetEraserPopupVisibility(isOpen);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetPopupVisibility ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }


        /// <summary>
        /// Hovering turns the preview label and icons green. In the GIF editor, it also opens the
        /// preview submenu.
        /// </summary>
        private void stckPreview_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                txtPreview.Foreground = new BrushConverter().ConvertFromString("#FF0A9E46") as SolidColorBrush;
                imgPreviewArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_DownArrow_Green));
                imgPreview.Source = new BitmapImage(new Uri(Constant.Constant.Path_PreviewEye_Green));
                if (gifEditor != null && !mnuPreviewAsMenu.IsSubmenuOpen)
                {
                    mnuPreviewAsMenu.IsSubmenuOpen = true;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("stckPreview_MouseEnter ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Restores the grey look and, in the GIF editor, closes the submenu if it is still open.
        /// </summary>
        private void stckPreview_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                txtPreview.Foreground = new BrushConverter().ConvertFromString("#FF343434") as SolidColorBrush;
                imgPreviewArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_DownArrow_Grey));
                imgPreview.Source = new BitmapImage(new Uri(Constant.Constant.Path_PreviewEye_Grey));
                // When called from the submenu handlers with a null event, the submenu has already
                // been closed, so this branch is skipped and e is never dereferenced.
                if (gifEditor != null && mnuPreviewAsMenu.IsSubmenuOpen)
                {
                    mnuPreviewAsMenu.IsSubmenuOpen = false;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("stckPreview_MouseLeave ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void stckPreview_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click opens the submenu in either editor, whereas hovering opens it only for the
            // GIF editor.
            if (!mnuPreviewAsMenu.IsSubmenuOpen) mnuPreviewAsMenu.IsSubmenuOpen = true;
        }

        /// <summary>
        /// Closes the save-on-cloud submenu when the pointer leaves it in the GIF editor. The
        /// hover-leave handler for the single-click text is then called with a null event.
        /// </summary>
        private void MnuSaveOnCloudAsMenu_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if ((gifEditor != null) && (mnuSaveOnCloudAsMenu.IsSubmenuOpen))
            {
                mnuSaveOnCloudAsMenu.IsSubmenuOpen = false;
                stkSingleClickText_MouseLeave(this, null);
            }
        }

        /// <summary>
        /// The submenu is closed before stckPreview_MouseLeave runs. That order keeps that handler
        /// from touching its null event argument and resets the preview styling.
        /// </summary>
        private void MnuPreviewAsMenu_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if ((gifEditor != null) && (mnuPreviewAsMenu.IsSubmenuOpen))
            {
                mnuPreviewAsMenu.IsSubmenuOpen = false;
                stckPreview_MouseLeave(this, null);
            }
        }

        /// <summary>
        /// Losing focus is treated the same as the pointer leaving, so the GIF editor's preview
        /// submenu does not stay open after focus moves elsewhere.
        /// </summary>
        private void MnuPreviewAsMenu_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if ((gifEditor != null) && (mnuPreviewAsMenu.IsSubmenuOpen))
            {
                mnuPreviewAsMenu.IsSubmenuOpen = false;
                stckPreview_MouseLeave(this, null);
            }
        }

        #endregion
    }
}
