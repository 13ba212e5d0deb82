using System;
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// One object drawn on the canvas. It is a DrawingVisual that draws itself and is hit, moved
    /// and resized in canvas units. ActualScale is the zoom the canvas is shown at, so that the
    /// selection handles and the hit tolerance keep their size on screen.
    /// </summary>
    public abstract class GraphicsBase : DrawingVisual
    {
        private const double HandleSize = 8;
        private const double ShadowOffset = 3;
        private static readonly Brush ShadowBrush = Frozen(new SolidColorBrush(Color.FromArgb(0x60, 0, 0, 0)));
        private static readonly Brush TrackerBrush = Frozen(new SolidColorBrush(Color.FromRgb(0x1E, 0x90, 0xFF)));
        private bool isSelected;
        private double actualScale = 1;

        public int Id { get; set; }
        public double LineWidth { get; set; }
        public Color ObjectColor { get; set; }
        public bool Shadow { get; set; }

        public double ActualScale
        {
            get { return actualScale; }
            set { actualScale = value > 0 ? value : 1; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// The canvas the object is on; effects read the background image from it.
        /// </summary>
        internal DrawingCanvas Owner { get; set; }

        protected double HandleRadius
        {
            get { return HandleSize / 2 / actualScale; }
        }

        /// <summary>
        /// Draws the object again into its own visual, with the tracker when it is selected.
        /// </summary>
        public void RefreshDrawing()
        {
            using (DrawingContext dc = RenderOpen())
            {
                Draw(dc);
                if (IsSelected)
                {
                    DrawTracker(dc);
                }
            }
        }

        /// <summary>
        /// Draws the object (and its shadow) into any drawing context, without the tracker.
        /// </summary>
        public void Draw(DrawingContext dc)
        {
            DrawingGroup content = new DrawingGroup();
            using (DrawingContext c = content.Open())
            {
                DrawContent(c);
            }
            Rect bounds = content.Bounds;
            if (Shadow && !bounds.IsEmpty)
            {
                // The content is used as the opacity mask of a dark rectangle: a silhouette of the
                // shape, offset down and right.
                dc.PushTransform(new TranslateTransform(ShadowOffset, ShadowOffset));
                dc.PushOpacityMask(new DrawingBrush(content));
                dc.DrawRectangle(ShadowBrush, null, bounds);
                dc.Pop();
                dc.Pop();
            }
            dc.DrawDrawing(content);
        }

        protected abstract void DrawContent(DrawingContext dc);

        /// <summary>
        /// The outline drawn around a selected object; empty for objects shown by handles only.
        /// </summary>
        internal abstract Rect TrackerRect { get; }

        internal virtual int HandleCount
        {
            get { return 0; }
        }

        internal virtual Point GetHandle(int handle)
        {
            return new Point();
        }

        internal virtual void MoveHandleTo(Point point, int handle)
        {
        }

        internal abstract void Move(double deltaX, double deltaY);

        /// <summary>
        /// Multiplies the object's coordinates (and sizes) by factor, around the canvas origin.
        /// </summary>
        internal abstract void Zoom(double factor);

        internal virtual void Normalize()
        {
        }

        internal abstract bool IsTooSmall { get; }

        /// <summary>
        /// False for objects that show the picture itself (blur, magnifier, images, eraser).
        /// </summary>
        internal virtual bool CanShadow
        {
            get { return true; }
        }

        protected abstract Geometry HitGeometry { get; }

        protected virtual bool HitFill
        {
            get { return true; }
        }

        protected virtual double HitThickness
        {
            get { return LineWidth; }
        }

        internal bool Contains(Point point)
        {
            Geometry geometry = HitGeometry;
            if (HitFill && geometry.FillContains(point))
            {
                return true;
            }
            Pen pen = new Pen(Brushes.Black, Math.Max(HitThickness, 1) + 2 * HandleRadius);
            return geometry.StrokeContains(pen, point);
        }

        internal bool IntersectsWith(Rect rect)
        {
            return rect.IntersectsWith(HitGeometry.Bounds);
        }

        /// <summary>
        /// The number of the handle under point (1..HandleCount), or 0.
        /// </summary>
        internal int HitTestHandle(Point point)
        {
            for (int i = 1; i <= HandleCount; i++)
            {
                if ((GetHandle(i) - point).Length <= HandleRadius * 1.5)
                {
                    return i;
                }
            }
            return 0;
        }

        private void DrawTracker(DrawingContext dc)
        {
            Pen pen = new Pen(TrackerBrush, 1 / actualScale);
            Rect tracker = TrackerRect;
            if (!tracker.IsEmpty)
            {
                Pen dashed = pen.Clone();
                dashed.DashStyle = DashStyles.Dash;
                dc.DrawRectangle(null, dashed, tracker);
            }
            double r = HandleRadius;
            for (int i = 1; i <= HandleCount; i++)
            {
                Point p = GetHandle(i);
                dc.DrawRectangle(Brushes.White, pen, new Rect(p.X - r, p.Y - r, 2 * r, 2 * r));
            }
        }

        /// <summary>
        /// The plain serializable form of the object.
        /// </summary>
        internal abstract PropertiesGraphicsBase CreateSerializedObject();

        protected static Brush BrushOf(Color color)
        {
            return color.A == 0 ? null : Frozen(new SolidColorBrush(color));
        }

        protected Pen PenOf(Color color, double width)
        {
            Pen pen = new Pen(new SolidColorBrush(color), Math.Max(width, 0.5));
            pen.StartLineCap = PenLineCap.Round;
            pen.EndLineCap = PenLineCap.Round;
            pen.LineJoin = PenLineJoin.Round;
            pen.Freeze();
            return pen;
        }

        protected double PixelsPerDip
        {
            get { return VisualTreeHelper.GetDpi(this).PixelsPerDip; }
        }

        private static Brush Frozen(SolidColorBrush brush)
        {
            brush.Freeze();
            return brush;
        }
    }
}
