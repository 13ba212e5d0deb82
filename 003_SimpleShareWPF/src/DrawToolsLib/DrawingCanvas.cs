using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DrawToolsLib
{
    /// <summary>
    /// The canvas the image, video and GIF editors annotate on. The drawn objects are visuals of
    /// the canvas in canvas units; the editors zoom the canvas from outside and tell it the zoom in
    /// ActualScale. Every change a user makes is one undo step (a copy of the objects before it).
    /// This part holds the state and the commands; DrawingCanvas.Mouse.cs the mouse and the tools.
    /// </summary>
    public partial class DrawingCanvas : Canvas, IDisposable
    {
        public static readonly DependencyProperty ActualScaleProperty = DependencyProperty.Register("ActualScale", typeof(double),
            typeof(DrawingCanvas), new PropertyMetadata(1.0, OnActualScaleChanged));

        /// <summary>
        /// Ids run on from the seconds since 2020 at start, so that an object drawn now never takes
        /// the id of one saved in an earlier session (the video editor names files by id).
        /// </summary>
        private static int lastId = (int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds;

        private readonly VisualCollection graphics;
        private readonly Stack<HistoryStep> undoSteps = new Stack<HistoryStep>();
        private readonly Stack<HistoryStep> redoSteps = new Stack<HistoryStep>();
        private ToolType tool;
        private Color objectColor;
        private Color objectFillColor;
        private Color objectTextColor;
        private Color objectBackgroundColor;
        private string textFontFamilyName;
        private double textFontSize;
        private double lineWidth = 2;
        private bool objectSetShadow;
        private double magnifyingScale = 100;
        private bool isDirty;
        private int cropIndex = 1;
        private BitmapSource background;
        private BitmapSource blurredBackground;
        private BitmapSource magnifierSource;
        private Point imageOffset;
        private GraphicsWatermark placedWatermark;
        private GraphicsMagnifier notifiedMagnifier;

        public event EventHandler IsDirtyChanged;
        public event Action<string> NotifyError;
        public event Action<double, bool> NotifyEditorForMagnifyingScaleChange;
        public event Action<Color> OnObjectBackgroundColorChanged;

        public DrawingCanvas()
        {
            graphics = new VisualCollection(this);
            baseImage = new Image();
            Background = Brushes.Transparent;
            ToolType remembered;
            Tool = Enum.TryParse(Constant_DrawTools.Tooltype, out remembered) ? remembered : ToolType.Pointer;
            objectColor = Constant_DrawTools.ObjectColor;
            objectFillColor = Constant_DrawTools.ObjectFillColor;
            objectTextColor = Constant_DrawTools.ObjectTextColor;
            textFontFamilyName = Constant_DrawTools.TextFontFamilyName;
            textFontSize = Constant_DrawTools.TextFontSize;
            EraserSize = 10;
            SizeChanged += (sender, e) => RefreshEffects();
        }

        /// <summary>
        /// One undo step: the objects as they were, or (Graphics null) the crop number before.
        /// </summary>
        private class HistoryStep
        {
            public PropertiesGraphicsBase[] Graphics;
            public int Crop;
        }

        #region Visual children

        protected override int VisualChildrenCount
        {
            get { return graphics.Count + base.VisualChildrenCount; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return index < graphics.Count ? graphics[index] : base.GetVisualChild(index - graphics.Count);
        }

        private IEnumerable<GraphicsBase> Items
        {
            get { return graphics.Cast<GraphicsBase>(); }
        }

        private IEnumerable<GraphicsBase> Selection
        {
            get { return Items.Where(g => g.IsSelected); }
        }

        #endregion

        #region Properties

        public ToolType Tool
        {
            get { return tool; }
            set
            {
                tool = value;
                UpdateCursor();
            }
        }

        /// <summary>
        /// The zoom the canvas is shown at. Code sets it with SetCurrentValue, so that an editor's
        /// binding to its zoom slider stays when a print sets the scale and puts it back.
        /// </summary>
        public double ActualScale
        {
            get { return (double)GetValue(ActualScaleProperty); }
            set { SetCurrentValue(ActualScaleProperty, value); }
        }

        private static void OnActualScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DrawingCanvas canvas = (DrawingCanvas)d;
            foreach (GraphicsBase g in canvas.Items)
            {
                g.ActualScale = canvas.ActualScale;
                g.RefreshDrawing();
            }
        }

        /// <summary>
        /// The colour of lines and borders; also given to the selected objects.
        /// </summary>
        public Color ObjectColor
        {
            get { return objectColor; }
            set
            {
                objectColor = value;
                Constant_DrawTools.ObjectColor = value;
                ChangeSelected(g =>
                {
                    if (g is GraphicsText || g is GraphicsBlur || g is GraphicsImage || g is GraphicsWatermark || g is GraphicsEraser || g.ObjectColor == value)
                    {
                        return false;
                    }
                    g.ObjectColor = value;
                    return true;
                });
            }
        }

        /// <summary>
        /// The fill of rectangles, ellipses and texts; transparent draws no fill.
        /// </summary>
        public Color ObjectFillColor
        {
            get { return objectFillColor; }
            set
            {
                objectFillColor = value;
                Constant_DrawTools.ObjectFillColor = value;
                ChangeSelected(g =>
                {
                    GraphicsRectangleBase r = g as GraphicsRectangleBase;
                    if (!(g is GraphicsRectangle || g is GraphicsEllipse || g is GraphicsText) || r.ObjectFillColor == value)
                    {
                        return false;
                    }
                    r.ObjectFillColor = value;
                    return true;
                });
                if (textBox != null)
                {
                    textBox.Background = new SolidColorBrush(value);
                }
            }
        }

        public Color ObjectTextColor
        {
            get { return objectTextColor; }
            set
            {
                objectTextColor = value;
                Constant_DrawTools.ObjectTextColor = value;
                ChangeSelected(g =>
                {
                    GraphicsText t = g as GraphicsText;
                    if (t == null || t.TextColor == value)
                    {
                        return false;
                    }
                    t.TextColor = value;
                    return true;
                });
                if (textBox != null)
                {
                    textBox.Foreground = new SolidColorBrush(value);
                }
            }
        }

        /// <summary>
        /// The GIF maker's slide background; the canvas only reports the change.
        /// </summary>
        public Color ObjectBackgroundColor
        {
            get { return objectBackgroundColor; }
            set
            {
                if (objectBackgroundColor != value)
                {
                    objectBackgroundColor = value;
                    if (OnObjectBackgroundColorChanged != null)
                    {
                        OnObjectBackgroundColorChanged(value);
                    }
                }
            }
        }

        public string TextFontFamilyName
        {
            get { return textFontFamilyName; }
            set
            {
                textFontFamilyName = value;
                Constant_DrawTools.TextFontFamilyName = value;
                ChangeSelected(g =>
                {
                    GraphicsText t = g as GraphicsText;
                    if (t == null || t.FontFamilyName == value)
                    {
                        return false;
                    }
                    t.FontFamilyName = value;
                    t.Normalize();
                    return true;
                });
                if (textBox != null)
                {
                    textBox.FontFamily = new FontFamily(value);
                }
            }
        }

        /// <summary>
        /// The text size in points.
        /// </summary>
        public double TextFontSize
        {
            get { return textFontSize; }
            set
            {
                textFontSize = value;
                Constant_DrawTools.TextFontSize = value;
                ChangeSelected(g =>
                {
                    GraphicsText t = g as GraphicsText;
                    if (t == null || t.FontSize == value)
                    {
                        return false;
                    }
                    t.FontSize = value;
                    t.FitToText();
                    return true;
                });
                if (textBox != null)
                {
                    textBox.FontSize = GraphicsText.ToDip(value);
                }
            }
        }

        public double LineWidth
        {
            get { return lineWidth; }
            set
            {
                lineWidth = value;
                ChangeSelected(g =>
                {
                    if (g is GraphicsText || g is GraphicsNumber || g is GraphicsBlur || g is GraphicsImage || g is GraphicsWatermark
                        || g is GraphicsEraser || g.LineWidth == value)
                    {
                        return false;
                    }
                    g.LineWidth = value;
                    return true;
                });
            }
        }

        /// <summary>
        /// Whether shapes get a drop shadow; also given to the selected shapes.
        /// </summary>
        public bool ObjectSetShadow
        {
            get { return objectSetShadow; }
            set
            {
                objectSetShadow = value;
                ChangeSelected(g =>
                {
                    if (!g.CanShadow || g.Shadow == value)
                    {
                        return false;
                    }
                    g.Shadow = value;
                    return true;
                });
            }
        }

        /// <summary>
        /// The size of new eraser strokes.
        /// </summary>
        public double EraserSize { get; set; }

        /// <summary>
        /// The magnifier's scale (100..500, see GraphicsMagnifier); also given to a selected lens.
        /// </summary>
        public double MagnifyingScale
        {
            get { return magnifyingScale; }
            set
            {
                magnifyingScale = value;
                ChangeSelected(g =>
                {
                    GraphicsMagnifier m = g as GraphicsMagnifier;
                    if (m == null || m.MagnifyingScale == value)
                    {
                        return false;
                    }
                    m.MagnifyingScale = value;
                    return true;
                });
            }
        }

        /// <summary>
        /// The number of the crop of the picture the drawing is on (1 = not cropped). Setting it
        /// is an undo step of its own: Undo and Redo give the number back, and the editor shows
        /// that crop.
        /// </summary>
        public int crop
        {
            get { return cropIndex; }
            set
            {
                if (cropIndex != value)
                {
                    undoSteps.Push(new HistoryStep { Crop = cropIndex });
                    redoSteps.Clear();
                    cropIndex = value;
                    setDirty(true);
                }
            }
        }

        public bool IsDirty
        {
            get { return isDirty; }
        }

        public bool CanUndo
        {
            get { return undoSteps.Count > 0; }
        }

        public bool CanRedo
        {
            get { return redoSteps.Count > 0; }
        }

        public bool CanSelectAll
        {
            get { return Items.Any(g => !g.IsSelected); }
        }

        public bool CanUnselectAll
        {
            get { return Selection.Any(); }
        }

        public bool CanDelete
        {
            get { return Selection.Any(); }
        }

        public bool CanMoveToFront
        {
            get { return graphics.Count > 1 && Selection.Any(); }
        }

        public bool CanMoveToBack
        {
            get { return graphics.Count > 1 && Selection.Any(); }
        }

        /// <summary>
        /// The drawn objects, bottom first.
        /// </summary>
        public IEnumerable<GraphicsBase> GraphicsList
        {
            get { return Items.ToList(); }
        }

        /// <summary>
        /// The background picture given to SetImage, at its own size.
        /// </summary>
        public Image baseImage { get; private set; }

        internal BitmapSource BlurSource
        {
            get { return blurredBackground; }
        }

        internal BitmapSource MagnifierSource
        {
            get { return magnifierSource ?? background; }
        }

        /// <summary>
        /// Where the background picture lies on the canvas.
        /// </summary>
        internal Rect ImageRect
        {
            get { return new Rect(imageOffset.X, imageOffset.Y, CanvasWidth, CanvasHeight); }
        }

        private double CanvasWidth
        {
            get { return double.IsNaN(Width) ? ActualWidth : Width; }
        }

        private double CanvasHeight
        {
            get { return double.IsNaN(Height) ? ActualHeight : Height; }
        }

        #endregion

        #region Changes and history

        public void setDirty(bool dirty)
        {
            if (isDirty != dirty)
            {
                isDirty = dirty;
                if (IsDirtyChanged != null)
                {
                    IsDirtyChanged(this, EventArgs.Empty);
                }
            }
        }

        private PropertiesGraphicsBase[] Snapshot()
        {
            return Items.Select(g => g.CreateSerializedObject()).ToArray();
        }

        /// <summary>
        /// Records a change made after the snapshot before was taken.
        /// </summary>
        private void Commit(PropertiesGraphicsBase[] before)
        {
            undoSteps.Push(new HistoryStep { Graphics = before });
            redoSteps.Clear();
            setDirty(true);
        }

        private void ChangeSelected(Func<GraphicsBase, bool> change)
        {
            List<GraphicsBase> selected = Selection.ToList();
            if (selected.Count == 0)
            {
                return;
            }
            PropertiesGraphicsBase[] before = Snapshot();
            bool changed = false;
            foreach (GraphicsBase g in selected)
            {
                if (change(g))
                {
                    g.RefreshDrawing();
                    changed = true;
                }
            }
            if (changed)
            {
                Commit(before);
            }
        }

        public void Undo()
        {
            Step(undoSteps, redoSteps);
        }

        public void Redo()
        {
            Step(redoSteps, undoSteps);
        }

        private void Step(Stack<HistoryStep> from, Stack<HistoryStep> to)
        {
            HideEditText();
            if (from.Count == 0)
            {
                return;
            }
            HistoryStep step = from.Pop();
            if (step.Graphics != null)
            {
                to.Push(new HistoryStep { Graphics = Snapshot() });
                graphics.Clear();
                foreach (PropertiesGraphicsBase properties in step.Graphics)
                {
                    Add(properties.CreateGraphics());
                }
                placedWatermark = null;
            }
            else
            {
                to.Push(new HistoryStep { Crop = cropIndex });
                cropIndex = step.Crop;
            }
            setDirty(true);
            NotifySelectionChanged();
        }

        private void Add(GraphicsBase g)
        {
            g.Owner = this;
            g.ActualScale = ActualScale;
            if (g.Id > lastId)
            {
                lastId = g.Id;
            }
            graphics.Add(g);
            g.RefreshDrawing();
        }

        private static int NewId()
        {
            return ++lastId;
        }

        #endregion

        #region Selection and order

        public void SelectAll()
        {
            foreach (GraphicsBase g in Items)
            {
                g.IsSelected = true;
            }
            NotifySelectionChanged();
        }

        public void UnselectAll()
        {
            foreach (GraphicsBase g in Items)
            {
                g.IsSelected = false;
            }
            NotifySelectionChanged();
        }

        /// <summary>
        /// Deletes the selected objects.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
            {
                return;
            }
            PropertiesGraphicsBase[] before = Snapshot();
            foreach (GraphicsBase g in Selection.ToList())
            {
                graphics.Remove(g);
            }
            Commit(before);
            NotifySelectionChanged();
        }

        /// <summary>
        /// Takes the object with this id off the canvas, as the video editor does when the
        /// playback leaves its time; it is no user change.
        /// </summary>
        public void Delete(int id)
        {
            Remove(GetSelectedTool(id));
        }

        public void DeleteAll()
        {
            if (graphics.Count == 0)
            {
                return;
            }
            PropertiesGraphicsBase[] before = Snapshot();
            graphics.Clear();
            Commit(before);
            NotifySelectionChanged();
        }

        /// <summary>
        /// Takes one object off the canvas without an undo step (the crop rectangle).
        /// </summary>
        public void Remove(GraphicsBase g)
        {
            if (g != null && graphics.Contains(g))
            {
                graphics.Remove(g);
                if (g == cropRectangle)
                {
                    cropRectangle = null;
                    UpdateCropButton();
                }
            }
        }

        /// <summary>
        /// The object with this id, or null.
        /// </summary>
        public GraphicsBase GetSelectedTool(int id)
        {
            return Items.FirstOrDefault(g => g.Id == id);
        }

        public void MoveToFront()
        {
            Reorder(false);
        }

        public void MoveToBack()
        {
            Reorder(true);
        }

        private void Reorder(bool toBack)
        {
            if (!CanMoveToFront)
            {
                return;
            }
            PropertiesGraphicsBase[] before = Snapshot();
            List<GraphicsBase> selected = Selection.ToList();
            List<GraphicsBase> others = Items.Where(g => !g.IsSelected).ToList();
            graphics.Clear();
            foreach (GraphicsBase g in toBack ? selected.Concat(others) : others.Concat(selected))
            {
                graphics.Add(g);
            }
            Commit(before);
        }

        /// <summary>
        /// Tells the editor the scale of a lens that is selected alone, or that none is.
        /// </summary>
        private void NotifySelectionChanged()
        {
            List<GraphicsBase> selected = Selection.ToList();
            GraphicsMagnifier magnifier = selected.Count == 1 ? selected[0] as GraphicsMagnifier : null;
            if (magnifier != notifiedMagnifier)
            {
                notifiedMagnifier = magnifier;
                if (NotifyEditorForMagnifyingScaleChange != null)
                {
                    NotifyEditorForMagnifyingScaleChange(magnifier != null ? magnifier.MagnifyingScale : magnifyingScale, magnifier != null);
                }
            }
        }

        #endregion

        #region Background, clip and drawing

        /// <summary>
        /// The offset of the background picture inside the canvas.
        /// </summary>
        public void SetImage(double left, double top)
        {
            imageOffset = new Point(left, top);
            RefreshEffects();
        }

        /// <summary>
        /// The background picture that blur and magnifier show. The undo history stays.
        /// </summary>
        public void SetImage(BitmapSource bitmap)
        {
            background = bitmap;
            blurredBackground = null;
            if (bitmap != null)
            {
                // A tenth of the size, drawn enlarged, is the blur.
                if (bitmap.PixelWidth >= 20 && bitmap.PixelHeight >= 20)
                {
                    TransformedBitmap small = new TransformedBitmap(bitmap, new ScaleTransform(0.1, 0.1));
                    small.Freeze();
                    blurredBackground = small;
                }
                else
                {
                    blurredBackground = bitmap;
                }
                baseImage.Width = bitmap.Width;
                baseImage.Height = bitmap.Height;
                baseImage.Source = bitmap;
                baseImage.Measure(new Size(bitmap.Width, bitmap.Height));
                baseImage.Arrange(new Rect(0, 0, bitmap.Width, bitmap.Height));
            }
            else
            {
                baseImage.Source = null;
            }
            RefreshEffects();
        }

        /// <summary>
        /// The picture the magnifier enlarges (the editor's current image).
        /// </summary>
        public void OnMagnifyToolSelected(BitmapSource bitmap)
        {
            magnifierSource = bitmap;
            RefreshEffects();
        }

        private void RefreshEffects()
        {
            foreach (GraphicsBase g in Items.Where(g => g is GraphicsBlur || g is GraphicsMagnifier))
            {
                g.RefreshDrawing();
            }
        }

        /// <summary>
        /// Clips the drawing to the canvas.
        /// </summary>
        public void RefreshClip()
        {
            Clip = new RectangleGeometry(new Rect(0, 0, CanvasWidth, CanvasHeight));
        }

        public void RemoveClip()
        {
            Clip = null;
        }

        /// <summary>
        /// Draws every object again (after the picture, size or zoom changed).
        /// </summary>
        public void UpdateState()
        {
            foreach (GraphicsBase g in Items)
            {
                g.ActualScale = ActualScale;
                g.RefreshDrawing();
            }
            UpdateCursor();
            UpdateCropButton();
        }

        /// <summary>
        /// Draws the objects, without selection handles, into drawingContext (print, export).
        /// </summary>
        public void Draw(DrawingContext drawingContext)
        {
            if (Clip != null)
            {
                drawingContext.PushClip(Clip);
            }
            foreach (GraphicsBase g in Items)
            {
                g.Draw(drawingContext);
            }
            if (Clip != null)
            {
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Moves every object by x, y (the tools follow the picture after a crop).
        /// </summary>
        public void SetTools(double x, double y)
        {
            foreach (GraphicsBase g in Items)
            {
                g.Move(x, y);
            }
        }

        #endregion

        #region Watermark

        public bool IsWatermarked
        {
            get { return Items.Any(g => g is GraphicsWatermark); }
        }

        public GraphicsWatermark GetWatermark()
        {
            return Items.OfType<GraphicsWatermark>().FirstOrDefault();
        }

        /// <summary>
        /// Ends placing the watermark: the one just placed is no longer held selected.
        /// </summary>
        public void ResetWatermark()
        {
            if (placedWatermark != null)
            {
                placedWatermark.IsSelected = false;
                placedWatermark = null;
                NotifySelectionChanged();
            }
        }

        /// <summary>
        /// Places the chosen watermark picture (none when image is null). With removeRect the
        /// earlier watermark, at rect, is taken away and the new one takes its place and width;
        /// otherwise it goes to the bottom-right corner of the picture.
        /// </summary>
        public void OnWatermarkToolSelected(string image, bool removeRect, Rect rect)
        {
            PropertiesGraphicsBase[] before = Snapshot();
            bool changed = false;
            if (removeRect)
            {
                foreach (GraphicsWatermark old in Items.OfType<GraphicsWatermark>().Where(w => w.Rectangle == rect).ToList())
                {
                    graphics.Remove(old);
                    changed = true;
                }
            }
            if (!string.IsNullOrEmpty(image))
            {
                BitmapSource source = GraphicsWatermark.LoadImage(image);
                if (source == null || source.Width <= 0)
                {
                    if (NotifyError != null)
                    {
                        NotifyError("The watermark image could not be loaded.");
                    }
                }
                else
                {
                    Rect area = ImageRect;
                    double width = removeRect && rect.Width > 0 ? rect.Width : Math.Min(source.Width, Math.Max(area.Width / 4, 1));
                    double height = width * source.Height / source.Width;
                    Point at = removeRect && rect.Width > 0 ? rect.TopLeft : new Point(area.Right - width - 10, area.Bottom - height - 10);
                    GraphicsWatermark watermark = new GraphicsWatermark { ImagePath = image, Source = source, Id = NewId() };
                    watermark.SetRectangle(new Rect(at, new Size(width, height)));
                    UnselectAll();
                    Add(watermark);
                    watermark.IsSelected = true;
                    placedWatermark = watermark;
                    changed = true;
                }
            }
            if (changed)
            {
                Commit(before);
            }
            NotifySelectionChanged();
        }

        #endregion

        #region Saving and loading

        /// <summary>
        /// All objects in their serialized form.
        /// </summary>
        public string GetGraphicsString()
        {
            return new SerializationHelper(Items).ToXml();
        }

        /// <summary>
        /// The selected objects in their serialized form (for copy), empty when none is selected.
        /// </summary>
        public string GetSelectedGraphicsString()
        {
            return CanDelete ? new SerializationHelper(Selection).ToXml() : string.Empty;
        }

        public void Save(string fileName)
        {
            File.WriteAllText(fileName, GetGraphicsString());
        }

        /// <summary>
        /// Replaces the drawing by the one saved in fileName, on crop number crop of the picture.
        /// </summary>
        public void Load(string fileName, int crop)
        {
            PropertiesGraphicsBase[] items = SerializationHelper.FromXml(File.ReadAllText(fileName));
            Clear();
            foreach (PropertiesGraphicsBase properties in items)
            {
                Add(properties.CreateGraphics());
            }
            cropIndex = crop;
        }

        /// <summary>
        /// Adds the objects saved in fileName that are not on the canvas yet (the video editor's
        /// object of a time span). A non-zero id is given to them; scale is the canvas's scale now,
        /// and objects saved at another scale are fitted to it.
        /// </summary>
        public void LoadTools(string fileName, int id, double scale)
        {
            foreach (PropertiesGraphicsBase properties in SerializationHelper.FromXml(File.ReadAllText(fileName)))
            {
                int newId = id != 0 ? id : properties.Id;
                if (newId != 0 && GetSelectedTool(newId) != null)
                {
                    continue;
                }
                GraphicsBase g = properties.CreateGraphics();
                g.Id = newId != 0 ? newId : NewId();
                if (scale > 0 && !double.IsInfinity(scale) && properties.ActualScale > 0 && scale != properties.ActualScale)
                {
                    g.Zoom(properties.ActualScale / scale);
                }
                Add(g);
            }
        }

        /// <summary>
        /// Pastes copied objects (ToolData.Data), a little offset and selected, with new ids (or
        /// the id given).
        /// </summary>
        public void LoadCopyPasteTool(string data, int id)
        {
            PropertiesGraphicsBase[] items = SerializationHelper.FromXml(data);
            if (items.Length == 0)
            {
                return;
            }
            HideEditText();
            PropertiesGraphicsBase[] before = Snapshot();
            UnselectAll();
            foreach (PropertiesGraphicsBase properties in items)
            {
                GraphicsBase g = properties.CreateGraphics();
                g.Id = id != 0 ? id : NewId();
                g.Move(10, 10);
                Add(g);
                g.IsSelected = true;
            }
            Commit(before);
            NotifySelectionChanged();
        }

        /// <summary>
        /// Adds a picture as an object, centred and fitted into the canvas, selected.
        /// </summary>
        public void AddImageTool(BitmapSource bitmap)
        {
            if (bitmap == null)
            {
                return;
            }
            PropertiesGraphicsBase[] before = Snapshot();
            double factor = 1;
            if (CanvasWidth > 0 && CanvasHeight > 0)
            {
                factor = Math.Min(1, Math.Min(CanvasWidth / bitmap.Width, CanvasHeight / bitmap.Height));
            }
            double width = bitmap.Width * factor;
            double height = bitmap.Height * factor;
            GraphicsImage image = new GraphicsImage { Source = bitmap, Id = NewId(), Shadow = objectSetShadow };
            image.SetRectangle(new Rect(Math.Max((CanvasWidth - width) / 2, 0), Math.Max((CanvasHeight - height) / 2, 0), width, height));
            UnselectAll();
            Add(image);
            image.IsSelected = true;
            Commit(before);
            NotifySelectionChanged();
        }

        /// <summary>
        /// Takes every object off the canvas without an undo step.
        /// </summary>
        public void Clear()
        {
            graphics.Clear();
            placedWatermark = null;
            cropRectangle = null;
            UpdateCropButton();
            NotifySelectionChanged();
        }

        public void Dispose()
        {
            if (textBox != null)
            {
                Children.Remove(textBox);
                textBox = null;
            }
            graphics.Clear();
            undoSteps.Clear();
            redoSteps.Clear();
            background = null;
            blurredBackground = null;
            magnifierSource = null;
            baseImage.Source = null;
            cropButton = null;
        }

        #endregion
    }
}
