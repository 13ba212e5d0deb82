/*
 * Builds the editor toolbar control in code and keeps every element in a field, so that event
 * handlers elsewhere in the partial class can reach them. Small factories make the repeated
 * pieces: CreateToolImage makes the 24×24 tool icons and CreateColorSwatch makes the palette
 * squares. PlaceInColumns lays each group out in a row of Auto columns, and the groups are nested
 * into icon_Tray, the share strip and the popups. The eraser and magnifier sliders are bound on
 * Loaded, not at construction. Because those bindings are two-way by default, dragging a slider
 * also writes back to EraserSize or MagnifyingScale.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using SimpleShareWPF.Helpers;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using GifColor = System.Drawing.Color;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Cursors = System.Windows.Input.Cursors;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace SimpleShareWPF.WPFForm
{
    public partial class UC_EditorIconTray : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Each field is assigned once, when InitializeComponent creates the element, and stays
        /// null until then. Any handler or property that reads these fields depends on that call
        /// having already run.
        /// </summary>
        internal Grid icon_Tray;
        internal Grid gridActions;
        internal Border Border_Pointer;
        internal Image buttonToolPointer;
        internal Border Border_btnUndo;
        internal Image btn_undo;
        internal Border Border_btnRedo;
        internal Image btn_redo;
        internal Grid gridShapes;
        internal Border Border_Rectangle;
        internal Image buttonToolRectangle;
        internal Border Border_Ellipse;
        internal Image buttonToolEllipse;
        internal Border Border_Line;
        internal Image buttonToolLine;
        internal Border Border_PolyLine;
        internal Image buttonToolPencil;
        internal Grid gridAnnotations;
        internal Border Border_Text;
        internal Image buttonToolText;
        internal Border Border_Arrow;
        internal Image buttonToolArrow;
        internal Border Border_TextArrow;
        internal Image buttonToolTextArrow;
        internal Border Border_Numbering;
        internal Image buttonToolNumbering;
        internal Grid gridEffects;
        internal Border Border_btnBlur;
        internal Image buttonToolBlur;
        internal Border Border_btnCrop;
        internal Image buttonToolCrop;
        internal Border Border_btnHighLighter;
        internal Image buttonToolHighLighter;
        internal Border Border_Magnifier;
        internal Image buttonToolMagnifier;
        internal Border Border_Eraser;
        internal Image buttonToolEraser;
        internal Border Border_Watermark;
        internal Image buttonToolWatermark;
        /// <summary>
        /// Carries the same "Watermark" Tag as buttonToolWatermark and has no click handler of its
        /// own. Clicks on either image reach WatermarkMouseDown through the PreviewMouseDown on
        /// their shared Border_Watermark.
        /// </summary>
        internal Image buttonToolWatermarkDownArrow;
        internal Border BorderBetweenEffectsAndColors;
        internal Grid gridcolors;
        internal Border BorderColor;
        /// <summary>
        /// FillColor is the 24-wide swatch, and Border_FillColor is the 12-wide strip beside it.
        /// Both open the fill picker; the strip's Transparent background is what lets it be
        /// hit-tested at all.
        /// </summary>
        internal Border FillColor;
        internal Border Border_FillColor;
        internal Grid gridFormating;
        /// <summary>
        /// Despite its name this is a Border. It is the PlacementTarget of popup, so the thickness
        /// controls open directly below it.
        /// </summary>
        internal Border gridThickness;
        internal Image brdThickness;
        internal Border Border_TextSetting;
        internal Image buttonToolTextFont;
        /// <summary>
        /// Starts collapsed, so the background-colour, size and aspect-ratio group takes no width
        /// until something makes it visible.
        /// </summary>
        internal Grid gridCanvasProperties;
        internal Border BorderBGColor;
        internal Image SizeChooser;
        internal Border Border_SizeChooser;
        internal StackPanel gridMaintainAspectRatio;
        internal CheckBox chkboxMaintainAspectRatio;
        internal Border Border_CanvasProperties;
        internal Grid grid_Share;
        internal StackPanel btn_Upload;
        internal StackPanel stckPreview;
        internal Image imgPreview;
        internal StackPanel stkPreview;
        internal TextBlock txtPreview;
        internal Image imgPreviewArrow;
        internal Menu previewAsMenu;
        internal MenuItem mnuPreviewAsMenu;
        internal MenuItem mnuPreviewAsVideo;
        internal MenuItem mnuPreviewAsGIF;
        internal Rectangle previewRect;
        internal StackPanel stkSaveandShareSingleClick;
        internal StackPanel stkSingleClickText;
        internal Image imgSaveShareSingleClick;
        internal TextBlock txtSingleClick;
        internal Image imgSaveShareSingleArrowClick;
        internal TextBlock txtOnline;
        internal Menu saveOnCloudAsMenu;
        internal MenuItem mnuSaveOnCloudAsMenu;
        internal MenuItem mnuSaveAsVideo;
        internal MenuItem mnuSaveAsGIF;
        internal Rectangle rectQuickSaveAndSaveAsSeparator;
        internal StackPanel stkSaveandShare;
        internal StackPanel stkNameAndSave;
        internal Image imgSaveShare;
        internal TextBlock txtNameAnd;
        internal TextBlock txtSaveShare;
        internal Rectangle TaggingAndLocalSaveRectangle;
        internal StackPanel stkSavelocally;
        internal Image imgSavelocally;
        internal TextBlock txtSavelocally;
        internal Rectangle saveLocallyRect;
        internal StackPanel stckMore;
        internal Menu moreMenu;
        internal MenuItem mnuMoreMenu;
        internal MenuItem mnuCopyToClip;
        internal MenuItem mnuUploadYoutube;
        internal MenuItem _menuEmail;
        internal MenuItem _menuEmailAsAttachment;
        internal MenuItem _menuEmailAsLink;
        internal MenuItem _menuPrint;
        internal TextBlock txtShare;
        internal Image imgShare;
        internal Grid Crop_Tray;
        internal Button btn_Crop;
        internal Button btn_Crop_Cancle;
        internal Popup EraserPopup;
        internal Grid gridEraserMinus;
        internal Image imgEraserMinus;
        internal Grid gridEraserPlus;
        internal Image imgEraserPlus;
        internal Popup MagnifierPopup;
        internal Grid gridMagnifyMinus;
        internal Image imgMagnifyMinus;
        /// <summary>
        /// Ranges from 100 to 500 and is bound to MagnifyingScale only after Loaded. Before then
        /// its value is the Minimum.
        /// </summary>
        internal Slider magnifyScaleSlider;
        internal Grid gridMagnifyPlus;
        internal Image imgMagnifyPlus;
        internal Popup popup;
        /// <summary>
        /// Despite its name, it holds the thickness row (minus, sliderScale, plus, level text) and
        /// is the child of popup.
        /// </summary>
        internal Border SaveAndShareTooltipPopup;
        internal Grid thicknessIn;
        internal Image zoomoutimage;
        /// <summary>
        /// Minimum keeps its default of 0, so thickness runs 0 to 15. ValueChanged fires on every
        /// step, while PreviewMouseUp fires once when the drag ends.
        /// </summary>
        internal Slider sliderScale;
        internal Grid thicknessOut;
        internal Image zoominimage;
        internal TextBlock thicknessLevel;
        internal Popup popupText;
        internal ComboBox comboFonts;
        internal Grid FontSizeIn;
        internal Image FontSizeInimage;
        /// <summary>
        /// Font size runs from the default Minimum of 0 up to 72. FontSizeIn and FontSizeOut reuse
        /// the thickness zoom handlers rather than having their own.
        /// </summary>
        internal Slider sliderScaleFontSize;
        internal Grid FontSizeOut;
        internal Image FontSizeOutimage;
        internal TextBlock FontSizeLevel;
        internal Popup popupColor;
        /// <summary>
        /// Nine swatches, Color4 to Color12, all route to ChangeColor_MouseLeftButtonUp. The
        /// handler receives the clicked swatch as sender.
        /// </summary>
        internal Border Color4;
        internal Border Color5;
        internal Border Color6;
        internal Border Color7;
        internal Border Color8;
        internal Border Color9;
        internal Border Color10;
        internal Border Color11;
        internal Border Color12;
        internal Button btnMoreColor;
        internal Popup bgColorPopup;
        /// <summary>
        /// Eight background swatches, _Color4 to _Color11. They share ChangeColor_MouseLeftButtonUp
        /// with the stroke palette, and btnMoreBGColor shares btnMoreColor_Click with btnMoreColor.
        /// </summary>
        internal Border _Color4;
        internal Border _Color5;
        internal Border _Color6;
        internal Border _Color7;
        internal Border _Color8;
        internal Border _Color9;
        internal Border _Color10;
        internal Border _Color11;
        internal Button btnMoreBGColor;
        internal Popup slideshowSizePopup;
        /// <summary>
        /// ItemsSource and SelectedItem are bound to this control. Selector.SelectedItem binds
        /// two-way by default, so picking a row writes SelectedSlideshowOutputResolution before
        /// SlideshowOutput_SelectionChanged runs.
        /// </summary>
        internal ListView slideShowSizeList;
        internal Image CustomizeTickImage;

        /// <summary>
        /// The art is missing: the clickable images share this blank placeholder face, decoded
        /// once (an Image with no Source takes no clicks).
        /// </summary>
        private readonly BitmapImage blankFace = new BitmapImage(new Uri(Constant.Constant.IMAGEEMPTY));

        /// <summary>
        /// Builds the whole toolbar in code. Each element is created and wired before it is placed,
        /// and the order of the PlaceInColumns arguments is the left-to-right order on screen.
        /// icon_Tray and Crop_Tray both sit in the root grid's single cell; Crop_Tray starts
        /// collapsed and shows only while cropping, as do the GIF editor's parts until it shows
        /// them. The popups are also root children, which keeps them in the logical tree.
        /// </summary>
        private void InitializeComponent()
        {
            // Actions
            buttonToolPointer = CreateToolImage("buttonToolPointer", "Pointer");
            buttonToolPointer.PreviewMouseDown += ToolMouseUp;
            Border_Pointer = new Border { Name = "Border_Pointer", Child = buttonToolPointer };

            btn_undo = CreateToolImage("btn_undo", "Undo");
            btn_undo.PreviewMouseDown += ToolMouseUp_Undo;
            Border_btnUndo = new Border { Name = "Border_btnUndo", Child = btn_undo };

            btn_redo = CreateToolImage("btn_redo", "Redo");
            btn_redo.PreviewMouseDown += ToolMouseUp_Redu;
            Border_btnRedo = new Border { Name = "Border_btnRedo", Child = btn_redo };

            gridActions = PlaceInColumns(new Grid { Name = "gridActions" }, Border_Pointer, Border_btnUndo, Border_btnRedo);

            // Shapes
            buttonToolRectangle = CreateToolImage("buttonToolRectangle", "Rectangle");
            buttonToolRectangle.PreviewMouseDown += ToolMouseUp;
            Border_Rectangle = new Border { Name = "Border_Rectangle", Child = buttonToolRectangle };

            buttonToolEllipse = CreateToolImage("buttonToolEllipse", "Ellipse");
            buttonToolEllipse.PreviewMouseDown += ToolMouseUp;
            Border_Ellipse = new Border { Name = "Border_Ellipse", Child = buttonToolEllipse };

            buttonToolLine = CreateToolImage("buttonToolLine", "Line");
            buttonToolLine.PreviewMouseDown += ToolMouseUp;
            Border_Line = new Border { Name = "Border_Line", Child = buttonToolLine };

            buttonToolPencil = CreateToolImage("buttonToolPencil", "PolyLine");
            buttonToolPencil.PreviewMouseDown += ToolMouseUp;
            Border_PolyLine = new Border { Name = "Border_PolyLine", Child = buttonToolPencil };

            gridShapes = PlaceInColumns(new Grid { Name = "gridShapes" }, Border_Rectangle, Border_Ellipse, Border_Line, Border_PolyLine);

            // Annotations
            buttonToolText = CreateToolImage("buttonToolText", "Text");
            buttonToolText.PreviewMouseDown += ToolMouseUp;
            Border_Text = new Border { Name = "Border_Text", Child = buttonToolText };

            buttonToolArrow = CreateToolImage("buttonToolArrow", "Arrow");
            buttonToolArrow.PreviewMouseDown += ToolMouseUp;
            Border_Arrow = new Border { Name = "Border_Arrow", Child = buttonToolArrow };

            buttonToolTextArrow = CreateToolImage("buttonToolTextArrow", "TextArrow");
            buttonToolTextArrow.PreviewMouseDown += ToolMouseUp;
            Border_TextArrow = new Border { Name = "Border_TextArrow", Child = buttonToolTextArrow };

            buttonToolNumbering = CreateToolImage("buttonToolNumbering", "Numbering");
            buttonToolNumbering.PreviewMouseDown += ToolMouseUp;
            Border_Numbering = new Border { Name = "Border_Numbering", Child = buttonToolNumbering };

            gridAnnotations = PlaceInColumns(new Grid { Name = "gridAnnotations" }, Border_Text, Border_Arrow, Border_TextArrow, Border_Numbering);

            // Effects
            buttonToolBlur = CreateToolImage("buttonToolBlur", "Blur");
            buttonToolBlur.PreviewMouseDown += ToolMouseUp;
            Border_btnBlur = new Border { Name = "Border_btnBlur", Child = buttonToolBlur };

            buttonToolCrop = CreateToolImage("buttonToolCrop", "Crop");
            buttonToolCrop.PreviewMouseDown += buttonToolCrop_MouseLeftButtonUp;
            Border_btnCrop = new Border { Name = "Border_btnCrop", Child = buttonToolCrop };

            buttonToolHighLighter = CreateToolImage("buttonToolHighLighter", "Highlighter");
            buttonToolHighLighter.PreviewMouseDown += ToolMouseUp;
            Border_btnHighLighter = new Border { Name = "Border_btnHighLighter", Child = buttonToolHighLighter };

            buttonToolMagnifier = new Image { Name = "buttonToolMagnifier", ToolTip = "Magnifier", Width = 24, Height = 24, Source = blankFace };
            buttonToolMagnifier.MouseEnter += ButtonToolMagnifier_OnMouseEnter;
            buttonToolMagnifier.MouseLeave += ButtonToolMagnifier_OnMouseLeave;
            buttonToolMagnifier.MouseLeftButtonUp += ButtonToolMagnifier_OnPreviewMouseUp;
            Border_Magnifier = new Border { Name = "Border_Magnifier", Child = buttonToolMagnifier };

            buttonToolEraser = CreateToolImage("buttonToolEraser", "Eraser");
            buttonToolEraser.MouseLeftButtonUp += buttonToolEraser_MouseLeftButtonUp;
            Border_Eraser = new Border { Name = "Border_Eraser", Child = buttonToolEraser };

            buttonToolWatermark = CreateToolImage("buttonToolWatermark", "Watermark");
            buttonToolWatermarkDownArrow = CreateToolImage("buttonToolWatermarkDownArrow", "Watermark");
            var watermarkPanel = new StackPanel { Orientation = Orientation.Horizontal };
            watermarkPanel.Children.Add(buttonToolWatermark);
            watermarkPanel.Children.Add(buttonToolWatermarkDownArrow);
            Border_Watermark = new Border { Name = "Border_Watermark", Child = watermarkPanel };
            Border_Watermark.PreviewMouseDown += WatermarkMouseDown;

            gridEffects = PlaceInColumns(new Grid { Name = "gridEffects" }, Border_btnBlur, Border_btnCrop, Border_btnHighLighter, Border_Magnifier, Border_Eraser, Border_Watermark);

            BorderBetweenEffectsAndColors = new Border { Name = "BorderBetweenEffectsAndColors" };

            // Colors
            BorderColor = new Border { Name = "BorderColor", Width = 24, Height = 24 };
            BorderColor.MouseLeftButtonUp += imgColorPicker_MouseLeftButtonUp;
            var borderColorArrow = new Border { Width = 12, Height = 24, Background = Brushes.Transparent };
            borderColorArrow.MouseLeftButtonUp += imgColorPicker_MouseLeftButtonUp;
            var borderColorHost = new Border { Child = PlaceInColumns(new Grid(), BorderColor, borderColorArrow) };
            borderColorHost.MouseEnter += BorderColor1_MouseEnter;
            borderColorHost.MouseLeave += BorderColor1_MouseLeave;

            FillColor = new Border { Name = "FillColor", Width = 24, Height = 24 };
            FillColor.MouseLeftButtonUp += imgFillColorPicker_MouseLeftButtonUp;
            Border_FillColor = new Border { Name = "Border_FillColor", Width = 12, Height = 24, Background = Brushes.Transparent };
            Border_FillColor.MouseLeftButtonUp += imgFillColorPicker_MouseLeftButtonUp;
            var fillColorHost = new Border { Child = PlaceInColumns(new Grid(), FillColor, Border_FillColor) };
            fillColorHost.MouseEnter += BorderColor1_MouseEnter;
            fillColorHost.MouseLeave += BorderColor1_MouseLeave;

            gridcolors = PlaceInColumns(new Grid { Name = "gridcolors" }, borderColorHost, fillColorHost);

            // Formatting
            brdThickness = new Image { Name = "brdThickness", ToolTip = "Thickness", Width = 24, Height = 24, Source = blankFace };
            gridThickness = new Border { Name = "gridThickness", Child = brdThickness };
            gridThickness.MouseEnter += gridThickness_MouseEnter;
            gridThickness.MouseLeave += gridThickness_MouseLeave;
            gridThickness.MouseLeftButtonUp += gridThickness_MouseLeftButtonUp;

            buttonToolTextFont = new Image { Name = "buttonToolTextFont", ToolTip = "Font", Width = 24, Height = 24, Source = blankFace };
            Border_TextSetting = new Border { Name = "Border_TextSetting", Child = buttonToolTextFont };
            Border_TextSetting.MouseLeftButtonUp += buttonToolTextFont_PreviewMouseDown;
            Border_TextSetting.MouseEnter += Border_TextSetting_MouseEnter;
            Border_TextSetting.MouseLeave += Border_TextSetting_MouseLeave;

            gridFormating = PlaceInColumns(new Grid { Name = "gridFormating" }, gridThickness, Border_TextSetting);

            // Canvas properties
            BorderBGColor = new Border { Name = "BorderBGColor", Width = 24, Height = 24 };
            BorderBGColor.MouseLeftButtonUp += imgBGColorPicker_MouseLeftButtonUp;
            var bgColorArrow = new Border { Width = 12, Height = 24, Background = Brushes.Transparent };
            bgColorArrow.MouseLeftButtonUp += imgBGColorPicker_MouseLeftButtonUp;
            var bgColorHost = new Border { Child = PlaceInColumns(new Grid(), BorderBGColor, bgColorArrow) };
            bgColorHost.MouseEnter += BorderColor1_MouseEnter;
            bgColorHost.MouseLeave += BorderColor1_MouseLeave;

            SizeChooser = new Image { Name = "SizeChooser", ToolTip = "Size", Width = 24, Height = 24, Source = blankFace };
            SizeChooser.MouseLeftButtonUp += SizeChooser_MouseLeftButtonUp;
            Border_SizeChooser = new Border { Name = "Border_SizeChooser", Width = 12, Height = 24, Background = Brushes.Transparent };
            Border_SizeChooser.MouseLeftButtonUp += SizeChooser_MouseLeftButtonUp;
            var sizeChooserHost = new Border { Child = PlaceInColumns(new Grid(), SizeChooser, Border_SizeChooser) };
            sizeChooserHost.MouseEnter += BorderColor1_MouseEnter;
            sizeChooserHost.MouseLeave += BorderColor1_MouseLeave;

            chkboxMaintainAspectRatio = new CheckBox { Name = "chkboxMaintainAspectRatio", Content = "Maintain aspect ratio" };
            gridMaintainAspectRatio = new StackPanel { Name = "gridMaintainAspectRatio", Orientation = Orientation.Horizontal };
            gridMaintainAspectRatio.Children.Add(chkboxMaintainAspectRatio);

            Border_CanvasProperties = new Border { Name = "Border_CanvasProperties" };

            gridCanvasProperties = PlaceInColumns(new Grid { Name = "gridCanvasProperties", Visibility = Visibility.Collapsed }, bgColorHost, sizeChooserHost, gridMaintainAspectRatio, Border_CanvasProperties);

            // Share - preview
            imgPreview = new Image { Name = "imgPreview" };
            txtPreview = new TextBlock { Name = "txtPreview", Text = "Preview" };
            imgPreviewArrow = new Image { Name = "imgPreviewArrow" };
            stkPreview = new StackPanel { Name = "stkPreview", Orientation = Orientation.Horizontal };
            stkPreview.Children.Add(txtPreview);
            stkPreview.Children.Add(imgPreviewArrow);
            mnuPreviewAsVideo = new MenuItem { Name = "mnuPreviewAsVideo", Header = "As Video" };
            mnuPreviewAsGIF = new MenuItem { Name = "mnuPreviewAsGIF", Header = "As GIF" };
            mnuPreviewAsMenu = new MenuItem { Name = "mnuPreviewAsMenu", Header = "Preview" };
            mnuPreviewAsMenu.Items.Add(mnuPreviewAsVideo);
            mnuPreviewAsMenu.Items.Add(mnuPreviewAsGIF);
            previewAsMenu = new Menu { Name = "previewAsMenu" };
            previewAsMenu.Items.Add(mnuPreviewAsMenu);
            stckPreview = new StackPanel { Name = "stckPreview", Visibility = Visibility.Collapsed };
            stckPreview.Children.Add(imgPreview);
            stckPreview.Children.Add(stkPreview);
            stckPreview.Children.Add(previewAsMenu);
            stckPreview.MouseEnter += stckPreview_MouseEnter;
            stckPreview.MouseLeave += stckPreview_MouseLeave;
            stckPreview.MouseLeftButtonUp += stckPreview_MouseLeftButtonDown;
            previewRect = new Rectangle { Name = "previewRect", Visibility = Visibility.Collapsed };

            // Share - single click save
            imgSaveShareSingleClick = new Image { Name = "imgSaveShareSingleClick" };
            txtSingleClick = new TextBlock { Name = "txtSingleClick", Text = "Single Click" };
            imgSaveShareSingleArrowClick = new Image { Name = "imgSaveShareSingleArrowClick", Visibility = Visibility.Collapsed };
            stkSingleClickText = new StackPanel { Name = "stkSingleClickText", Orientation = Orientation.Horizontal };
            stkSingleClickText.Children.Add(imgSaveShareSingleClick);
            stkSingleClickText.Children.Add(txtSingleClick);
            stkSingleClickText.Children.Add(imgSaveShareSingleArrowClick);
            txtOnline = new TextBlock { Name = "txtOnline", Text = "Online" };
            mnuSaveAsVideo = new MenuItem { Name = "mnuSaveAsVideo", Header = "As Video" };
            mnuSaveAsGIF = new MenuItem { Name = "mnuSaveAsGIF", Header = "As GIF" };
            mnuSaveOnCloudAsMenu = new MenuItem { Name = "mnuSaveOnCloudAsMenu", Header = "Save & Share" };
            mnuSaveOnCloudAsMenu.Items.Add(mnuSaveAsVideo);
            mnuSaveOnCloudAsMenu.Items.Add(mnuSaveAsGIF);
            mnuSaveOnCloudAsMenu.MouseLeave += MnuSaveOnCloudAsMenu_OnMouseLeave;
            saveOnCloudAsMenu = new Menu { Name = "saveOnCloudAsMenu" };
            saveOnCloudAsMenu.Items.Add(mnuSaveOnCloudAsMenu);
            stkSaveandShareSingleClick = new StackPanel { Name = "stkSaveandShareSingleClick" };
            stkSaveandShareSingleClick.Children.Add(stkSingleClickText);
            stkSaveandShareSingleClick.Children.Add(txtOnline);
            stkSaveandShareSingleClick.Children.Add(saveOnCloudAsMenu);
            stkSaveandShareSingleClick.MouseLeftButtonUp += stkSaveandShareSingleClick_MouseLeftButtonUp;
            stkSaveandShareSingleClick.MouseEnter += stkSingleClickText_MouseEnter;
            stkSaveandShareSingleClick.MouseLeave += stkSingleClickText_MouseLeave;
            rectQuickSaveAndSaveAsSeparator = new Rectangle { Name = "rectQuickSaveAndSaveAsSeparator" };

            // Share - name and save
            imgSaveShare = new Image { Name = "imgSaveShare" };
            txtNameAnd = new TextBlock { Name = "txtNameAnd", Text = "Name and" };
            stkNameAndSave = new StackPanel { Name = "stkNameAndSave", Orientation = Orientation.Horizontal };
            stkNameAndSave.Children.Add(imgSaveShare);
            stkNameAndSave.Children.Add(txtNameAnd);
            txtSaveShare = new TextBlock { Name = "txtSaveShare", Text = "Save" };
            stkSaveandShare = new StackPanel { Name = "stkSaveandShare" };
            stkSaveandShare.Children.Add(stkNameAndSave);
            stkSaveandShare.Children.Add(txtSaveShare);
            stkSaveandShare.MouseEnter += btn_grid_MouseEnter;
            stkSaveandShare.MouseLeave += btn_grid_MouseLeave;
            stkSaveandShare.MouseLeftButtonUp += stkSaveandShare_MouseLeftButtonUp;
            TaggingAndLocalSaveRectangle = new Rectangle { Name = "TaggingAndLocalSaveRectangle" };

            // Share - save locally
            imgSavelocally = new Image { Name = "imgSavelocally" };
            txtSavelocally = new TextBlock { Name = "txtSavelocally", Text = "Save Locally" };
            stkSavelocally = new StackPanel { Name = "stkSavelocally" };
            stkSavelocally.Children.Add(imgSavelocally);
            stkSavelocally.Children.Add(txtSavelocally);
            stkSavelocally.MouseEnter += btn_grid_Savelocally_MouseEnter;
            stkSavelocally.MouseLeave += btn_grid_Savelocally_MouseLeave;
            stkSavelocally.MouseLeftButtonUp += stkSavelocally_MouseLeftButtonUp;
            saveLocallyRect = new Rectangle { Name = "saveLocallyRect" };

            // Share - more
            mnuCopyToClip = new MenuItem { Name = "mnuCopyToClip", Header = "Copy to Clipboard" };
            mnuCopyToClip.Click += Menu_CopyToClipboard_Click;
            mnuUploadYoutube = new MenuItem { Name = "mnuUploadYoutube", Header = "YouTube", Visibility = Visibility.Collapsed };
            mnuUploadYoutube.Click += Menu_UploadYoutube_Click;
            _menuEmailAsAttachment = new MenuItem { Name = "_menuEmailAsAttachment", Header = "As Attachment" };
            _menuEmailAsAttachment.Click += menuEmailAsAttachment_Click;
            _menuEmailAsLink = new MenuItem { Name = "_menuEmailAsLink", Header = "As Link" };
            _menuEmailAsLink.Click += menuEmailAsLink_Click;
            _menuEmail = new MenuItem { Name = "_menuEmail", Header = "Email" };
            _menuEmail.Items.Add(_menuEmailAsAttachment);
            _menuEmail.Items.Add(_menuEmailAsLink);
            _menuPrint = new MenuItem { Name = "_menuPrint", Header = "Print", Command = ApplicationCommands.Print };
            mnuMoreMenu = new MenuItem { Name = "mnuMoreMenu", Header = Constant.Constant.Text_More };
            mnuMoreMenu.Items.Add(mnuCopyToClip);
            mnuMoreMenu.Items.Add(mnuUploadYoutube);
            mnuMoreMenu.Items.Add(_menuEmail);
            mnuMoreMenu.Items.Add(_menuPrint);
            moreMenu = new Menu { Name = "moreMenu" };
            moreMenu.Items.Add(mnuMoreMenu);
            moreMenu.MouseEnter += btn_Upload_MouseEnter;
            moreMenu.MouseLeave += btn_Upload_MouseLeave;
            txtShare = new TextBlock { Name = "txtShare", Text = "Share" };
            imgShare = new Image { Name = "imgShare" };
            stckMore = new StackPanel { Name = "stckMore" };
            stckMore.Children.Add(moreMenu);
            stckMore.Children.Add(txtShare);
            stckMore.Children.Add(imgShare);
            stckMore.MouseEnter += btn_Share_MouseEnter;
            stckMore.MouseLeave += btn_Share_MouseLeave;
            stckMore.MouseLeftButtonUp += StackPanel_MouseLeftButtonUp;

            btn_Upload = new StackPanel { Name = "btn_Upload", Orientation = Orientation.Horizontal };
            btn_Upload.Children.Add(stckPreview);
            btn_Upload.Children.Add(previewRect);
            btn_Upload.Children.Add(stkSaveandShareSingleClick);
            btn_Upload.Children.Add(rectQuickSaveAndSaveAsSeparator);
            btn_Upload.Children.Add(stkSaveandShare);
            btn_Upload.Children.Add(TaggingAndLocalSaveRectangle);
            btn_Upload.Children.Add(stkSavelocally);
            btn_Upload.Children.Add(saveLocallyRect);
            btn_Upload.Children.Add(stckMore);
            grid_Share = new Grid { Name = "grid_Share" };
            grid_Share.Children.Add(btn_Upload);

            icon_Tray = PlaceInColumns(new Grid { Name = "icon_Tray" },
                gridActions, gridShapes, gridAnnotations, gridEffects, BorderBetweenEffectsAndColors,
                gridcolors, gridFormating, gridCanvasProperties, grid_Share);

            // Crop tray
            btn_Crop = new Button { Name = "btn_Crop", Content = "Crop" };
            btn_Crop.Click += Button_Click;
            btn_Crop_Cancle = new Button { Name = "btn_Crop_Cancle", Content = "Cancel" };
            btn_Crop_Cancle.Click += btn_Crop_Cancle_Click;
            Crop_Tray = PlaceInColumns(new Grid { Name = "Crop_Tray", Visibility = Visibility.Collapsed }, btn_Crop, btn_Crop_Cancle);

            // Eraser popup
            var eraserClose = new Image { ToolTip = "Close", Width = 24, Height = 24, Source = blankFace };
            eraserClose.MouseLeftButtonUp += EraserClose_MouseLeftButtonUp;
            imgEraserMinus = new Image { Name = "imgEraserMinus", Width = 24, Height = 24, Source = blankFace };
            imgEraserMinus.MouseLeftButtonUp += ImgEraserMinus_OnMouseLeftButtonUp;
            gridEraserMinus = new Grid { Name = "gridEraserMinus" };
            gridEraserMinus.Children.Add(imgEraserMinus);
            var eraserSizeSlider = new Slider { Width = 160, Minimum = 2, Maximum = 10 };
            eraserSizeSlider.PreviewMouseUp += EraserSizeSlider_OnPreviewMouseUp;
            imgEraserPlus = new Image { Name = "imgEraserPlus", Width = 24, Height = 24, Source = blankFace };
            imgEraserPlus.MouseLeftButtonUp += ImgEraserPlus_OnMouseLeftButtonUp;
            gridEraserPlus = new Grid { Name = "gridEraserPlus" };
            gridEraserPlus.Children.Add(imgEraserPlus);
            var eraserPanel = new StackPanel();
            eraserPanel.Children.Add(eraserClose);
            eraserPanel.Children.Add(PlaceInColumns(new Grid(), gridEraserMinus, eraserSizeSlider, gridEraserPlus));
            EraserPopup = new Popup { Name = "EraserPopup", Child = eraserPanel };

            // Magnifier popup
            imgMagnifyMinus = new Image { Name = "imgMagnifyMinus", Width = 24, Height = 24, Source = blankFace };
            imgMagnifyMinus.MouseLeftButtonUp += ImgMagnifyMinus_OnMouseLeftButtonUp;
            gridMagnifyMinus = new Grid { Name = "gridMagnifyMinus" };
            gridMagnifyMinus.Children.Add(imgMagnifyMinus);
            magnifyScaleSlider = new Slider { Name = "magnifyScaleSlider", Width = 160, Minimum = 100, Maximum = 500 };
            // Bound once the host has given the tray its canvas: the first read of EraserSize and
            // MagnifyingScale takes the stored sizes and hands them to that canvas.
            Loaded += (sender, e) =>
            {
                eraserSizeSlider.SetBinding(RangeBase.ValueProperty, new Binding("EraserSize") { Source = this });
                magnifyScaleSlider.SetBinding(RangeBase.ValueProperty, new Binding("MagnifyingScale") { Source = this });
            };
            magnifyScaleSlider.PreviewMouseUp += MagnifyScaleSlider_OnPreviewMouseUp;
            imgMagnifyPlus = new Image { Name = "imgMagnifyPlus", Width = 24, Height = 24, Source = blankFace };
            imgMagnifyPlus.MouseLeftButtonUp += ImgMagnifyPlus_OnMouseLeftButtonUp;
            gridMagnifyPlus = new Grid { Name = "gridMagnifyPlus" };
            gridMagnifyPlus.Children.Add(imgMagnifyPlus);
            MagnifierPopup = new Popup
            {
                Name = "MagnifierPopup",
                Child = PlaceInColumns(new Grid(), gridMagnifyMinus, magnifyScaleSlider, gridMagnifyPlus)
            };

            // Thickness popup
            zoomoutimage = new Image { Name = "zoomoutimage", Width = 24, Height = 24, Source = blankFace };
            zoomoutimage.MouseLeftButtonUp += zoomoutimahe_MouseLeftButtonUp;
            zoomoutimage.MouseEnter += zoomoutimage_MouseEnter;
            zoomoutimage.MouseLeave += zoomoutimage_MouseLeave;
            thicknessIn = new Grid { Name = "thicknessIn" };
            thicknessIn.Children.Add(zoomoutimage);
            sliderScale = new Slider { Name = "sliderScale", Width = 160, Maximum = 15 };
            sliderScale.PreviewMouseUp += MySliderThickness_DragCompleted;
            sliderScale.ValueChanged += sliderScale_ValueChanged;
            zoominimage = new Image { Name = "zoominimage", Width = 24, Height = 24, Source = blankFace };
            zoominimage.MouseLeftButtonUp += zoomoutimahe_MouseLeftButtonUp;
            zoominimage.MouseEnter += zoominimage_MouseEnter;
            zoominimage.MouseLeave += zoominimage_MouseLeave;
            thicknessOut = new Grid { Name = "thicknessOut" };
            thicknessOut.Children.Add(zoominimage);
            thicknessLevel = new TextBlock { Name = "thicknessLevel" };
            SaveAndShareTooltipPopup = new Border
            {
                Name = "SaveAndShareTooltipPopup",
                Child = PlaceInColumns(new Grid(), thicknessIn, sliderScale, thicknessOut, thicknessLevel)
            };
            popup = new Popup { Name = "popup", Child = SaveAndShareTooltipPopup, StaysOpen = false, PlacementTarget = gridThickness, Placement = PlacementMode.Bottom };

            // Text popup
            comboFonts = new ComboBox { Name = "comboFonts", SelectedValuePath = "Source" };
            comboFonts.SelectionChanged += comboFonts_SelectionChanged;
            FontSizeInimage = new Image { Name = "FontSizeInimage", Width = 24, Height = 24, Source = blankFace };
            FontSizeInimage.MouseLeftButtonUp += zoomoutimahe_MouseLeftButtonUp;
            FontSizeInimage.MouseEnter += zoomoutimage_MouseEnter;
            FontSizeInimage.MouseLeave += zoomoutimage_MouseLeave;
            FontSizeIn = new Grid { Name = "FontSizeIn" };
            FontSizeIn.Children.Add(FontSizeInimage);
            sliderScaleFontSize = new Slider { Name = "sliderScaleFontSize", Width = 160, Maximum = 72 };
            sliderScaleFontSize.PreviewMouseUp += MySlider_DragCompleted;
            sliderScaleFontSize.ValueChanged += sliderScaleFontSize_ValueChanged;
            FontSizeOutimage = new Image { Name = "FontSizeOutimage", Width = 24, Height = 24, Source = blankFace };
            FontSizeOutimage.MouseLeftButtonUp += zoomoutimahe_MouseLeftButtonUp;
            FontSizeOutimage.MouseEnter += zoominimage_MouseEnter;
            FontSizeOutimage.MouseLeave += zoominimage_MouseLeave;
            FontSizeOut = new Grid { Name = "FontSizeOut" };
            FontSizeOut.Children.Add(FontSizeOutimage);
            FontSizeLevel = new TextBlock { Name = "FontSizeLevel" };
            var textPanel = new StackPanel();
            textPanel.Children.Add(comboFonts);
            textPanel.Children.Add(PlaceInColumns(new Grid(), FontSizeIn, sliderScaleFontSize, FontSizeOut, FontSizeLevel));
            popupText = new Popup { Name = "popupText", Child = textPanel, StaysOpen = false, PlacementTarget = Border_TextSetting, Placement = PlacementMode.Bottom };

            // Color popup
            Color4 = CreateColorSwatch("Color4");
            Color5 = CreateColorSwatch("Color5");
            Color6 = CreateColorSwatch("Color6");
            Color7 = CreateColorSwatch("Color7");
            Color8 = CreateColorSwatch("Color8");
            Color9 = CreateColorSwatch("Color9");
            Color10 = CreateColorSwatch("Color10");
            Color11 = CreateColorSwatch("Color11");
            Color12 = CreateColorSwatch("Color12");
            btnMoreColor = new Button { Name = "btnMoreColor", Content = "More Colors" };
            btnMoreColor.Click += btnMoreColor_Click;
            var colorPanel = new WrapPanel();
            colorPanel.Children.Add(Color4);
            colorPanel.Children.Add(Color5);
            colorPanel.Children.Add(Color6);
            colorPanel.Children.Add(Color7);
            colorPanel.Children.Add(Color8);
            colorPanel.Children.Add(Color9);
            colorPanel.Children.Add(Color10);
            colorPanel.Children.Add(Color11);
            colorPanel.Children.Add(Color12);
            colorPanel.Children.Add(btnMoreColor);
            popupColor = new Popup { Name = "popupColor", Child = colorPanel, StaysOpen = false, PlacementTarget = gridcolors, Placement = PlacementMode.Bottom };

            // Background color popup
            _Color4 = CreateColorSwatch("_Color4");
            _Color5 = CreateColorSwatch("_Color5");
            _Color6 = CreateColorSwatch("_Color6");
            _Color7 = CreateColorSwatch("_Color7");
            _Color8 = CreateColorSwatch("_Color8");
            _Color9 = CreateColorSwatch("_Color9");
            _Color10 = CreateColorSwatch("_Color10");
            _Color11 = CreateColorSwatch("_Color11");
            btnMoreBGColor = new Button { Name = "btnMoreBGColor", Content = "More Colors" };
            btnMoreBGColor.Click += btnMoreColor_Click;
            var bgColorPanel = new WrapPanel();
            bgColorPanel.Children.Add(_Color4);
            bgColorPanel.Children.Add(_Color5);
            bgColorPanel.Children.Add(_Color6);
            bgColorPanel.Children.Add(_Color7);
            bgColorPanel.Children.Add(_Color8);
            bgColorPanel.Children.Add(_Color9);
            bgColorPanel.Children.Add(_Color10);
            bgColorPanel.Children.Add(_Color11);
            bgColorPanel.Children.Add(btnMoreBGColor);
            bgColorPopup = new Popup { Name = "bgColorPopup", Child = bgColorPanel, StaysOpen = false, PlacementTarget = bgColorHost, Placement = PlacementMode.Bottom };

            // Slideshow size popup
            slideShowSizeList = new ListView { Name = "slideShowSizeList" };
            slideShowSizeList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SlideshowOutputResolutionList") { Source = this });
            slideShowSizeList.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedSlideshowOutputResolution") { Source = this });
            slideShowSizeList.SelectionChanged += SlideshowOutput_SelectionChanged;
            var customizeText = new TextBlock { Text = "Customize" };
            customizeText.MouseLeftButtonUp += CustomizeSlideshowOutput_MouseLeftButtonUp;
            CustomizeTickImage = new Image { Name = "CustomizeTickImage" };
            var customizePanel = new StackPanel { Orientation = Orientation.Horizontal };
            customizePanel.Children.Add(customizeText);
            customizePanel.Children.Add(CustomizeTickImage);
            var slideshowPanel = new StackPanel();
            slideshowPanel.Children.Add(slideShowSizeList);
            slideshowPanel.Children.Add(customizePanel);
            slideshowSizePopup = new Popup { Name = "slideshowSizePopup", Child = slideshowPanel, StaysOpen = false, PlacementTarget = SizeChooser, Placement = PlacementMode.Bottom };

            var root = new Grid();
            root.Children.Add(icon_Tray);
            root.Children.Add(Crop_Tray);
            root.Children.Add(EraserPopup);
            root.Children.Add(MagnifierPopup);
            root.Children.Add(popup);
            root.Children.Add(popupText);
            root.Children.Add(popupColor);
            root.Children.Add(bgColorPopup);
            root.Children.Add(slideshowSizePopup);
            Content = root;
        }

        /// <summary>
        /// Returns an unparented image; the caller adds the click handler and wraps it in a Border.
        /// Magnifier, thickness and font icons are built directly instead, so they never get
        /// ToolMouseEnter or ToolMouseLeave.
        /// </summary>
        private Image CreateToolImage(string name, string tag)
        {
            // The tool icons share one set of hover handlers and several share ToolMouseUp: they
            // tell the tools apart by the Tag, which ToolMouseUp parses as a ToolType name. The Tag
            // doubles as the ToolTip that tells the blank tools apart.
            var image = new Image { Name = name, Tag = tag, ToolTip = tag, Width = 24, Height = 24, Source = blankFace };
            // Attached to every image this method makes, so each tool icon shares one hover look.
            image.MouseEnter += ToolMouseEnter;
            image.MouseLeave += ToolMouseLeave;
            return image;
        }

        /// <summary>
        /// Every swatch in both colour popups comes from here, so the two palettes differ only in
        /// Name and in which popup holds them.
        /// </summary>
        private Border CreateColorSwatch(string name)
        {
            // A Border with no Background takes no clicks; LoadColors paints slots 4 to 10 over this.
            var swatch = new Border { Name = name, Width = 24, Height = 24, Background = Brushes.Transparent };
            swatch.MouseLeftButtonUp += ChangeColor_MouseLeftButtonUp;
            return swatch;
        }

        /// <summary>
        /// Appends one Auto column per child and puts child i in column i. For example, three
        /// children give columns 0, 1 and 2, each as wide as its child, and a grid as wide as their
        /// sum. Every call here passes a fresh Grid; on a grid that already had columns, the new
        /// children would still start at column 0 and overlap.
        /// </summary>
        private static Grid PlaceInColumns(Grid grid, params UIElement[] children)
        {
            for (int i = 0; i < children.Length; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // The column is an attached property stored on the child, so setting it before the
                // child joins the grid is enough.
                Grid.SetColumn(children[i], i);
                // WPF throws if the child already has a logical parent. That makes each element
                // placeable in only one grid, and why the sub-grids are built before the grid that
                // holds them.
                grid.Children.Add(children[i]);
            }
            // Returns the same grid so a call can be assigned to its field in one expression.
            return grid;
        }
    }
}
