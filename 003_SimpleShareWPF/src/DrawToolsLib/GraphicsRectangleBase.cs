using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SimpleShareWPF.Helpers;

namespace DrawToolsLib
{
    /// <summary>
    /// An object placed by a rectangle: eight handles resize it. Left/Top/Right/Bottom are the
    /// corners as drawn, so Right may be left of Left until the object is normalized.
    /// </summary>
    public abstract class GraphicsRectangleBase : GraphicsBase
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public Color ObjectFillColor { get; set; }

        public Rect Rectangle
        {
            // Rect built from two points orders them, so this is always normalised. Left 50 with
            // Right 10 gives X 10 and Width 40.
            get { return new Rect(new Point(Left, Top), new Point(Right, Bottom)); }
        }

        internal void SetRectangle(Rect rect)
        {
            Left = rect.Left;
            Top = rect.Top;
            Right = rect.Right;
            Bottom = rect.Bottom;
        }

        internal override Rect TrackerRect
        {
            get { return Rectangle; }
        }

        internal override int HandleCount
        {
            get { return 8; }
        }

        /// <summary>
        /// Handles run clockwise from the top-left corner: 1 top-left, 2 top, 3 top-right,
        /// 4 right, 5 bottom-right, 6 bottom, 7 bottom-left, 8 left.
        /// </summary>
        internal override Point GetHandle(int handle)
        {
            double centerX = (Left + Right) / 2;
            double centerY = (Top + Bottom) / 2;
            switch (handle)
            {
                case 1: return new Point(Left, Top);
                case 2: return new Point(centerX, Top);
                case 3: return new Point(Right, Top);
                case 4: return new Point(Right, centerY);
                case 5: return new Point(Right, Bottom);
                case 6: return new Point(centerX, Bottom);
                case 7: return new Point(Left, Bottom);
                // Handle 8 and any unknown number give the left middle.
                default: return new Point(Left, centerY);
            }
        }

        internal override void MoveHandleTo(Point point, int handle)
        {
            // Each handle moves only the edges it lies on: corners move two, sides one. Dragging
            // past the opposite edge can leave Right left of Left until Normalize.
            if (handle == 1 || handle == 7 || handle == 8)
            {
                Left = point.X;
            }
            if (handle == 3 || handle == 4 || handle == 5)
            {
                Right = point.X;
            }
            if (handle == 1 || handle == 2 || handle == 3)
            {
                Top = point.Y;
            }
            if (handle == 5 || handle == 6 || handle == 7)
            {
                Bottom = point.Y;
            }
            RefreshDrawing();
        }

        internal override void Move(double deltaX, double deltaY)
        {
            Left += deltaX;
            Right += deltaX;
            Top += deltaY;
            Bottom += deltaY;
            RefreshDrawing();
        }

        internal override void Zoom(double factor)
        {
            // This scales about the canvas origin, not the object's centre, so the position scales
            // too.
            Left *= factor;
            Right *= factor;
            Top *= factor;
            Bottom *= factor;
            RefreshDrawing();
        }

        internal override void Normalize()
        {
            // Writing back the ordered Rectangle makes Left <= Right and Top <= Bottom.
            SetRectangle(Rectangle);
            RefreshDrawing();
        }

        internal override bool IsTooSmall
        {
            // Uses the ordered size, so a rectangle drawn right-to-left is judged the same way.
            get { return Rectangle.Width < 3 || Rectangle.Height < 3; }
        }

        protected override Geometry HitGeometry
        {
            get { return new RectangleGeometry(Rectangle); }
        }

