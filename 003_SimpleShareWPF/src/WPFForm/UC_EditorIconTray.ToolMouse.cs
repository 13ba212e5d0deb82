/*
 * Reverts a tray tool icon's border when the mouse leaves it, and switches the drawing canvas tool
 * when a tool icon is clicked. Both handlers read the sender Image's Tag to identify the tool. The
 * leave handler upper-cases the tag and keeps the border of the currently active tool, or of the
 * Fill mode. The click handler parses the tag as a ToolType and, only if it differs from the
 * canvas's current tool, clears editing state, sets the tool, records it and refreshes the
 * selection display. Exceptions in either handler are logged rather than rethrown.
 */
#region Using Directives

using DrawToolsLib;
using SimpleShareWPF.Helpers;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SimpleShareWPF.Gif.View;

#endregion Using Directives

namespace SimpleShareWPF.WPFForm
{
    #region EditorTray Usercontrol

    /// <summary>
    /// Interaction logic for UC_EditorIconTray.xaml
    /// </summary>
    public partial class UC_EditorIconTray : UserControl, INotifyPropertyChanged
    {
        #region MouseTools hover Methods

        /// <summary>
        /// Keeps the border of an active tool so it stays marked as selected; for the other icons,
        /// sets BorderBrush and Background to Transparent.
        /// </summary>
        private void ToolMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // A sender that is not an Image, or an Image with a null Tag, makes the switch
                // below throw; the catch block logs it.
                Image imgBorder = sender as Image;

