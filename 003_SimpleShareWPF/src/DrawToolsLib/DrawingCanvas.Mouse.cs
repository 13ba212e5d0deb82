using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DrawToolsLib
{
    /// <summary>
    /// The mouse and the tools: a new object is drawn from mouse down to mouse up; Pointer
    /// selects, moves and resizes; Text opens an edit box; Crop marks one rectangle.
    /// </summary>
    public partial class DrawingCanvas
    {
        /// <summary>
        /// The drag in progress. While it is None, mouse moves are ignored.
        /// </summary>
        private enum MouseAction
        {
            None,
            Draw,
            Move,
            Resize,
            Select
        }

        private MouseAction action;
        private GraphicsBase target;
        private int targetHandle;
        private Point lastPoint;
        private Point startPoint;
        private bool moved;
        /// <summary>
        /// State before the drag, handed to Commit as the undo step.
        /// </summary>
        private PropertiesGraphicsBase[] actionBefore;
        private Rectangle selectionBox;
        private TextBox textBox;
        private GraphicsText editedText;
        private PropertiesGraphicsBase[] textBefore;
        private GraphicsRectangle cropRectangle;
        private FrameworkElement cropButton;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Point point = e.GetPosition(this);
            if (textBox != null)
            {
                // A click beside the open edit box finishes the text.
                HideEditText();
                // With a text tool the click only closes the box; the next click starts a new
                // text.
                if (tool == ToolType.Text || tool == ToolType.TextArrow)
                {
                    return;
                }
            }
            action = MouseAction.None;
            moved = false;
            startPoint = point;
            lastPoint = point;
            switch (tool)
            {
                case ToolType.Pointer:
                case ToolType.ResizeObject:
                    // The click count lets a double click open a text for editing.
                    StartPointer(point, e.ClickCount, Items);
                    break;
                case ToolType.Watermark:
                    // Only watermarks can be hit. A click count of 1 rules out text editing, and
                    // StartPointer draws no selection box for this tool.
                    StartPointer(point, 1, Items.OfType<GraphicsWatermark>());
                    break;
                case ToolType.Crop:
                    StartCrop(point);
                    break;
                case ToolType.Text:
                    // A click on a text edits it, otherwise a new text starts at the point. The
                    // last matching item wins.
                    GraphicsText text = Items.OfType<GraphicsText>().LastOrDefault(t => t.Contains(point));
                    UnselectAll();
                    StartTextEdit(text == null ? point : text.Rectangle.TopLeft, text);
                    break;
                case ToolType.Numbering:
                    AddNumber(point);
                    break;
                default:
                    StartNewObject(point);
                    break;
            }
            // Capture only for a drag, so moves and the release outside the canvas still arrive.
            // Text and numbering finish on the press and never capture.
            if (action != MouseAction.None)
            {
                CaptureMouse();
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (action == MouseAction.None || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point point = e.GetPosition(this);
            switch (action)
            {
                case MouseAction.Move:
                    // The watermark and the crop rectangle move alone, anything else moves the
                    // whole selection. Deltas are taken from lastPoint and applied step by step.
                    foreach (GraphicsBase g in tool == ToolType.Watermark || target == cropRectangle ? new[] { target } : Selection)
                    {
                        g.Move(point.X - lastPoint.X, point.Y - lastPoint.Y);
                    }
                    break;
                case MouseAction.Resize:
                    target.MoveHandleTo(point, targetHandle);
                    break;
                case MouseAction.Draw:
                    GraphicsPolyLine line = target as GraphicsPolyLine;
                    if (line != null)
                    {
                        line.AddPoint(point);
                    }
                    else
                    {
                        target.MoveHandleTo(point, targetHandle);
                    }
                    break;
                case MouseAction.Select:
                    Rect box = new Rect(startPoint, point);
                    SetLeft(selectionBox, box.X);
                    SetTop(selectionBox, box.Y);
                    selectionBox.Width = box.Width;
                    selectionBox.Height = box.Height;
                    break;
            }
            // A click without motion leaves moved false, so nothing is normalized or committed.
            moved = moved || point != lastPoint;
            lastPoint = point;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (action != MouseAction.None)
            {
                // Select builds its box from this final point.
                lastPoint = e.GetPosition(this);
                FinishAction();
                // Release raises LostMouseCapture, which calls FinishAction again. action is
                // already None by then, so that second call changes nothing.
                ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// A drag that loses the mouse (an editor releases it) ends where the mouse was last seen.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            FinishAction();
        }

        private void FinishAction()
        {
            // action is cleared first so a nested call from a capture loss does nothing.
            MouseAction finished = action;
            action = MouseAction.None;
            // The crop rectangle is never committed as an undo step.
            bool isCrop = target != null && target == cropRectangle;
            switch (finished)
            {
                case MouseAction.Draw:
                    target.Normalize();
                    // A click without a drag leaves a too-small object, which is removed with no
                    // undo step.
                    if (target.IsTooSmall)
                    {
                        Remove(target);
                    }
                    else if (!isCrop)
                    {
                        Commit(actionBefore);
                        GraphicsLine arrow = target as GraphicsLine;
                        if (tool == ToolType.TextArrow && arrow != null)
                        {
                            // TextArrow opens a text box at the start of the finished arrow.
                            StartTextEdit(arrow.Start, null);
                        }
                    }
                    break;
                case MouseAction.Move:
                case MouseAction.Resize:
                    if (moved)
                    {
                        // A resize normalizes only its target, a move normalizes every selected
                        // object.
                        foreach (GraphicsBase g in finished == MouseAction.Resize ? new[] { target } : Selection.ToArray())
                        {
                            g.Normalize();
                        }
                        if (!isCrop)
                        {
                            Commit(actionBefore);
                        }
                    }
                    break;
                case MouseAction.Select:
                    // Rect from two corners works for a drag in any direction.
                    Rect box = new Rect(startPoint, lastPoint);
                    Children.Remove(selectionBox);
                    selectionBox = null;
                    if (moved)
                    {
                        // The box adds to the current selection; it was cleared at the press
                        // unless Ctrl was held. A plain click only unselects.
                        foreach (GraphicsBase g in Items.Where(g => g.IntersectsWith(box)))
                        {
                            g.IsSelected = true;
                        }
                        NotifySelectionChanged();
                    }
                    break;
            }
            UpdateCropButton();
            target = null;
        }

        /// <summary>
        /// Pointer: a handle of a selected object resizes it, an object is selected (Ctrl adds to
        /// the selection) and moved, a double click on a text edits it, empty space draws a
        /// selection box.
        /// </summary>
        private void StartPointer(Point point, int clickCount, IEnumerable<GraphicsBase> candidates)
        {
            List<GraphicsBase> list = candidates.ToList();
            actionBefore = Snapshot();
            bool control = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            // Only handles of selected objects are tested, from the last one back. Values above 0
            // are handles.
            foreach (GraphicsBase g in list.Where(g => g.IsSelected).Reverse())
            {
                int handle = g.HitTestHandle(point);
                if (handle > 0)
                {
                    target = g;
                    targetHandle = handle;
                    action = MouseAction.Resize;
                    return;
                }
            }
            GraphicsBase hit = list.LastOrDefault(g => g.Contains(point));
            if (hit == null)
            {
                // Ctrl keeps the selection when empty space is clicked.
                if (!control)
                {
                    UnselectAll();
                }
                if (tool != ToolType.Watermark)
                {
                    // Dividing by Scale keeps the border one screen pixel at any zoom; at scale 2
                    // it is 0.5.
                    selectionBox = new Rectangle { Stroke = Brushes.DodgerBlue, StrokeThickness = 1 / Scale, StrokeDashArray = new DoubleCollection { 4, 2 } };
                    SetLeft(selectionBox, point.X);
                    SetTop(selectionBox, point.Y);
                    Children.Add(selectionBox);
                    action = MouseAction.Select;
                }
                return;
            }
            GraphicsText text = hit as GraphicsText;
            // A double click on a text edits it instead of selecting it.
            if (clickCount == 2 && text != null)
            {
                UnselectAll();
                StartTextEdit(text.Rectangle.TopLeft, text);
                return;
            }
            if (control)
            {
                // Ctrl toggles the object. A toggled-off object is not moved.
                hit.IsSelected = !hit.IsSelected;
            }
            else if (!hit.IsSelected)
            {
                // Clicking an object that is already selected keeps the whole selection, so it all
                // moves together.
                UnselectAll();
                hit.IsSelected = true;
            }
            NotifySelectionChanged();
            if (hit.IsSelected)
            {
                target = hit;
                action = MouseAction.Move;
            }
        }

        /// <summary>
        /// A new object of the current tool, drawn by its last handle while the mouse moves.
        /// </summary>
        private void StartNewObject(Point point)
        {
            GraphicsBase g;
            switch (tool)
            {
                case ToolType.Rectangle:
                    g = new GraphicsRectangle { ObjectFillColor = objectFillColor };
                    break;
                case ToolType.Ellipse:
                    g = new GraphicsEllipse { ObjectFillColor = objectFillColor };
                    break;
                case ToolType.Blur:
                    g = new GraphicsBlur();
                    break;
                case ToolType.MAGNIFY:
                    g = new GraphicsMagnifier { MagnifyingScale = magnifyingScale };
                    break;
                case ToolType.Line:
                    g = new GraphicsLine();
                    break;
                case ToolType.Arrow:
                case ToolType.TextArrow:
                    g = new GraphicsArrow();
                    break;
                case ToolType.PolyLine:
                    g = new GraphicsPolyLine();
                    break;
                case ToolType.Highlighter:
                    g = new GraphicsHighlighter();
                    break;
                case ToolType.Eraser:
                    g = new GraphicsEraser { EraserSize = EraserSize };
                    break;
                default:
                    // Other tools create nothing; action stays None, so the mouse is not captured.
                    return;
            }
            actionBefore = Snapshot();
            g.Id = NewId();
            g.ObjectColor = objectColor;
            g.LineWidth = lineWidth;
            // A shadow only goes on kinds that support it.
            g.Shadow = objectSetShadow && g.CanShadow;
            GraphicsRectangleBase rect = g as GraphicsRectangleBase;
            GraphicsLine line = g as GraphicsLine;
            GraphicsPolyLine polyLine = g as GraphicsPolyLine;
            if (rect != null)
            {
                // A zero-size rectangle at the press point grows by dragging handle 5.
                rect.SetRectangle(new Rect(point, point));
                targetHandle = 5;
            }
            else if (line != null)
            {
                line.Start = point;
                line.End = point;
                targetHandle = 2;
            }
            else if (polyLine != null)
            {
                // A polyline grows through AddPoint and never uses targetHandle.
                polyLine.SetPoints(new[] { point });
            }
            UnselectAll();
            Add(g);
            target = g;
            action = MouseAction.Draw;
        }

        /// <summary>
        /// Numbering: a disc with the next number, centred where clicked, sized to the text font.
        /// </summary>
        private void AddNumber(Point point)
        {
            PropertiesGraphicsBase[] before = Snapshot();
            // Highest number plus one, so gaps are not reused: 1, 2, 4 give 5, and none gives 1.
            int number = Items.OfType<GraphicsNumber>().Select(n => n.Number).DefaultIfEmpty(0).Max() + 1;
            // The diameter is 1.8 times the font in DIP, at least 24. A 16 DIP font gives 28.8;
            // below about 13.3 DIP the floor of 24 applies.
            double size = Math.Max(24, GraphicsText.ToDip(textFontSize) * 1.8);
            GraphicsNumber disc = new GraphicsNumber
            {
                Number = number,
                Id = NewId(),
                ObjectColor = objectColor,
                LineWidth = lineWidth,
                Shadow = objectSetShadow
            };
            disc.SetRectangle(new Rect(point.X - size / 2, point.Y - size / 2, size, size));
            UnselectAll();
            Add(disc);
            // One undo step, taken at once, without a drag.
            Commit(before);
        }

        #region Text

        /// <summary>
        /// Opens the edit box at point, on the given text to change it or for a new one.
        /// </summary>
        private void StartTextEdit(Point point, GraphicsText text)
        {
            // The snapshot taken here is the undo state for the whole edit.
            textBefore = Snapshot();
            editedText = text;
            textBox = new TextBox
            {
                AcceptsReturn = true,
                MinWidth = 30,
                BorderBrush = Brushes.DodgerBlue,
                BorderThickness = new Thickness(1),
                Padding = new Thickness(0),
                Background = new SolidColorBrush(text != null ? text.ObjectFillColor : objectFillColor),
                Foreground = new SolidColorBrush(text != null ? text.TextColor : objectTextColor),
                FontFamily = new FontFamily(text != null ? text.FontFamilyName : textFontFamilyName),
                FontSize = GraphicsText.ToDip(text != null ? text.FontSize : textFontSize),
                Text = text != null ? text.Text : string.Empty
            };
            if (text != null)
            {
                // The box keeps the text's width, so it wraps as the text does.
                textBox.Width = Math.Max(text.Rectangle.Width + 2, 30);
                textBox.TextWrapping = TextWrapping.Wrap;
                // The original is hidden under the box until HideEditText restores it.
                text.Opacity = 0;
            }
            // The -1 offsets the border so the text sits at the point; HideEditText adds the 1
            // back.
            SetLeft(textBox, point.X - 1);
            SetTop(textBox, point.Y - 1);
            Children.Add(textBox);
            TextBox box = textBox;
            // Focus is deferred to the dispatcher. The local copy makes sure this box gets the
            // focus and caret even if the field changes by then.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                box.Focus();
                box.CaretIndex = box.Text.Length;
            }));
        }

        /// <summary>
        /// Closes the edit box: its text becomes a text object (an empty one removes the text).
        /// </summary>
        public void HideEditText()
        {
            if (textBox == null)
            {
                return;
            }
            TextBox box = textBox;
            // The fields are cleared before anything else, so a second call returns at once.
            textBox = null;
            GraphicsText text = editedText;
            editedText = null;
            Children.Remove(box);
            bool isEmpty = string.IsNullOrWhiteSpace(box.Text);
            bool isNew = text == null;
            if (isNew)
            {
                // A new empty text adds nothing and no undo step.
                if (isEmpty)
                {
                    return;
                }
                text = new GraphicsText
                {
                    Id = NewId(),
                    ObjectColor = objectColor,
                    LineWidth = lineWidth,
                    Shadow = objectSetShadow,
                    Left = GetLeft(box) + 1,
                    Top = GetTop(box) + 1
                };
                Add(text);
            }
            text.Opacity = 1;
            if (isEmpty)
            {
                // An existing text that was emptied is removed, as one undo step.
                graphics.Remove(text);
                Commit(textBefore);
                return;
            }
            SolidColorBrush fill = box.Background as SolidColorBrush;
            SolidColorBrush foreground = box.Foreground as SolidColorBrush;
            // Comparing the XML before and after commits only real changes; opening and closing
            // without edits adds no step.
            string before = new SerializationHelper(text).ToXml();
            text.Text = box.Text;
            text.FontFamilyName = box.FontFamily.Source;
            // DIP back to points, 16 becomes 12; StartTextEdit converted the other way.
            text.FontSize = box.FontSize * 72 / 96;
            text.ObjectFillColor = fill != null ? fill.Color : Colors.Transparent;
            text.TextColor = foreground != null ? foreground.Color : objectTextColor;
            if (isNew)
            {
                // A new text is sized to its contents; an edited one keeps its rectangle.
                text.FitToText();
            }
            else
            {
                text.Normalize();
            }
            if (new SerializationHelper(text).ToXml() != before)
            {
                Commit(textBefore);
            }
        }

        #endregion

        #region Crop

        /// <summary>
        /// Crop: one rectangle; its handles resize it, inside it moves, elsewhere a new one is
        /// drawn. It is no undo step.
        /// </summary>
        private void StartCrop(Point point)
        {
            if (cropRectangle != null)
            {
                // Handles are tested before the interior, since a handle may lie inside the
                // rectangle.
                int handle = cropRectangle.HitTestHandle(point);
                if (handle > 0)
                {
                    target = cropRectangle;
                    targetHandle = handle;
                    action = MouseAction.Resize;
                    return;
                }
                if (cropRectangle.Contains(point))
                {
                    target = cropRectangle;
                    action = MouseAction.Move;
                    return;
                }
                // A press outside discards the old rectangle and starts a new one.
                Remove(cropRectangle);
            }
            cropRectangle = new GraphicsRectangle
            {
                ObjectColor = Colors.DodgerBlue,
                ObjectFillColor = Color.FromArgb(0x30, 0xFF, 0xFF, 0xFF),
                LineWidth = 1 / Scale
            };
            cropRectangle.SetRectangle(new Rect(point, point));
            Add(cropRectangle);
            // Selected so its handles show and can be grabbed.
            cropRectangle.IsSelected = true;
            target = cropRectangle;
            targetHandle = 5;
            action = MouseAction.Draw;
        }

        /// <summary>
        /// The rectangle marked with the Crop tool, or null.
        /// </summary>
        public GraphicsRectangle GetCropRectangleAre()
        {
            return cropRectangle;
        }

        /// <summary>
        /// Shows the crop cursor, and lets the apply button be pressed only while a rectangle is
        /// marked.
        /// </summary>
        public void SetCursor(FrameworkElement applyButton)
        {
            cropButton = applyButton;
            Cursor = Cursors.Cross;
            UpdateCropButton();
        }

        private void UpdateCropButton()
        {
            if (cropButton != null)
            {
                cropButton.IsEnabled = cropRectangle != null;
            }
        }

        #endregion

        private double Scale
        {
            // An ActualScale of 0 or less counts as 1, which keeps 1 / Scale finite.
            get { return ActualScale > 0 ? ActualScale : 1; }
        }

        private void UpdateCursor()
        {
            switch (tool)
            {
                case ToolType.Pointer:
                case ToolType.ResizeObject:
                case ToolType.Watermark:
                    Cursor = Cursors.Arrow;
                    break;
                case ToolType.Text:
                    Cursor = Cursors.IBeam;
                    break;
                default:
                    Cursor = Cursors.Cross;
                    break;
            }
        }
    }
}