        protected PropertiesGraphicsRectangle Serialize(RectangleKind kind)
        {
            PropertiesGraphicsRectangle properties = new PropertiesGraphicsRectangle
            {
                Kind = kind,
                Left = Left,
                Top = Top,
                Right = Right,
                Bottom = Bottom,
                FillColor = ObjectFillColor.ToString()
            };
            properties.CopyFrom(this);
            return properties;
        }
    }

    public class GraphicsRectangle : GraphicsRectangleBase
    {
        protected override void DrawContent(DrawingContext dc)
        {
            dc.DrawRectangle(BrushOf(ObjectFillColor), PenOf(ObjectColor, LineWidth), Rectangle);
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            return Serialize(RectangleKind.Rectangle);
        }
    }

    public class GraphicsEllipse : GraphicsRectangleBase
    {
        protected override void DrawContent(DrawingContext dc)
        {
            dc.DrawGeometry(BrushOf(ObjectFillColor), PenOf(ObjectColor, LineWidth), HitGeometry);
        }

        protected override Geometry HitGeometry
        {
            get { return new EllipseGeometry(Rectangle); }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            return Serialize(RectangleKind.Ellipse);
        }
    }

    /// <summary>
    /// A numbered disc (Numbering tool): the number is written in black or white, whichever
    /// reads better on the disc's colour.
    /// </summary>
    public class GraphicsNumber : GraphicsRectangleBase
    {
        public int Number { get; set; }

        protected override void DrawContent(DrawingContext dc)
        {
            Rect rect = Rectangle;
            dc.DrawEllipse(BrushOf(ObjectColor), null, new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2), rect.Width / 2, rect.Height / 2);
            // Weighted brightness on a 0..255 scale. Yellow (255,255,0) gives about 226, so black
            // text; blue (0,0,255) gives about 29, so white text.
            double luminance = 0.299 * ObjectColor.R + 0.587 * ObjectColor.G + 0.114 * ObjectColor.B;
            FormattedText text = new FormattedText(Number.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal),
                Math.Max(rect.Height * 0.55, 1), luminance > 150 ? Brushes.Black : Brushes.White, PixelsPerDip);
            // Centred using the measured size of the text, not the font size.
            dc.DrawText(text, new Point(rect.X + (rect.Width - text.Width) / 2, rect.Y + (rect.Height - text.Height) / 2));
        }

        protected override Geometry HitGeometry
        {
            get { return new EllipseGeometry(Rectangle); }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            PropertiesGraphicsRectangle properties = Serialize(RectangleKind.Number);
            properties.Number = Number;
            return properties;
        }
    }

    /// <summary>
    /// Blurs the background picture inside its rectangle: a much smaller copy of the picture,
    /// drawn enlarged, clipped to the rectangle. Without a picture it covers the area frosted.
    /// </summary>
    public class GraphicsBlur : GraphicsRectangleBase
    {
        private static readonly Brush FrostBrush = BrushOf(Color.FromArgb(0xE0, 0xC8, 0xC8, 0xC8));

        public GraphicsBlur()
        {
            // Smooth scaling is what makes the enlarged small copy look blurred; a blocky scaling
            // mode would show squares instead.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
        }

        protected override void DrawContent(DrawingContext dc)
        {
            BitmapSource source = Owner == null ? null : Owner.BlurSource;
            if (source != null)
            {
                dc.PushClip(new RectangleGeometry(Rectangle));
                // The whole picture is drawn at the picture's own place, so the blurred pixels
                // line up with the picture under the clip.
                dc.DrawImage(source, Owner.ImageRect);
                dc.Pop();
            }
            else
            {
                dc.DrawRectangle(FrostBrush, null, Rectangle);
            }
        }

        internal override bool CanShadow
        {
            get { return false; }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            return Serialize(RectangleKind.Blur);
        }
    }

    /// <summary>
    /// A round lens that shows the picture under its centre enlarged. MagnifyingScale is the
    /// tray's 100..500: the lens enlarges 1 + MagnifyingScale / 100 times (2x to 6x).
    /// </summary>
    public class GraphicsMagnifier : GraphicsRectangleBase
    {
        private static readonly Brush LensBrush = BrushOf(Color.FromArgb(0x40, 0xFF, 0xFF, 0xFF));

        public double MagnifyingScale { get; set; }

        protected override void DrawContent(DrawingContext dc)
        {
            Rect rect = Rectangle;
            Geometry lens = HitGeometry;
            BitmapSource source = Owner == null ? null : Owner.MagnifierSource;
            if (source != null)
            {
                Rect image = Owner.ImageRect;
                // MagnifyingScale 100 gives 2x and 500 gives 6x.
                double factor = 1 + MagnifyingScale / 100;
                Point center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                // Scales the image rectangle about the lens centre, so the point under the centre
                // stays put. With centre X 100, image X 0 and factor 2, X becomes -100 and the
                // width doubles.
                Rect zoomed = new Rect(center.X + (image.X - center.X) * factor, center.Y + (image.Y - center.Y) * factor,
                    image.Width * factor, image.Height * factor);
                dc.PushClip(lens);
                dc.DrawImage(source, zoomed);
                dc.Pop();
            }
            else
            {
                dc.DrawGeometry(LensBrush, null, lens);
            }
            // The rim is drawn after the clip is popped, so it sits whole on top of the picture.
            dc.DrawGeometry(null, PenOf(ObjectColor, LineWidth), lens);
        }

        protected override Geometry HitGeometry
        {
            get { return new EllipseGeometry(Rectangle); }
        }

        internal override bool CanShadow
        {
            get { return false; }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            PropertiesGraphicsRectangle properties = Serialize(RectangleKind.Magnifier);
            properties.MagnifyingScale = MagnifyingScale;
            return properties;
        }
    }

    /// <summary>
    /// A picture placed on the canvas (pasted or inserted).
    /// </summary>
    public class GraphicsImage : GraphicsRectangleBase
    {
        public BitmapSource Source { get; set; }

        protected override void DrawContent(DrawingContext dc)
        {
            if (Source != null)
            {
                dc.DrawImage(Source, Rectangle);
            }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            PropertiesGraphicsRectangle properties = Serialize(RectangleKind.Image);
            properties.Image = Source;
            return properties;
        }
    }

    /// <summary>
    /// The watermark: the picture chosen in the watermark selector (a pack URI or a file),
    /// drawn half transparent.
    /// </summary>
    public class GraphicsWatermark : GraphicsRectangleBase
    {
        public string ImagePath { get; set; }
        public BitmapSource Source { get; set; }

        /// <summary>
        /// The picture at path, or null when it cannot be read.
        /// </summary>
        internal static BitmapSource LoadImage(string path)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole file in EndInit, so read errors surface inside this try
                // and the file is not kept open.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GraphicsWatermark.LoadImage ex=" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }

        protected override void DrawContent(DrawingContext dc)
        {
            if (Source != null)
            {
                // Drawn at 60% opacity.
                dc.PushOpacity(0.6);
                dc.DrawImage(Source, Rectangle);
                dc.Pop();
            }
        }

        internal override bool CanShadow
        {
            get { return false; }
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            PropertiesGraphicsRectangle properties = Serialize(RectangleKind.Watermark);
            // The path is what is written to XML; the picture lets undo rebuild the watermark
            // without loading it again.
            properties.Source = ImagePath;
            properties.Image = Source;
            return properties;
        }
    }
}
