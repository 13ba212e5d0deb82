/*
 * Backs the editor's tool tray, a user control that holds the palette's colour target, cached
 * magnifier and eraser sizes, the slideshow output resolution list and its selection, and a sorted
 * list of system fonts for the font combo. The constructor puts the palette in line-colour mode,
 * paints the colour swatches from the saved AppConfig colours and shows or collapses the
 * cloud-save controls. Assigning drawingCanvas hooks the canvas's error event to a message box,
 * and InitSettings should run after that so the font combo can show the canvas's current font. The
 * hover handlers switch on the sender's Tag and paint a highlight on the matching Border, skipping
 * the tool or colour mode that is currently selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using System.ComponentModel;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using DrawToolsLib;
using SimpleShareWPF.Video_Annotation;
using SimpleShareWPF.Gif.View;
using System.Windows.Threading;
using System.Collections.ObjectModel;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_EditorIconTray.xaml
    /// </summary>
    public partial class UC_EditorIconTray : UserControl, INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// Which colour the palette sets: the line colour, the fill colour or the slideshow's
        /// background colour.
        /// </summary>
        public enum SelctedMode
        {
            Border,
            Fill,
            BGColor
        }

        /// <summary>
        /// Mode only wraps this public field and raises no PropertyChanged, so bindings on Mode are
        /// not told when it changes. The colour hover handlers read it to decide whether the fill
        /// swatch may take the hover look.
        /// </summary>
        public SelctedMode _mode;
        public SelctedMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// Public so a host can assign it; it stays null until then.
        /// </summary>
        public MS_Editor editor = null;

        public MS_VideoEditor videoEditor { get; set; }
        public Gif.View.GifWindow gifEditor = null;

        private DispatcherTimer timer = null;

        private DrawToolsLib.DrawingCanvas _drawingCanvas;
        /// <summary>
        /// The setter stores the canvas before subscribing because SubscribeCanvasEvents reads it
        /// back through this property.
        /// </summary>
        public DrawingCanvas drawingCanvas
        {
            get
            {
                return _drawingCanvas;
            }

            set
            {
                _drawingCanvas = value;
                SubscribeCanvasEvents();
            }
        }
        private double magnifyingScale;
        public double MagnifyingScale
        {
            get
            {
                // Zero means not yet computed: the first get fills and caches the value from
                // GetMagnifyingScale, and setting 0 makes the next get compute it again. Filling
                // the cache raises no PropertyChanged, only the setter does.
                if (magnifyingScale == 0)
                {
                    magnifyingScale = GetMagnifyingScale();
                }

                return magnifyingScale;
            }

            set
            {
                magnifyingScale = value;
                NotifyPropertyChanged("MagnifyingScale");
            }
        }

        private double eraserSize;
        public double EraserSize
        {
            get
            {
                // Same lazy pattern as MagnifyingScale: a stored 0 makes the next get call
                // GetEraserSize and cache its result, without notifying bindings.
                if (eraserSize == 0)
                {
                    eraserSize = GetEraserSize();
                }

                return eraserSize;
            }

            set
            {
                eraserSize = value;
                NotifyPropertyChanged("EraserSize");
            }
        }
        private ObservableCollection<string> _slideshowOutputResolutionList;
        public ObservableCollection<string> SlideshowOutputResolutionList
        {
            get
            {
                return _slideshowOutputResolutionList;
            }

            set
            {
                // Notifying here lets a bound list pick up a replaced collection, while adds and
                // removes on the same ObservableCollection are reported by the collection's own
                // CollectionChanged event.
                _slideshowOutputResolutionList = value;
                NotifyPropertyChanged("SlideshowOutputResolutionList");
            }
        }
        private string _selectedSlideshowOutputResolution;
        public string SelectedSlideshowOutputResolution
        {
            get
            {
                return _selectedSlideshowOutputResolution;
            }

            set
            {
                _selectedSlideshowOutputResolution = value;
                NotifyPropertyChanged("SelectedSlideshowOutputResolution");
            }
        }

        #endregion

        #region Constructor

        public UC_EditorIconTray()
        {
            InitializeComponent();

            // The palette starts in line-colour mode, so a colour click changes the line colour
            // until another swatch mode is chosen.
            Mode = SelctedMode.Border;
            Color12.Visibility = Visibility.Visible;

            LoadColors();
            // Runs after LoadColors and paints the three mode swatches from the colours saved in
            // AppConfig.
            SelectedColor();
            LoadSlideshowOutputResol();
            LoadSaveOptions();
        }
        /// <summary>
        /// Load the save options accordingly.
        /// </summary>
        private void LoadSaveOptions()
        {
            // Any exception while reading the setting or touching the controls is logged, and the
            // controls keep the visibility they had in XAML.
            try
            {
                // All four elements are shown or collapsed together, so none of them appears
                // without the others.
                if (Utilityhelper.IsTTCloudUploadEnabled())
                {
                    stkSaveandShareSingleClick.Visibility = Visibility.Visible;
                    rectQuickSaveAndSaveAsSeparator.Visibility = Visibility.Visible;
                    stkSaveandShare.Visibility = Visibility.Visible;
                    TaggingAndLocalSaveRectangle.Visibility = Visibility.Visible;
                }
                else
                {
                    stkSaveandShareSingleClick.Visibility = Visibility.Collapsed;
                    rectQuickSaveAndSaveAsSeparator.Visibility = Visibility.Collapsed;
                    stkSaveandShare.Visibility = Visibility.Collapsed;
                    TaggingAndLocalSaveRectangle.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("LoadSaveOptions ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Rebuilds WPF brushes from the A, R, G and B channels of the three stored colours,
        /// keeping alpha. For example, a stored colour with A = 0 gives a fully transparent swatch,
        /// and A = 255, R = 255, G = 0, B = 0 gives opaque red.
        /// </summary>
        void SelectedColor()
        {
            AppConfig c = AppConfig.GetInstance();
            Brush border = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.Editor_ForeColor.A, c.Editor_ForeColor.R, c.Editor_ForeColor.G, c.Editor_ForeColor.B));
            Brush fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.Editor_BackColor.A, c.Editor_BackColor.R, c.Editor_BackColor.G, c.Editor_BackColor.B));

            Brush slidebgColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.SlideshowEditor_BGColor.A, c.SlideshowEditor_BGColor.R, c.SlideshowEditor_BGColor.G, c.SlideshowEditor_BGColor.B));

            BorderColor.Background = border;
            FillColor.Background = fill;

            BorderBGColor.Background = slidebgColor;
        }

        void SubscribeCanvasEvents()
        {
            // Removing before adding keeps exactly one handler when the same canvas is assigned
            // more than once. Removing a handler that was never added does nothing for a C# event.
            if (drawingCanvas != null)
            {
                drawingCanvas.NotifyError -= OnError;
                drawingCanvas.NotifyError += OnError;
            }
        }

        /// <summary>
        /// Shows each error text the canvas reports in the application's own message box.
        /// </summary>
        void OnError(string error)
        {
            Dialog.CustomMessageBox box = new CustomMessageBox();
            box.MessageBox(error);
        }

        public ObservableCollection<FontFamily> SystemFonts
        {
            get
            {
                return _systemFonts;
            }
        }

        private ObservableCollection<FontFamily> _systemFonts = new ObservableCollection<FontFamily>();

        public void LoadSystemFonts()
        {
            // Clearing first means repeated calls don't duplicate entries. Refilling in place
            // keeps the same instance that SystemFonts and the combo are bound to.
            _systemFonts.Clear();
            // Sorting by ToString orders the families by name, so the combo lists them
            // alphabetically.
            var fontFamilies = Fonts.SystemFontFamilies.OrderBy(f => f.ToString());
            foreach (FontFamily font in fontFamilies) _systemFonts.Add(font);
        }

        /// <summary>
        /// Call this after drawingCanvas is assigned; otherwise the sliders are still set but the
        /// font selection step is skipped.
        /// </summary>
        public void InitSettings()
        {
            // load the font's list
            LoadSystemFonts();

            List<string> MonoSpaceFonts = new List<string>();
            // The combo holds the same collection instance, so a later LoadSystemFonts call
            // refreshes it without reassigning ItemsSource.
            comboFonts.ItemsSource = _systemFonts;

            AppConfig app = AppConfig.GetInstance();
            if (app != null && app != null)
            {
                // The line thickness and text size sliders start from the values saved in
                // AppConfig, not from the canvas.
                sliderScale.Value = app.Editor_Thickness;
                sliderScaleFontSize.Value = app.TextSize;

                if (drawingCanvas != null)
                {
                    // A GDI+ font is built only to read its Name. The size goes through
                    // Convert.ToInt32, which rounds half to even, so 10.5 becomes 10 and 11.5
                    // becomes 12, and the size does not affect Name. Sizes under 0.5 round to 0,
                    // and the Font constructor throws for a size of zero. If the family is not
                    // installed, GDI+ substitutes a default family, so Name can differ from
                    // TextFontFamilyName.
                    System.Drawing.Font font = new System.Drawing.Font(drawingCanvas.TextFontFamilyName, Convert.ToInt32(drawingCanvas.TextFontSize));
                    comboFonts.SelectedValue = font.Name.ToString();
                }
            }
        }
        #endregion
        #region Mouse Moves
        /// <summary>
        /// Event handler for Colors.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolMouseEnterColor(object sender, MouseEventArgs e)
        {
            // Releasing any capture the canvas holds lets the tray's own mouse events and hover
            // effects take over while the pointer is over it.
            if (drawingCanvas != null)
                drawingCanvas.ReleaseMouseCapture();

            Border b = sender as Border;
            if (b == null) return;
            // Every Border wired to this handler needs a Tag. A null Tag throws here, and this
            // handler has no catch. The Tag is compared in upper case, so "fill" and "Fill" both
            // match.
            switch (b.Tag.ToString().ToUpper())
            {
                case "FILL":
                    {
                        // When fill is already the selected mode, its swatch keeps its selected
                        // look and is not given the hover colours. Tags of "BORDER" cause no hover
                        // change.
                        if (!(Mode == SelctedMode.Fill))
                        {
                            Border_FillColor.BorderBrush = Constant.Constant.MouseOverBorder;
                            Border_FillColor.Background = Constant.Constant.MouseOverBackground;
                        }
                        break;
                    }
                case "BORDER":
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// event Handler for Colors Mouse leave.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolMouseLeaveColor(object sender, MouseEventArgs e)
        {
            if (drawingCanvas != null)
                drawingCanvas.ReleaseMouseCapture();
            Border b = sender as Border;

            if (b == null) return;
            // Same Tag rule as on enter: a null Tag throws here.
            switch (b.Tag.ToString().ToUpper())
            {
                case "FILL":
                    {
                        // The hover look is cleared only when fill isn't the selected mode, which
                        // mirrors the enter handler, so a selected swatch's look survives the
                        // mouse leaving.
                        if (!(Mode == SelctedMode.Fill))
                        {
                            Border_FillColor.BorderBrush = System.Windows.Media.Brushes.Transparent;
                            Border_FillColor.Background = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    }
                case "BORDER":
                    {
                        break;
                    }
            }

        }

        private void ToolMouseEnter(object sender, MouseEventArgs e)
        {
            // If drawingCanvas is null, the tool cases throw when they read drawingCanvas.Tool.
            // The exception is caught and logged with the handler's name, and no highlight is
            // painted.
            try
            {
                if (drawingCanvas != null)
                    drawingCanvas.ReleaseMouseCapture();

                Image img = sender as Image;

                if (img == null) return;
                // Unknown tags match no case and leave every button unchanged.
                switch (img.Tag.ToString().ToUpper())
                {
                    case "POINTER":
                        {
                            // The active tool's button is not highlighted so its selected look
                            // isn't overwritten. Undo, Redo, Font, Fill and Crop are highlighted
                            // without checking the tool.
                            if ((drawingCanvas.Tool != ToolType.Pointer))
                            {
                                Border_Pointer.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Pointer.Background = Constant.Constant.MouseOverBackground;
                            }

                            break;
                        }
                    case "UNDO":
                        {
                            // Undo has no selected state to protect, so its button always takes
                            // the hover look.
                            Border_btnUndo.BorderBrush = Constant.Constant.MouseOverBorder;
                            Border_btnUndo.Background = Constant.Constant.MouseOverBackground;

                            break;
                        }
                    case "REDO":
                        {
                            Border_btnRedo.BorderBrush = Constant.Constant.MouseOverBorder;
                            Border_btnRedo.Background = Constant.Constant.MouseOverBackground;

                            break;
                        }
                    case "RECTANGLE":
                        {
                            if ((drawingCanvas.Tool != ToolType.Rectangle))
                            {
                                Border_Rectangle.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Rectangle.Background = Constant.Constant.MouseOverBackground;

                            }
                            break;
                        }
                    case "ELLIPSE":
                        {
                            if ((drawingCanvas.Tool != ToolType.Ellipse))
                            {
                                Border_Ellipse.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Ellipse.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "LINE":
                        {
                            if ((drawingCanvas.Tool != ToolType.Line))
                            {
                                Border_Line.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Line.Background = Constant.Constant.MouseOverBackground;

                            }
                            break;
                        }
                    case "ARROW":
                        {
                            if ((drawingCanvas.Tool != ToolType.Arrow))
                            {
                                Border_Arrow.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Arrow.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "POLYLINE":
                        {
                            if ((drawingCanvas.Tool != ToolType.PolyLine))
                            {
                                Border_PolyLine.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_PolyLine.Background = Constant.Constant.MouseOverBackground;

                            }
                            break;
                        }
                    case "TEXT":
                        {
                            if ((drawingCanvas.Tool != ToolType.Text))
                            {
                                Border_Text.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Text.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "FONT":
                        {

                            // The text settings button is highlighted whatever tool is active,
                            // unlike the Text tool button above.
                            Border_TextSetting.BorderBrush = Constant.Constant.MouseOverBorder;
                            Border_TextSetting.Background = Constant.Constant.MouseOverBackground;
                            break;
                        }
                    case "FILL":
                        {
                            Border_FillColor.BorderBrush = Constant.Constant.MouseOverBorder;
                            Border_FillColor.Background = Constant.Constant.MouseOverBackground;
                            break;
                        }
                    case "BORDER":
                        {
                            break;
                        }

                    case "CROP":
                        {
                            // Crop is highlighted without a tool check, so even if crop is in use
                            // its button shows the hover colours.
                            Border_btnCrop.BorderBrush = Constant.Constant.MouseOverBorder;
                            Border_btnCrop.Background = Constant.Constant.MouseOverBackground;
                            break;
                        }
                    case "BLUR":
                        {
                            if ((drawingCanvas.Tool != ToolType.Blur))
                            {
                                Border_btnBlur.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_btnBlur.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "HIGHLIGHTER":
                        {
                            if ((drawingCanvas.Tool != ToolType.Highlighter))
                            {
                                Border_btnHighLighter.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_btnHighLighter.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "TEXTARROW":
                        {
                            if ((drawingCanvas.Tool != ToolType.TextArrow))
                            {
                                Border_TextArrow.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_TextArrow.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "NUMBERING":
                        {
                            if ((drawingCanvas.Tool != ToolType.Numbering))
                            {
                                Border_Numbering.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Numbering.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "WATERMARK":
                        {
                            if ((drawingCanvas.Tool != ToolType.Watermark))
                            {
                                Border_Watermark.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Watermark.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                    case "ERASER":
                        {
                            if ((drawingCanvas.Tool != ToolType.Eraser))
                            {
                                Border_Eraser.BorderBrush = Constant.Constant.MouseOverBorder;
                                Border_Eraser.Background = Constant.Constant.MouseOverBackground;
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ToolMouseEnter" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion
    }
}
