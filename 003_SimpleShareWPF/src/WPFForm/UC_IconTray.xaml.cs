/*
 * Runs the editor's tool tray. Tool images carry a Tag that names a ToolType; clicking one
 * switches the tool of the editor's drawing canvas and keeps a highlight border on the active
 * tool. Undo, redo, crop, upload and menu items pass their work on to methods of the editor. Two
 * popups, one for border color and one for fill color, are rebuilt each time they open from a
 * fixed brush set, the stored recent colors and a palette image. A color choice is written both to
 * the canvas and to AppConfig, which is stored at once. The public editor field is the tray's only
 * link to the rest of the program, and the static Constant.Constant.Press_BorderColor flag tells
 * the shared list builder which popup it is filling.
 */
using CSharpAnalytics;
using DrawToolsLib;
using ICSharpCode.SharpZipLib.Zip;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Point = System.Drawing.Point;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_IconTray.xaml
    /// </summary>
    public partial class UC_IconTray : UserControl
    {
        /// <summary>
        /// Owning editor window, null until the owner assigns it. Almost every handler below
        /// dereferences it, so it must be set before the user can touch the tray. The handlers
        /// without a try block would otherwise throw on the first click.
        /// </summary>
        public MS_Editor editor = null;
        public UC_IconTray()
        {
            // Loads the XAML and creates the named elements (the Border_* frames, buttons, popups
            // and lists) that every method here refers to by name.
            InitializeComponent();
        }

        //========Mouse Event handlers=================================================

        #region Button on Home window	

        //Mouse Enter
        void ToolMouseEnter(object sender, MouseEventArgs e)
        {
            // Shared MouseEnter handler for the tool images. The Tag, upper-cased, picks which
            // Border gets the highlight brush, so the Tag's case does not matter here. A Tag that
            // is not listed changes nothing. A sender that is not an Image, or a null Tag, throws,
            // and the exception is only logged.
            try
            {
                // Any mouse capture the drawing canvas holds is dropped as soon as the pointer
                // reaches a tool icon.
                editor.drawingCanvas.ReleaseMouseCapture();
                Image imgage = sender as Image;
                switch (imgage.Tag.ToString().ToUpper())
                {
                    case "POINTER":
                        Border_Pointer.BorderBrush = Constant.Constant.brush;
                        break;
                    case "UNDO":
                        Border_btnUndo.BorderBrush = Constant.Constant.brush;
                        break;
                    case "REDO":
                        Border_btnRedo.BorderBrush = Constant.Constant.brush;
                        break;
                    case "RECTANGLE":
                        Border_Rectangle.BorderBrush = Constant.Constant.brush;
                        break;
                    case "ELLIPSE":
                        Border_Ellipse.BorderBrush = Constant.Constant.brush;
                        break;
                    case "LINE":
                        Border_Line.BorderBrush = Constant.Constant.brush;
                        break;
                    case "ARROW":
                        Border_Arrow.BorderBrush = Constant.Constant.brush;
                        break;
                    case "POLYLINE":
                        Border_PolyLine.BorderBrush = Constant.Constant.brush;
                        break;
                    case "TEXT":
                        Border_Text.BorderBrush = Constant.Constant.brush;
                        break;
                    case "FONT":
                        Border_TextSetting.BorderBrush = Constant.Constant.brush;
                        break;
                    case "FILL":
                        Border_FillColor.BorderBrush = Constant.Constant.brush;
                        break;
                    case "BORDER":
                        Border_BorderColor.BorderBrush = Constant.Constant.brush;
                        break;
                    case "CROP":
                        Border_btnCrop.BorderBrush = Constant.Constant.brush;
                        break;
                    case "BLUR":
                        Border_btnBlur.BorderBrush = Constant.Constant.brush;
                        break;
                    case "IMAGE":
                        Border_Image.BorderBrush = Constant.Constant.brush;
                        break;
                    case "HIGHLIGHTER":
                        Border_btnHighLighter.BorderBrush = Constant.Constant.brush;
                        break;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ToolMouseEnter" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        //Mouse leave
        void ToolMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Image imgage = sender as Image;
                // Two groups are handled here. The nine selectable tools (pointer, rectangle,
                // ellipse, line, arrow, polyline, text, blur, highlighter) keep their highlight
                // while they are the canvas's current tool. The action buttons (undo, redo, font,
                // fill, border, crop, image) always lose it when the pointer leaves.
                switch (imgage.Tag.ToString().ToUpper())
                {
                    case "POINTER":
                        // Example: with ToolType.Pointer active, leaving the pointer icon keeps
                        // its border lit. With Rectangle active, the same exit turns the pointer
                        // border transparent.
                        if (editor.drawingCanvas.Tool != ToolType.Pointer)
                        {
                            Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "UNDO":
                        Border_btnUndo.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        break;
                    case "REDO":
                        Border_btnRedo.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        break;
                    case "RECTANGLE":
                        if (editor.drawingCanvas.Tool != ToolType.Rectangle)
                        {
                            Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "ELLIPSE":
                        if (editor.drawingCanvas.Tool != ToolType.Ellipse)
                        {
                            Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "LINE":
                        if (editor.drawingCanvas.Tool != ToolType.Line)
                        {
                            Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "ARROW":
                        if (editor.drawingCanvas.Tool != ToolType.Arrow)
                        {
                            Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "POLYLINE":
                        if (editor.drawingCanvas.Tool != ToolType.PolyLine)
                        {
                            Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "TEXT":
                        if (editor.drawingCanvas.Tool != ToolType.Text)
                        {
                            Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "FONT":
                        Border_TextSetting.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        break;
                    case "FILL":
                        Border_FillColor.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        break;
                    case "BORDER":
                        Border_BorderColor.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        break;
                    case "CROP":
                        Border_btnCrop.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        break;
                    case "BLUR":
                        if (editor.drawingCanvas.Tool != ToolType.Blur)
                        {
                            Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                    case "IMAGE":
                        Border_Image.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        break;
                    case "HIGHLIGHTER":
                        if (editor.drawingCanvas.Tool != ToolType.Highlighter)
                        {
                            Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ToolMouseLeave" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        //Mouse Up
        void ToolMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Unlike the hover handlers, this uses Enum.Parse without ignoreCase, so the image Tag
            // must spell a ToolType member exactly. A Tag such as "Crop" parses, but "CROP"
            // throws, and the exception is only logged.
            try
            {
                Image imgage = sender as Image;
                // Clicking the tool that is already active does nothing at all, so nothing is
                // cleared, tracked or marked handled.
                if (editor.drawingCanvas.Tool != (ToolType)Enum.Parse(typeof(ToolType), ((Image)sender).Tag.ToString()))
                {
                    // Any open text edit is closed and the selection is cleared before the new
                    // tool is set, so selected objects do not stay selected under a drawing tool.
                    editor.drawingCanvas.HideEditText();
                    editor.drawingCanvas.UnselectAll();
                    editor.drawingCanvas.Tool = (ToolType)Enum.Parse(typeof(ToolType), ((Image)sender).Tag.ToString());
                    // Stores the raw Tag string in shared static state. The analytics call just
                    // below reads it back as the event name.
                    Constant_DrawTools.Tooltype = ((Image)sender).Tag.ToString();
                    // Refreshes all nine tool borders and the undo/redo opacities to match the new
                    // tool. The hover highlight alone would leave the previous tool's border lit.
                    CheckTool_Selected(sender, e);
                    (AutoMeasurement.Client)?.TrackEvent(Constant_DrawTools.Tooltype, "Editor toolset", null);
                    // The click is marked handled only when the tool actually changed.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ToolMouseUp" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion

        #region Function

        //Check buttons tool cick ว่า กำลังเลือก tool อะไรอยู่
        public void CheckTool_Selected(object sender, MouseButtonEventArgs e)
        {
            // Recomputes the tray from the canvas state and ignores both parameters, which is why
            // callers pass null. Exactly one of the nine tool borders gets the highlight brush and
            // the other eight go transparent. For example, Tool == Ellipse lights only
            // Border_Ellipse. A tool outside these nine, such as Crop, leaves every border as it
            // was.
            if (editor.drawingCanvas.Tool == ToolType.Pointer)
            {
                Border_Pointer.BorderBrush = Constant.Constant.brush;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else if (editor.drawingCanvas.Tool == ToolType.Rectangle)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = Constant.Constant.brush;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else if (editor.drawingCanvas.Tool == ToolType.Ellipse)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = Constant.Constant.brush;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else if (editor.drawingCanvas.Tool == ToolType.Line)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = Constant.Constant.brush;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else if (editor.drawingCanvas.Tool == ToolType.Arrow)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = Constant.Constant.brush;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else if (editor.drawingCanvas.Tool == ToolType.PolyLine)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = Constant.Constant.brush;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else if (editor.drawingCanvas.Tool == ToolType.Text)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = Constant.Constant.brush;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else if (editor.drawingCanvas.Tool == ToolType.Blur)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = Constant.Constant.brush;
            }
            else if (editor.drawingCanvas.Tool == ToolType.Highlighter)
            {
                Border_Pointer.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Ellipse.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Rectangle.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Line.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Arrow.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_Text.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_PolyLine.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnBlur.BorderBrush = System.Windows.Media.Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Constant.Constant.brush;
            }

            // A value of editor.crop above 1 also counts as something to undo. With CanUndo false
            // and crop 2, the undo icon is at full opacity. With CanUndo false and crop 1, it is
            // dimmed to 0.5. Only opacity changes here; IsEnabled is left alone.
            if (editor.drawingCanvas.CanUndo || editor.crop > 1)
            {
                btn_undo.Opacity = 1;
            }
            else
            {
                btn_undo.Opacity = 0.5;
            }
            // Redo depends on the canvas history alone, with no crop term.
            if (editor.drawingCanvas.CanRedo)
            {
                btn_redo.Opacity = 1;
            }
            else
            {
                btn_redo.Opacity = 0.5;
            }
        }

        //Mouse up undo
        void ToolMouseUp_Undo(object sender, MouseButtonEventArgs e)
        {
            // Undo runs on the canvas, then the editor checks its crop state. The tray refresh
            // runs last, so the undo/redo opacities reflect the state after both steps.
            editor.drawingCanvas.Undo();
            editor.CheckCrop();
            CheckTool_Selected(null, null);
        }
        //Mouse up redo
        void ToolMouseUp_Redu(object sender, MouseButtonEventArgs e)
        {
            // Mirrors the undo handler: redo, crop check, then a refresh of the tray.
            editor.drawingCanvas.Redo();
            editor.CheckCrop();
            CheckTool_Selected(null, null);
        }
        //Mouse up Image
        void ToolMouseUp_Image(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Image insertion is left entirely to the editor. The analytics event name is the
                // button's ToolTip text, so a null ToolTip would throw here and only be logged.
                editor.SelectImage();
                (AutoMeasurement.Client)?.TrackEvent(buttonToolImage.ToolTip.ToString(), "Editor toolset", null);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ToolMouseUp_Image ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        //ใส่สีลูกเล่น ใช้สำหรับสี Border
        void btn_BorderColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Tells CreateColorList that the border list is being filled, so it preselects the
                // canvas's ObjectColor rather than its fill color.
                Constant.Constant.Press_BorderColor = true;
                editor.drawingCanvas.ReleaseMouseCapture();
                // CreateColorList only adds items, so the list is emptied first. Without this,
                // every click would append another full set of colors.
                listBorderColor.Items.Clear();
                CreateColorList(PopupBorder, listBorderColor);
                // On the first click, the popup is closed and the handler calls itself once more
                // with null arguments. The flag is cleared before the call, so the recursion stops
                // after one level. The inner call rebuilds the list and reopens the popup.
                if (firstTimeBorder)
                {
                    firstTimeBorder = false;
                    PopupBorder.IsOpen = false;
                    btn_BorderColor_MouseLeftButtonDown(null, null);
                }
                (AutoMeasurement.Client)?.TrackEvent(btn_BorderColor.ToolTip.ToString(), "Editor toolset", null);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("btn_BorderColor_MouseLeftButtonDown ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Starts true and turns false on the first border-color click, so that click goes through
        /// the close-and-rebuild pass above once.
        /// </summary>
        bool firstTimeBorder = true;
        /// <summary>
        /// Fills a color list in a fixed order: the transparent entry at index 0, then each static
        /// brush, then each recent color, then the palette image last. For example, 10 static
        /// brushes and 3 recent colors give 1 + 10 + 3 + 1 = 15 items, with the palette at index
        /// 14. SelectedColor and the SelectionChanged handlers rely on this layout and on the item
        /// types.
        /// </summary>
        void CreateColorList(Popup Popup, ListBox ListColor)
        {
            try
            {
                //จะแสดงอะไรให้ เลือก มั่ง
                ListColor = CreateTransparentImage(ListColor);

                // One 50×15 swatch rectangle per brush in the shared static set, in its stored
                // order.
                foreach (Brush brush in Constant.Constant.Staticbrush)
                {
                    ListColor.Items.Add(CreateRectagle(brush));
                }
                //แสดงประวัติสีที่เคยเลือกไว้ ถ้าไม่มี ไม่แสดง
                if (AppConfig.GetInstance().Editor_Recent_Colors != null)
                {
                    // Recent colors are stored as System.Drawing colors and are rebuilt as WPF
                    // SolidColorBrushes by copying the A, R, G and B bytes one by one. A null list
                    // adds no swatches, and an empty list adds none either.
                    var colors = AppConfig.GetInstance().Editor_Recent_Colors;
                    for (int i = 0; i < colors.Count; i++)
                    {
                        Brush brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(colors[i].A, colors[i].R, colors[i].G, colors[i].B));
                        ListColor.Items.Add(CreateRectagle(brush));
                    }
                }

                // The palette image goes last. Picking it opens the custom color dialog rather
                // than applying a color.
                ListColor = CreatePalletImage(ListColor);
                // The static flag, not the Popup argument, decides which list gets the selection.
                // Each caller sets the flag before calling, and the two must stay in step.
                if (Constant.Constant.Press_BorderColor)
                {
                    SelectedColor(listBorderColor, editor.drawingCanvas.ObjectColor);
                }
                else
                {
                    SelectedColor(listFillColor, editor.drawingCanvas.ObjectFillColor);
                }
                // The selection is set before the popup opens. Setting SelectedIndex raises
                // SelectionChanged, whose handler closes the popup. If the order were swapped, the
                // popup would close as soon as it opened.
                Popup.IsOpen = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateColorList" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        void SelectedColor(ListBox listColor, System.Windows.Media.Color color)
        {
            // Transparent maps to index 0, which relies on CreateTransparentImage having added the
            // first item.
            if (color == System.Windows.Media.Colors.Transparent)
            {
                listColor.SelectedIndex = 0;
            }
            else
            {
                // Every swatch is checked, and the loop does not stop at a match. If the color
                // appears both in the static set and in the recent colors, the later (recent)
                // entry ends up selected. With no match, the current selection is left as it is.
                for (int i = 0; i < listColor.Items.Count; i++)
                {
                    Rectangle rect = listColor.Items[i] as Rectangle;
                    if (rect != null)
                    {
                        // Colors are matched by the brush's string form, the #AARRGGBB text of a
                        // SolidColorBrush. Any difference in alpha therefore counts as a different
                        // color.
                        if (rect.Fill.ToString() == new SolidColorBrush(color).ToString())
                        {
                            listColor.SelectedIndex = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the "Edit Colors" item, an Image, loaded from the constant palette path. The
        /// SelectionChanged handlers treat any selected Image as a request to open the color
        /// dialog.
        /// </summary>
        System.Windows.Controls.ListBox CreatePalletImage(System.Windows.Controls.ListBox ListColor)
        {
            Image img = new Image();
            img.Stretch = System.Windows.Media.Stretch.Fill;
            img.Width = 50;
            img.Height = 15;
            img.Margin = new System.Windows.Thickness(2, 2, 2, 7);
            img.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            img.Source = new BitmapImage(new Uri(SimpleShareWPF.Constant.Constant.Path_Pallet_Image));
            img.ToolTip = "Edit Colors";
            ListColor.Items.Add(img);
            return ListColor;
        }

        /// <summary>
        /// Builds one 50×15 color swatch with a 2-pixel margin on every side. If anything throws,
        /// the error is logged and null is returned.
        /// </summary>
        Rectangle CreateRectagle(System.Windows.Media.Brush Color)
        {
            try
            {
                Rectangle rectangle = new Rectangle();
                rectangle.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                rectangle.Fill = Color;
                rectangle.Width = 50;
                rectangle.Height = 15;
                if (Color == System.Windows.Media.Brushes.Red)
                {
                    rectangle.Margin = new System.Windows.Thickness(2, 2, 2, 2);
                }
                else
                {
                    rectangle.Margin = new System.Windows.Thickness(2, 2, 2, 2);
                }
                return rectangle;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateRectagle" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return null;
            
        }

        /// <summary>
        /// Builds the "Transparent" entry: a Grid that stacks a transparent rectangle under an
        /// image from the constant transparent path. The SelectionChanged handlers recognise this
        /// entry by its Grid type, not by its color.
        /// </summary>
        System.Windows.Controls.ListBox CreateTransparentImage(System.Windows.Controls.ListBox ListColor)
        {
            System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
            rect.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            rect.Fill = System.Windows.Media.Brushes.Transparent;
            rect.Width = 50;
            rect.Height = 15;
            //เส้น
            Image imgpallet = new Image();
            imgpallet.Stretch = System.Windows.Media.Stretch.Fill;
            imgpallet.Width = 50;
            imgpallet.Height = 15;
            imgpallet.Source = new BitmapImage(new Uri(SimpleShareWPF.Constant.Constant.Path_Trans_Image));

            Grid gr = new Grid();
            gr.Width = 50;
            gr.Height = 15;
            gr.Margin = new System.Windows.Thickness(2, 2, 2, 2);
            gr.Children.Add(rect);
            gr.Children.Add(imgpallet);
            gr.ToolTip = "Transparent";
            ListColor.Items.Add(gr);
            return ListColor;
        }

        /// <summary>
        /// Applies a picked border color, telling the three item kinds apart by type: a Rectangle
        /// swatch, the palette Image, or the transparent Grid. Any other selection, such as null
        /// after the list is cleared, only closes the popup.
        /// </summary>
        private void listBorderColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The popup closes on every selection change, including the programmatic one from
            // SelectedColor while the list is being built.
            PopupBorder.IsOpen = false;
            AppConfig config = AppConfig.GetInstance();
            //Change color rectagle
            Rectangle rectangle = listBorderColor.SelectedItem as Rectangle;
            if (rectangle != null)
            {
                System.Windows.Media.Brush brush = rectangle.Fill;
                // The swatch brush is cast to SolidColorBrush to read its color. The WPF color is
                // then copied byte by byte into a System.Drawing color for the config.
                System.Windows.Media.Color color = ((SolidColorBrush)brush).Color;
                config.Editor_ForeColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                editor.drawingCanvas.ObjectColor = color;
                // The config is saved right after every change, so the chosen color persists
                // without any separate save step.
                config.Store();
            }
            else
            {   //Change image backcolor
                Image img = listBorderColor.SelectedItem as Image;
                if (img != null)
                {
                    // Opens the Windows Forms color dialog for a custom color. Cancelling leaves
                    // the canvas, the config and the recent colors unchanged.
                    System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
                    System.Windows.Forms.DialogResult result = dlg.ShowDialog();

                    // Only on OK is the color applied, added to the recent colors and stored. The
                    // next time the popup opens, it shows the color among the recent swatches.
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        System.Drawing.Color color = dlg.Color;
                        config.Editor_ForeColor = color;
                        editor.drawingCanvas.ObjectColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                        //เซ็ตสีที่เลือก เข้าไปใน history ถ้าเต็ม จะลบตัว เริ่มต้นออก
                        Utilityhelper.SetRecentColors(AppConfig.GetInstance().Editor_Recent_Colors, System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B), editor.drawingCanvas, Constant.Constant.Staticbrush);
                        config.Store();
                    }
                }
                else
                {   //Listตัวที่ 1 -> transparents 
                    // The transparent entry sets both the stored fore color and the canvas
                    // ObjectColor to transparent.
                    Grid grid = listBorderColor.SelectedItem as Grid;
                    if (grid != null)
                    {
                        config.Editor_ForeColor = System.Drawing.Color.Transparent;
                        editor.drawingCanvas.ObjectColor = System.Windows.Media.Colors.Transparent;
                        config.Store();
                    }
                }
            }
        }

        /// <summary>
        /// Fill-color counterpart of listBorderColor_SelectionChanged. It uses the same three item
        /// kinds, but writes Editor_BackColor and ObjectFillColor instead.
        /// </summary>
        private void listFillColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppConfig config = AppConfig.GetInstance();
            PopupFill.IsOpen = false;
            Rectangle rectangle = listFillColor.SelectedItem as Rectangle;
            if (rectangle != null)
            {
                System.Windows.Media.Brush brush = rectangle.Fill;
                System.Windows.Media.Color color = ((SolidColorBrush)brush).Color;
                config.Editor_BackColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                editor.drawingCanvas.ObjectFillColor = color;
                config.Store();
            }
            else
            {
                Image img = listFillColor.SelectedItem as Image;
                if (img != null)
                {

                    System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
                    System.Windows.Forms.DialogResult result = dlg.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        System.Drawing.Color color = dlg.Color;
                        config.Editor_BackColor = color;
                        editor.drawingCanvas.ObjectFillColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                        //เซ็ตสีที่เลือก เข้าไปใน history ถ้าเต็ม จะลบตัว เริ่มต้นออก
                        Utilityhelper.SetRecentColors(AppConfig.GetInstance().Editor_Recent_Colors, System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B), editor.drawingCanvas, Constant.Constant.Staticbrush);
                        config.Store();
                    }

                }
                else
                {
                    Grid grid = listFillColor.SelectedItem as Grid;
                    if (grid != null)
                    {
                        config.Editor_BackColor = System.Drawing.Color.Transparent;
                        editor.drawingCanvas.ObjectFillColor = System.Windows.Media.Colors.Transparent;
                        config.Store();
                    }
                }
            }
        }

        //ใส่สีลูกเล่น ใช้สำหรับสีเติม
        bool firstTimeFill = true;
        /// <summary>
        /// Starts true and becomes false on the first click, which triggers one extra
        /// close-and-rebuild pass, as with the border popup.
        /// </summary>
        void Btn_FillColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                editor.drawingCanvas.ReleaseMouseCapture();
                editor.drawingCanvas.HideEditText();
                // Clearing the flag makes CreateColorList preselect the fill color. Unlike the
                // border button, the list is rebuilt only while the popup is closed, so a click
                // with the popup already open does not rebuild it.
                Constant.Constant.Press_BorderColor = false; if (!PopupFill.IsOpen)
                {
                    listFillColor.Items.Clear();
                    CreateColorList(PopupFill, listFillColor);
                }
                // On the first click, the popup is closed and the handler runs once more. The flag
                // is already false, so the inner call does not recurse again.
                if (firstTimeFill)
                {
                    firstTimeFill = false;
                    PopupFill.IsOpen = false;
                    Btn_FillColor_MouseLeftButtonDown(null, null);
                }
                (AutoMeasurement.Client)?.TrackEvent(btn_FillColor.ToolTip.ToString(), "Editor toolset", null);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Btn_FillColor_MouseLeftButtonDown ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void Combobox_Linethickness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                editor.drawingCanvas.ReleaseMouseCapture();
                // List positions map to thickness by adding one: index 0 gives 1 and index 4 gives
                // 5. A cleared selection (-1) gives 0.
                int i = Combobox_Linethickness.SelectedIndex;
                SetThickness(i + 1);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Combobox_Linethickness_SelectionChanged ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void SetThickness(int thickness)
        {
            try
            {
                AppConfig config = AppConfig.GetInstance();

                // Does nothing when the editor has no canvas yet. A null editor throws here and is
                // only logged.
                if (editor.drawingCanvas != null)
                {
                    // The analytics event fires only when the value differs from the stored one.
                    // Re-applying the same thickness is not tracked, but it is still stored.
                    if (config.Editor_Thickness != thickness)
                    {
                        (AutoMeasurement.Client)?.TrackEvent(Combobox_Linethickness.ToolTip.ToString(), "Editor toolset", null);
                    }
                    editor.drawingCanvas.LineWidth = thickness;

                    // The thickness is persisted right away, so it is restored from AppConfig the
                    // next time.
                    config.Editor_Thickness = thickness;
                    config.Store();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetThickness ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion

        #region buttonToolCrop

        public void buttonToolCrop_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Enters crop mode. The menus and the Open item are disabled, and the tool tray is
            // swapped for the crop tray. The editing canvas and its background are hidden in
            // favour of a separate crop canvas and crop background.
            editor.Menus_Disabled();

            editor.menuOpen.IsEnabled = false;
            editor.menuOpen.Foreground = System.Windows.Media.Brushes.Gray;

            icon_Tray.Visibility = Visibility.Hidden;
            Crop_Tray.Visibility = Visibility.Visible;

            editor.drawingCanvasCrop.Tool = ToolType.Crop;
            editor.drawingCanvas.Visibility = Visibility.Hidden;

            // The crop background copies its size and source from the main background, so the user
            // crops the same picture at the same size. It is made visible before the main one is
            // hidden.
            editor.imageBackgroundCrop.Visibility = Visibility.Visible;
            editor.imageBackgroundCrop.Stretch = System.Windows.Media.Stretch.Uniform;
            editor.imageBackgroundCrop.Height = editor.imageBackground.Height;
            editor.imageBackgroundCrop.Width = editor.imageBackground.Width;
            editor.imageBackgroundCrop.Source = editor.imageBackground.Source;
            editor.imageBackground.Visibility = Visibility.Hidden;
            editor.drawingCanvasCrop.Visibility = Visibility.Visible;

            // The crop canvas takes its cursor from the crop button, btn_Crop.
            editor.drawingCanvasCrop.SetCursor(btn_Crop);
        }
        #endregion

        //========Mouse Event handlers====================================================
        #region Others
        void btn_Upload_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover background is parsed from a constant color string on each enter, and
            // leaving resets it to white.
            btn_Upload.Background = (new BrushConverter().ConvertFromString(SimpleShareWPF.Constant.Constant.ColorMouseEnterBackground) as SolidColorBrush);

        }

        void btn_Upload_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_Upload.Background = System.Windows.Media.Brushes.White;
        }
        void btn_Upload_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Upload is silently skipped while no editor is attached. The editor does the actual
            // upload, with true and null passed through unchanged.
            if (editor != null)
            {
                editor.UploadImageToServer(true, null);
            }
        }

        /// <summary>
        /// Passes the click straight to the editor's own handler, with sender and arguments
        /// unchanged.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            editor.Button_Click(sender, e);
        }

        /// <summary>
        /// Crop cancel is handled entirely by the editor, which owns the crop canvas that
        /// buttonToolCrop_MouseLeftButtonUp made visible.
        /// </summary>
        void btn_Crop_Cancle_Click(object sender, RoutedEventArgs e)
        {
            editor.btn_Crop_Cancle_Click(sender, e);
        }
        #endregion

        #region More

        private void mnuSaveShare_Click(object sender, RoutedEventArgs e)
        {
            // The More-menu items all pass through to editor commands with null arguments, so
            // those editor methods must not depend on their sender or event args.
            editor.FileSaveCommand(null, null);
        }


        private void mnuSaveLocally_Click(object sender, RoutedEventArgs e)
        {
            editor.FileSaveAsCommand(null, null);
        }

        private void Menu_CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            editor.Menu_CopyToClipboard_Click(null, null);
        }

        private void menuEmailAsAttachment_Click(object sender, RoutedEventArgs e)
        {
            editor.menuEmailAsAttachment_Click(null, null);
        }

        private void menuEmailAsLink_Click(object sender, RoutedEventArgs e)
        {
            editor.menuMail_Link_Click(null, null);
        }
        #endregion

        public void Total_Unblock()
        {
            // Only restores opacity. IsEnabled is not touched, so the controls stay usable or
            // blocked according to IconTray_Enabled and IconTray_Disabled.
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
            btn_BorderColor.Opacity = 1;
            btn_FillColor.Opacity = 1;
            btn_redo.Opacity = 1;
            Combobox_Linethickness.Opacity = 1;
            buttonToolCrop.Opacity = 1;
            Border_btnBlur.Opacity = 1;

            gridMoreMenu.Opacity = 1;
            buttonToolBlur.Opacity = 1;
            btn_Upload.Opacity = 1;
            buttonToolImage.Opacity = 1;
        }
        public void Total_Block()
        {
            // Dims the tray to half opacity. Like Total_Unblock, it changes appearance only and
            // does not disable anything.
            buttonToolPointer.Opacity = 0.5;
            buttonToolRectangle.Opacity = 0.5;
            buttonToolEllipse.Opacity = 0.5;
            buttonToolLine.Opacity = 0.5;
            buttonToolArrow.Opacity = 0.5;
            buttonToolText.Opacity = 0.5;
            buttonToolPencil.Opacity = 0.5;
            buttonToolTextFont.Opacity = 0.5;
            buttonToolHighLighter.Opacity = 0.5;
            btn_Upload.Opacity = 0.5;
            btn_BorderColor.Opacity = 0.5;
            btn_FillColor.Opacity = 0.5;
            btn_undo.Opacity = 0.5;
            btn_redo.Opacity = 0.5;
            Combobox_Linethickness.Opacity = 0.5;
            btn_redo.Opacity = 0.5;
            buttonToolCrop.Opacity = 0.5;
            Border_btnBlur.Opacity = 0.5;

            gridMoreMenu.Opacity = 0.5;
            buttonToolBlur.Opacity = 0.5;
            btn_Upload.Opacity = 0.5;
            buttonToolImage.Opacity = 0.5;

        }
        public void IconTray_Enabled()
        {
            // Turns the tray's controls back on and gives the thickness box its tooltip again. It
            // also marks the editor enabled, shows its drag grip and re-enables the drawing
            // canvas, so editor must be set before this runs.
            buttonToolPointer.IsEnabled = true;
            buttonToolRectangle.IsEnabled = true;
            buttonToolEllipse.IsEnabled = true;
            buttonToolLine.IsEnabled = true;
            buttonToolArrow.IsEnabled = true;
            buttonToolText.IsEnabled = true;
            buttonToolPencil.IsEnabled = true;
            buttonToolImage.IsEnabled = true;
            buttonToolHighLighter.IsEnabled = true;
            btn_Upload.IsEnabled = true;
            btn_BorderColor.IsEnabled = true;
            btn_FillColor.IsEnabled = true;
            btn_undo.IsEnabled = true;
            btn_redo.IsEnabled = true;
            buttonToolTextFont.IsEnabled = true;
            Border_btnCrop.IsEnabled = true;
            Border_btnBlur.IsEnabled = true;
            gridMoreMenu.IsEnabled = true;
            buttonToolBlur.IsEnabled = true;
            btn_Upload.IsEnabled = true;
            // The thickness tooltip is restored here because IconTray_Disabled clears it.
            // SetThickness reads this tooltip as its analytics event name.
            Combobox_Linethickness.ToolTip = "Border Thickness";
            editor.IsEnable = true;
            editor.gridDragMe.Visibility = Visibility.Visible;

            editor.drawingCanvas.IsEnabled = true;
        }
        public void IconTray_Disabled()
        {
            // Turns off every tray control and the drawing canvas, and hides the editor's drag
            // grip. Opacity is left alone; dimming is done separately by Total_Block.
            buttonToolPointer.IsEnabled = false;
            buttonToolRectangle.IsEnabled = false;
            buttonToolEllipse.IsEnabled = false;
            buttonToolLine.IsEnabled = false;
            buttonToolArrow.IsEnabled = false;
            buttonToolText.IsEnabled = false;
            buttonToolPencil.IsEnabled = false;
            buttonToolImage.IsEnabled = false;
            buttonToolHighLighter.IsEnabled = false;
            buttonToolTextFont.IsEnabled = false;
            btn_Upload.IsEnabled = false;
            btn_BorderColor.IsEnabled = false;
            btn_FillColor.IsEnabled = false;
            buttonToolBlur.IsEnabled = false;
            btn_undo.IsEnabled = false;
            btn_redo.IsEnabled = false;
            Border_btnCrop.IsEnabled = false;
            gridMoreMenu.IsEnabled = false;
            Border_btnBlur.IsEnabled = false;
            btn_Upload.IsEnabled = false;
            // Clearing the tooltip means a thickness change made while the tray is disabled throws
            // in SetThickness's analytics call and is only logged. In that case the new thickness
            // is not applied or stored.
            Combobox_Linethickness.ToolTip = null;
            editor.IsEnable = false;
            editor.gridDragMe.Visibility = Visibility.Hidden;

            editor.drawingCanvas.IsEnabled = false;
        }

        private void buttonToolTextFont_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The font-settings preview click is passed on to the editor with null arguments.
            editor.buttonToolTextFont_PreviewMouseDown(null, null);
        }
    }
}