                // Upper-casing the Tag makes this match case-insensitive, so a Tag of "Rectangle"
                // or "RECTANGLE" lands on the same case.
                switch (imgBorder.Tag.ToString().ToUpper())
                {
                    // Pointer is checked against two canvases: the one owned by editor and the
                    // drawingCanvas field used when gifEditor is set. Either check alone can clear
                    // the border, so with both hosts present one non-Pointer canvas is enough.
                    case "POINTER":
                        if (editor != null)
                            if (editor.drawingCanvas.Tool != ToolType.Pointer)
                            {
                                Border_Pointer.BorderBrush = Brushes.Transparent;
                                Border_Pointer.Background = Brushes.Transparent;
                            }


                        if (gifEditor != null)
                        {
                            // This guards drawingCanvas only here; the later tool cases use
                            // drawingCanvas directly, so a null canvas there throws and is logged.
                            if (drawingCanvas != null)
                            {

                                if (drawingCanvas.Tool != ToolType.Pointer)
                                {
                                    Border_Pointer.BorderBrush = Brushes.Transparent;
                                    Border_Pointer.Background = Brushes.Transparent;
                                }
                            }
                        }
                        break;

                    // Undo, Redo, Font and Crop have no persistent selected state, so their
                    // borders are always cleared on leave.
                    case "UNDO":
                        Border_btnUndo.BorderBrush = Brushes.Transparent;
                        Border_btnUndo.Background = Brushes.Transparent;
                        break;

                    case "REDO":
                        Border_btnRedo.BorderBrush = Brushes.Transparent;
                        Border_btnRedo.Background = Brushes.Transparent;
                        break;

                    case "RECTANGLE":
                        if (drawingCanvas.Tool != ToolType.Rectangle)
                        {
                            Border_Rectangle.BorderBrush = Brushes.Transparent;
                            Border_Rectangle.Background = Brushes.Transparent;
                        }
                        break;

                    case "ELLIPSE":
                        if (drawingCanvas.Tool != ToolType.Ellipse)
                        {
                            Border_Ellipse.BorderBrush = Brushes.Transparent;
                            Border_Ellipse.Background = Brushes.Transparent;
                        }
                        break;

                    case "LINE":
                        if (drawingCanvas.Tool != ToolType.Line)
                        {
                            Border_Line.BorderBrush = Brushes.Transparent;
                            Border_Line.Background = Brushes.Transparent;
                        }

                        break;

                    case "ARROW":
                        if (drawingCanvas.Tool != ToolType.Arrow)
                        {
                            Border_Arrow.BorderBrush = Brushes.Transparent;
                            Border_Arrow.Background = Brushes.Transparent;
                        }
                        break;

                    case "POLYLINE":
                        if (drawingCanvas.Tool != ToolType.PolyLine)
                        {
                            Border_PolyLine.BorderBrush = Brushes.Transparent;
                            Border_PolyLine.Background = Brushes.Transparent;
                        }
                        break;

                    case "TEXT":
                        if (drawingCanvas.Tool != ToolType.Text)
                        {
                            Border_Text.BorderBrush = Brushes.Transparent;
                            Border_Text.Background = Brushes.Transparent;
                        }
                        break;

                    case "FONT":
                        Border_TextSetting.BorderBrush = Brushes.Transparent;
                        Border_TextSetting.Background = Brushes.Transparent;
                        break;

                    // Fill is decided by the control's Mode rather than the canvas tool, so its
                    // border stays while Mode is SelctedMode.Fill.
                    case "FILL":
                        if (Mode != SelctedMode.Fill)
                        {
                            Border_FillColor.BorderBrush = Brushes.Transparent;
                            Border_FillColor.Background = Brushes.Transparent;
                        }
                        break;

                    // Leaving the Border icon changes nothing.
                    case "BORDER":
                        break;

                    case "CROP":
                        Border_btnCrop.BorderBrush = Brushes.Transparent;
                        Border_btnCrop.Background = Brushes.Transparent;
                        break;

                    case "BLUR":

                        if (drawingCanvas.Tool != ToolType.Blur)
                        {
                            Border_btnBlur.BorderBrush = Brushes.Transparent;
                            Border_btnBlur.Background = Brushes.Transparent;
                        }
                        break;

                    case "HIGHLIGHTER":
                        if (drawingCanvas.Tool != ToolType.Highlighter)
                        {
                            Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                            Border_btnHighLighter.Background = Brushes.Transparent;
                        }
                        break;

                    case "TEXTARROW":
                        if (drawingCanvas.Tool != ToolType.TextArrow)
                        {
                            Border_TextArrow.BorderBrush = Brushes.Transparent;
                            Border_TextArrow.Background = Brushes.Transparent;
                        }
                        break;

                    case "NUMBERING":
                        if (drawingCanvas.Tool != ToolType.Numering)
                        {
                            Border_Numbering.BorderBrush = Brushes.Transparent;
                            Border_Numbering.Background = Brushes.Transparent;
                        }
                        break;

                    case "WATERMARK":
                        if (drawingCanvas.Tool != ToolType.Watermark)
                        {
                            Border_Watermark.BorderBrush = Brushes.Transparent;
                            Border_Watermark.Background = Brushes.Transparent;
                        }
                        break;

                    case "ERASER":
                        if (drawingCanvas.Tool != ToolType.Eraser)
                        {
                            Border_Eraser.BorderBrush = Brushes.Transparent;
                            Border_Eraser.Background = Brushes.Transparent;
                        }
                        break;

                    // Tags not listed above are ignored.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the handler name; the exception does not reach WPF.
                Utilityhelper.WriteToLogFile("ToolMouseLeave" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion MouseTools hover Methods        

        #region MouseClick on Tools Animnation Methods

        /// <summary>
        /// The Tag must exactly match a ToolType member name. Enum.Parse here is case-sensitive,
        /// unlike the upper-cased match in ToolMouseLeave. For example, a Tag of "Ellipse" selects
        /// ToolType.Ellipse, while "ellipse" throws ArgumentException, which is caught and logged.
        /// </summary>
        private void ToolMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image imgBorder = sender as Image;

                // Clicking the tool that is already active does nothing, so the event is left
                // unhandled and nothing is tracked.
                if (drawingCanvas.Tool != (ToolType)Enum.Parse(typeof(ToolType), ((Image)sender).Tag.ToString()))
                {
                    // Any open text edit is closed and the selection is cleared before the tool
                    // changes, so objects selected under the old tool are not carried into the new
                    // one.
                    drawingCanvas.HideEditText();
                    drawingCanvas.UnselectAll();
                    drawingCanvas.Tool = (ToolType)Enum.Parse(typeof(ToolType), ((Image)sender).Tag.ToString());
                    // Stores the raw Tag string, not the parsed enum, so it keeps the Tag's exact
                    // spelling.
                    Constant_DrawTools.Tooltype = ((Image)sender).Tag.ToString();
                    // Passes along the same sender and event args so the tray can update which
                    // tool is shown as selected.
                    CheckTool_Selected(sender, e);
                    TrackingHelper.TrackEvent(Constant_DrawTools.Tooltype, "Editor toolset", null, null, false);
                    // Marks the click handled only when the tool actually changed.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                // A parse failure or missing canvas ends up here, and the tool stays unchanged
                // unless the failure occurs after the assignment.
                Utilityhelper.WriteToLogFile("ToolMouseUp" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion MouseClick on Tools Animnation Methods
    }

    #endregion EditorTray
}
