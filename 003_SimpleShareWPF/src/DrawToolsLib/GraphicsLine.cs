using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// A straight line from Start to End; its two ends are its handles.
    /// </summary>
    public class GraphicsLine : GraphicsBase
    {
        public Point Start { get; set; }
        public Point End { get; set; }

        protected override void DrawContent(DrawingContext dc)
        {
            dc.DrawLine(PenOf(ObjectColor, LineWidth), Start, End);
        }

        internal override Rect TrackerRect
        {
            // There is no tracker rectangle: a line is edited only through its two end handles.
            get { return Rect.Empty; }
        }

        internal override int HandleCount
        {
            get { return 2; }
        }

        internal override Point GetHandle(int handle)
        {
            // Handle 1 is Start, and any other number, even one out of range, gives End.
            return handle == 1 ? Start : End;
        }

        internal override void MoveHandleTo(Point point, int handle)
        {
            if (handle == 1)
            {
                Start = point;
            }
            else
            {
                End = point;
            }
            RefreshDrawing();
        }

        internal override void Move(double deltaX, double deltaY)
        {
            Start = new Point(Start.X + deltaX, Start.Y + deltaY);
            End = new Point(End.X + deltaX, End.Y + deltaY);
            RefreshDrawing();
        }

        internal override void Zoom(double factor)
        {
            Start = new Point(Start.X * factor, Start.Y * factor);
            End = new Point(End.X * factor, End.Y * factor);
            RefreshDrawing();
        }

        internal override bool IsTooSmall
        {
            // Measured between the ends, so a click with no drag (length 0) is too small.
            get { return (End - Start).Length < 3; }
        }

        protected override Geometry HitGeometry
        {
            get { return new LineGeometry(Start, End); }
        }

        protected override bool HitFill
        {
            get { return false; }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            // The arrow shares PropertiesGraphicsLine with the plain line; this flag is how
            // CreateGraphicsObject knows to build a GraphicsArrow again.
            PropertiesGraphicsLine properties = new PropertiesGraphicsLine { Start = Start, End = End, Arrow = this is GraphicsArrow };
            properties.CopyFrom(this);
            return properties;
        }
    }

    /// <summary>
    /// A line with a filled arrow head at End.
    /// </summary>
    public class GraphicsArrow : GraphicsLine
    {
        protected override void DrawContent(DrawingContext dc)
        {
            Vector direction = End - Start;
            double length = direction.Length;
            // Under half a unit the direction cannot be normalised usefully, and at length 0 it
            // would divide by zero, so nothing is drawn.
            if (length < 0.5)
            {
                return;
            }
            direction /= length;
            // The head is at least 10 long and at least 4 line widths, but never longer than the
            // line. LineWidth 2 gives 10 and LineWidth 5 gives 20; a 12-long line caps it at 12.
            double headLength = Math.Min(Math.Max(10, LineWidth * 4), length);
            // Half the base width is 0.4 of the head length, so the head is 0.8 as wide as it is
            // long.
            Vector across = new Vector(-direction.Y, direction.X) * headLength * 0.4;
            Point headBase = End - direction * headLength;
            // The shaft runs past the head base by up to LineWidth, so no gap shows, but it stops
            // short of the tip, where the wide pen would stick out past the point.
            dc.DrawLine(PenOf(ObjectColor, LineWidth), Start, headBase + direction * Math.Min(LineWidth, headLength / 2));
            StreamGeometry head = new StreamGeometry();
            using (StreamGeometryContext context = head.Open())
            {
                context.BeginFigure(End, true, true);
                context.LineTo(headBase + across, true, true);
                context.LineTo(headBase - across, true, true);
            }
            head.Freeze();
            dc.DrawGeometry(BrushOf(ObjectColor), null, head);
        }
    }

    /// <summary>
    /// A free-hand line through Points (Pencil).
    /// </summary>
    public class GraphicsPolyLine : GraphicsBase
    {
        private readonly List<Point> points = new List<Point>();

        public Point[] GetPoints()
        {
            // This is a copy, so callers cannot change the stroke through it.
            return points.ToArray();
        }

        internal void AddPoint(Point point)
        {
            points.Add(point);
            RefreshDrawing();
        }

        /// <summary>
        /// This does not redraw; Move, Zoom and CreateGraphics call RefreshDrawing themselves.
        /// </summary>
        internal void SetPoints(IEnumerable<Point> newPoints)
        {
            points.Clear();
            points.AddRange(newPoints);
        }

        protected virtual Pen StrokePen
        {
            get { return PenOf(ObjectColor, LineWidth); }
        }

        protected override void DrawContent(DrawingContext dc)
        {
            if (points.Count == 1)
            {
                // A one-point figure has no segment to stroke; a zero-length line lets a click
                // still leave a mark where the pen's caps draw one.
                dc.DrawLine(StrokePen, points[0], points[0]);
            }
            else if (points.Count > 1)
            {
                dc.DrawGeometry(null, StrokePen, HitGeometry);
            }
        }

        protected override Geometry HitGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                if (points.Count > 0)
                {
                    using (StreamGeometryContext context = geometry.Open())
                    {
                        // The figure is open and not filled, so the stroke never closes into a
                        // shape.
                        context.BeginFigure(points[0], false, false);
                        context.PolyLineTo(points.Skip(1).ToList(), true, true);
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }

        protected override bool HitFill
        {
            get { return false; }
        }

        internal override Rect TrackerRect
        {
            get { return points.Count == 0 ? Rect.Empty : HitGeometry.Bounds; }
        }

        internal override void Move(double deltaX, double deltaY)
        {
            // ToList first: SetPoints clears the list before adding, so a lazy query over points
            // would read the cleared list.
            SetPoints(points.Select(p => new Point(p.X + deltaX, p.Y + deltaY)).ToList());
            RefreshDrawing();
        }

        internal override void Zoom(double factor)
        {
            SetPoints(points.Select(p => new Point(p.X * factor, p.Y * factor)).ToList());
            RefreshDrawing();
        }

        internal override bool IsTooSmall
        {
            // A pencil stroke needs two points, though GraphicsEraser accepts one.
            get { return points.Count < 2; }
        }

        protected PropertiesGraphicsPolyLine Serialize(PolyLineKind kind)
        {
            PropertiesGraphicsPolyLine properties = new PropertiesGraphicsPolyLine { Kind = kind, Points = GetPoints() };
            properties.CopyFrom(this);
            return properties;
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            return Serialize(PolyLineKind.PolyLine);
        }
    }

    /// <summary>
    /// A free-hand marker stroke: wide and see-through in the object colour.
    /// </summary>
    public class GraphicsHighlighter : GraphicsPolyLine
    {
        protected override Pen StrokePen
        {
            get
            {
                // The alpha of 0x66 (about 40%) keeps the picture visible under the marker. The
                // pen is HitThickness wide, so the drawn band is the band that hits.
                Pen pen = new Pen(new SolidColorBrush(Color.FromArgb(0x66, ObjectColor.R, ObjectColor.G, ObjectColor.B)), HitThickness);
                pen.StartLineCap = PenLineCap.Square;
                pen.EndLineCap = PenLineCap.Square;
                pen.LineJoin = PenLineJoin.Round;
                pen.Freeze();
                return pen;
            }
        }

        protected override double HitThickness
        {
            // For example, LineWidth 3 gives 20.
            get { return LineWidth * 4 + 8; }
        }

        internal override bool CanShadow
        {
            get { return false; }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            return Serialize(PolyLineKind.Highlighter);
        }
    }

    /// <summary>
    /// An eraser stroke: paints the picture white along its points, EraserSize wide, as
    /// ImageHelpers.Rubber does on a bitmap.
    /// </summary>
    public class GraphicsEraser : GraphicsPolyLine
    {
        public double EraserSize { get; set; }

        protected override Pen StrokePen
        {
            get
            {
                // At least 1 wide, so an EraserSize of 0 still paints.
                Pen pen = new Pen(Brushes.White, Math.Max(EraserSize, 1));
                pen.StartLineCap = PenLineCap.Square;
                pen.EndLineCap = PenLineCap.Square;
                pen.LineJoin = PenLineJoin.Bevel;
                pen.Freeze();
                return pen;
            }
        }

        protected override double HitThickness
        {
            get { return EraserSize; }
        }

        internal override void Zoom(double factor)
        {
            // The size scales with the points, so the erased band keeps its width relative to the
            // picture.
            EraserSize *= factor;
            base.Zoom(factor);
        }

        internal override bool IsTooSmall
        {
            // Unlike the pencil, a single click erases, so one point is enough.
            get { return GetPoints().Length == 0; }
        }

        internal override bool CanShadow
        {
            get { return false; }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            PropertiesGraphicsPolyLine properties = Serialize(PolyLineKind.Eraser);
            properties.EraserSize = EraserSize;
            return properties;
        }
    }
}
