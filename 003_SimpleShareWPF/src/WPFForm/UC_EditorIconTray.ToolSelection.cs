/*
 * Keeps the tool tray's look in step with the drawing canvas. Each call reads drawingCanvas.Tool,
 * paints that tool's Border with the shared selection brushes and clears the other thirteen
 * Borders to transparent. The current tool also drives two side effects: the canvas watermark is
 * reset for every tool except Watermark, and MagnifierPopup stays open only while Magnifier is the
 * tool. Last, the undo and redo buttons are dimmed or restored from the canvas history, with a
 * separate undo rule for each of the editor and gifEditor references. This code keeps no state of
 * its own; it only sets properties on the named elements and calls into drawingCanvas.
 */
using DrawToolsLib;
using SimpleShareWPF.Constant;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_EditorIconTray.xaml
    /// </summary>
    public partial class UC_EditorIconTray : UserControl, INotifyPropertyChanged
    {
        #region Check Tool

        /// <summary>
        /// Mouse-button handler that picks the highlight only from drawingCanvas.Tool. The tray
        /// therefore shows whatever tool the canvas holds when the call runs; if Tool changes
        /// later, the tray stays stale until the next call. The else-if chain compares Tool against
        /// fourteen values, and the first match wins. If Tool equals none of them, no Border is
        /// touched and the earlier highlight remains. The watermark, popup and undo/redo steps
        /// after the chain run on every call, whichever branch was taken.
        /// </summary>
        public void CheckTool_Selected(object sender, MouseButtonEventArgs e)
        {
            //TextArrow mode
            if (drawingCanvas.Tool == ToolType.TextArrow)
            {
                // The selected look is the pair MouseSelectBorder and MouseSelectBackground from
                // Constant.Constant. Every branch applies both brushes to its own Border, so a
                // selected tool always shows both the outline and the fill.
                Border_TextArrow.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_TextArrow.Background = Constant.Constant.MouseSelectBackground;

                // Each branch clears all thirteen other Borders instead of tracking which one was
                // selected before. The result is then the same whatever the previous highlight
                // was. The cost is that every Border is listed in every branch. Adding a tool
                // means giving it a branch and adding its Border to the clearing list of every
                // existing branch; otherwise its highlight can survive a switch to another tool.
                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                // Background is cleared apart from BorderBrush. Clearing only one of them would
                // leave either a tinted fill or a coloured outline on the tool that was just
                // deselected.
                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                // Magnifier and Eraser are cleared in their own pairs after the main list, but
                // they fall under the same rule: after any matching branch, exactly one of the
                // fourteen Borders holds the selection brushes.
                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                // The Eraser pair closes the clearing list for this branch. Without it, a switch
                // from Eraser straight to TextArrow would leave both Borders highlighted.
                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;

            }  
            //Select mode
            else if (drawingCanvas.Tool == ToolType.Pointer)
            {
                // Pointer mode only repaints Borders and makes no call on drawingCanvas here.
                // Switching back to the pointer still goes through the shared watermark reset and
                // popup close after the chain, because Pointer is neither Watermark nor Magnifier.
                Border_Pointer.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Pointer.Background = Constant.Constant.MouseSelectBackground;

                // Example: coming from Ellipse, Border_Ellipse holds the selection brushes. The
                // two assignments to Border_Ellipse in this branch return it to transparent. The
                // assignments to Borders that were already transparent leave their appearance
                // unchanged.
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                // Magnifier is cleared here as well, so leaving the magnifier for the pointer
                // removes its highlight in the same call that closes its popup below.
                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;

            }
            //Rectangle mode
            else if (drawingCanvas.Tool == ToolType.Rectangle)
            {
                // Rectangle mode. Only one branch runs per call because of the else-if chain, and
                // each branch writes the full set of fourteen Borders. So the place of this branch
                // in the chain has no effect on the final colours once Tool is Rectangle.
                Border_Rectangle.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Rectangle.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }
            //Elipse mode
            else if (drawingCanvas.Tool == ToolType.Ellipse)
            {
                // The Ellipse branch lists its clears in a different order from other branches.
                // That does no harm: each assignment targets a different property of a different
                // Border, and none reads another.
                Border_Ellipse.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Ellipse.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }
            //Line mode
            else if (drawingCanvas.Tool == ToolType.Line)
            {
                // To check a branch against the rule, compare sets, not order. For Line mode, the
                // clearing lists must name Pointer, Ellipse, Rectangle, Arrow, Text, PolyLine,
                // btnBlur, btnHighLighter, TextArrow, Numbering, Watermark, Magnifier and Eraser,
                // each once for BorderBrush and once for Background.
                Border_Line.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Line.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }
            //Arrow mode
            else if (drawingCanvas.Tool == ToolType.Arrow)
            {
                // Arrow and TextArrow are separate Borders with separate branches. Selecting Arrow
                // clears Border_TextArrow, and the TextArrow branch clears Border_Arrow, so the
                // tray never shows both as selected together.
                Border_Arrow.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Arrow.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }
            //Polyline mode
            else if (drawingCanvas.Tool == ToolType.Polyline)
            {
                // ToolType.Polyline is matched to Border_PolyLine. The capitalisation differs
                // between the enum member and the Border name, so a text search for one spelling
                // will not find the other.
                Border_PolyLine.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_PolyLine.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }
            //Text mode
            else if (drawingCanvas.Tool == ToolType.Text)
            {
                // Text mode highlights Border_Text alone. Border_TextArrow is cleared here like
                // any other Border, so the two text-related tools cannot both look selected.
                Border_Text.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Text.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }

            //Blur mode
            else if (drawingCanvas.Tool == ToolType.Blur)
            {
                // The Blur tool's Border is Border_btnBlur, and the highlighter's is
                // Border_btnHighLighter. Despite the different naming, both follow the same rule
                // as the rest: select one, clear the others.
                Border_btnBlur.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_btnBlur.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }

            //Highlighter mode
            else if (drawingCanvas.Tool == ToolType.Highlighter)
            {
                // ToolType.Highlighter is matched to Border_btnHighLighter. As with Polyline, the
                // spelling of the enum member and the Border name do not line up, which matters
                // when searching or renaming.
                Border_btnHighLighter.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_btnHighLighter.Background = Constant.Constant.MouseSelectBackground;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }

            //Numbering mode
            else if (drawingCanvas.Tool == ToolType.Numbering)
            {
                // From this branch on, some clears are written as BorderBrush/Background pairs per
                // Border rather than in two grouped blocks. The effect is the same; only the
                // layout differs, so both forms must be checked when a Border is added.
                Border_Numbering.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Numbering.Background = Constant.Constant.MouseSelectBackground;

                // The highlighter pair is pulled to the top here. Clearing it elsewhere in the
                // list would give the same result, because nothing in the branch reads these
                // properties.
                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;
                Border_Watermark.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }

            //Watermark mode
            else if (drawingCanvas.Tool == ToolType.Watermark)
            {
                // Watermark is the only tool for which ResetWatermark after the chain is skipped.
                // Whatever watermark state the canvas holds therefore survives repeated calls
                // while this tool stays selected.
                Border_Watermark.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Watermark.Background = Constant.Constant.MouseSelectBackground;

                // Numbering and the highlighter are cleared first as pairs, and the remaining
                // Borders follow in grouped blocks. Together these still cover all thirteen
                // Borders other than Border_Watermark.
                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;

                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;
            }

            //Magnifier mode
            else if (drawingCanvas.Tool == ToolType.Magnifier)
            {
                // Magnifier is the only branch that does more than repaint Borders: after setting
                // the highlight it also opens MagnifierPopup.
                Border_Magnifier.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Magnifier.Background = Constant.Constant.MouseSelectBackground;

                // Watermark is cleared here like the others. Leaving Watermark for Magnifier then
                // also triggers ResetWatermark below, since the tool is no longer Watermark.
                Border_Watermark.BorderBrush = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;

                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;

                Border_Eraser.BorderBrush = Brushes.Transparent;
                Border_Eraser.Background = Brushes.Transparent;

                // This pairs with the close after the chain. That close is skipped exactly when
                // Tool is Magnifier, so a call with the Magnifier tool leaves the popup open, and
                // a call with any other tool closes it. Setting IsOpen to true while it is already
                // open keeps it open.
                MagnifierPopup.IsOpen = true;
            }

            //Eraser mode
            else if (drawingCanvas.Tool == ToolType.Eraser)
            {
                // Eraser is the last branch. If Tool matches none of the fourteen compared values,
                // control passes this point without changing any Border, and only the steps below
                // run.
                Border_Eraser.BorderBrush = Constant.Constant.MouseSelectBorder;
                Border_Eraser.Background = Constant.Constant.MouseSelectBackground;

                // Watermark, Numbering and the highlighter are cleared as pairs first, as in the
                // Magnifier branch. This branch likewise covers the Magnifier pair at its end.
                Border_Watermark.BorderBrush = Brushes.Transparent;
                Border_Watermark.Background = Brushes.Transparent;

                Border_Numbering.BorderBrush = Brushes.Transparent;
                Border_Numbering.Background = Brushes.Transparent;

                Border_btnHighLighter.BorderBrush = Brushes.Transparent;
                Border_btnHighLighter.Background = Brushes.Transparent;

                Border_Pointer.BorderBrush = Brushes.Transparent;
                Border_Ellipse.BorderBrush = Brushes.Transparent;
                Border_Rectangle.BorderBrush = Brushes.Transparent;
                Border_Line.BorderBrush = Brushes.Transparent;
                Border_Arrow.BorderBrush = Brushes.Transparent;
                Border_Text.BorderBrush = Brushes.Transparent;
                Border_PolyLine.BorderBrush = Brushes.Transparent;
                Border_btnBlur.BorderBrush = Brushes.Transparent;
                Border_TextArrow.BorderBrush = Brushes.Transparent;

                Border_Pointer.Background = Brushes.Transparent;
                Border_Ellipse.Background = Brushes.Transparent;
                Border_Rectangle.Background = Brushes.Transparent;
                Border_Line.Background = Brushes.Transparent;
                Border_Arrow.Background = Brushes.Transparent;
                Border_Text.Background = Brushes.Transparent;
                Border_PolyLine.Background = Brushes.Transparent;
                Border_btnBlur.Background = Brushes.Transparent;
                Border_TextArrow.Background = Brushes.Transparent;

                Border_Magnifier.BorderBrush = Brushes.Transparent;
                Border_Magnifier.Background = Brushes.Transparent;

            }

            //Reset Watermark
            if (drawingCanvas.Tool != ToolType.Watermark)
            {
                // Runs for every tool except Watermark, including calls where the tool did not
                // change. Example: two calls in a row with Tool == Pointer call ResetWatermark
                // both times, so whatever it does must be harmless when repeated.
                drawingCanvas.ResetWatermark();
            }

            // Hide Magnifier Panel
            if (drawingCanvas.Tool != ToolType.Magnifier)
            {
                // Closes the popup for every tool other than Magnifier. Switching from Magnifier
                // to Eraser hides it in the same call that highlights Border_Eraser.
                MagnifierPopup.IsOpen = false;
            }

            // Undo/redo dimming is done in two blocks, one per editor reference. Each block runs
            // only when its reference is non-null. With both references null, the buttons keep
            // their current opacity. With both set, the gifEditor block runs last, and its values
            // are the ones that remain.
            if (editor != null)
            {
                //Set Undo/Redo opacity
                if (drawingCanvas.CanUndo || editor.crop > 1)
                {
                    // Undo is shown at full opacity when the canvas has undo history or
                    // editor.crop is above 1. Example: CanUndo false with crop 2 gives 1; CanUndo
                    // false with crop 1 gives 0.5, and so does crop 0.
                    btn_undo.Opacity = 1;
                }
                else
                {
                    // Only Opacity changes here. This code does not set IsEnabled, so a button it
                    // dims is only made to look unavailable, not disabled.
                    btn_undo.Opacity = 0.5;
                }

                // Redo follows CanRedo alone; crop plays no part in it, unlike the undo rule just
                // above.
                if (drawingCanvas.CanRedo)
                {
                    btn_redo.Opacity = 1;
                }
                else
                {
                    btn_redo.Opacity = 0.5;
                }
            }
            // For gifEditor, undo follows CanUndo only, with no crop term. Example: with both
            // references set, crop 3 and CanUndo false, the editor block sets undo to 1 and this
            // block then sets it back to 0.5.
            if (gifEditor != null)
            {
                //Set Undo/Redo opacity
                if (drawingCanvas.CanUndo)
                {
                    btn_undo.Opacity = 1;
                }
                else
                {
                    // 0.5 and 1 are the only two opacity values used for either button. Both
                    // blocks use the same pair, so the dimmed look is the same for either editor
                    // kind.
                    btn_undo.Opacity = 0.5;
                }

                // Redo uses the same rule as the editor block. When both references are set, this
                // block writes the same value again, since both read drawingCanvas.CanRedo.
                if (drawingCanvas.CanRedo)
                {
                    btn_redo.Opacity = 1;
                }
                else
                {
                    btn_redo.Opacity = 0.5;
                }
            }
        }
        #endregion
    }
}
