using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;

namespace DrawToolsLib
{
    /// <summary>
    /// XmlSerializer writes enum members by name, so renaming one breaks reading saved drawings.
    /// </summary>
    public enum RectangleKind
    {
        Rectangle,
        Ellipse,
        Number,
        Blur,
        Magnifier,
        Image,
        Watermark
    }

    public enum PolyLineKind
    {
        PolyLine,
        Highlighter,
        Eraser
    }

    /// <summary>
    /// The plain serialized form of one drawn object. Colours are kept as "#AARRGGBB" text.
    /// ActualScale is the zoom the object was saved at, so that LoadTools can fit it to a canvas
    /// of another size.
    /// </summary>
    [XmlInclude(typeof(PropertiesGraphicsRectangle))]
    [XmlInclude(typeof(PropertiesGraphicsText))]
    [XmlInclude(typeof(PropertiesGraphicsLine))]
    [XmlInclude(typeof(PropertiesGraphicsPolyLine))]
    public abstract class PropertiesGraphicsBase
    {
        public int Id { get; set; }
        public double LineWidth { get; set; }
        public string ObjectColor { get; set; }
        public bool Shadow { get; set; }
        public double ActualScale { get; set; }

        /// <summary>
        /// A new drawn object with these properties, already drawn.
        /// </summary>
        public GraphicsBase CreateGraphics()
        {
            GraphicsBase graphics = CreateGraphicsObject();
            graphics.Id = Id;
            graphics.LineWidth = LineWidth;
            graphics.ObjectColor = ToColor(ObjectColor);
            graphics.Shadow = Shadow;
            graphics.ActualScale = ActualScale;
            // Drawn only after all shared fields are set, so the first drawing uses them.
            graphics.RefreshDrawing();
            return graphics;
        }

        protected abstract GraphicsBase CreateGraphicsObject();

        internal void CopyFrom(GraphicsBase graphics)
        {
            Id = graphics.Id;
            LineWidth = graphics.LineWidth;
            ObjectColor = graphics.ObjectColor.ToString();
            Shadow = graphics.Shadow;
            ActualScale = graphics.ActualScale;
        }

        protected static Color ToColor(string text)
        {
            // Null or empty text gives Transparent; any other text must be a colour the converter
            // can parse, or it throws.
            return string.IsNullOrEmpty(text) ? Colors.Transparent : (Color)ColorConverter.ConvertFromString(text);
        }
    }

    public class PropertiesGraphicsRectangle : PropertiesGraphicsBase
    {
        private string imageData;

        public RectangleKind Kind { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public string FillColor { get; set; }
        public int Number { get; set; }
        public double MagnifyingScale { get; set; }

        /// <summary>
        /// The watermark's picture: a pack URI or a file path.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// An inserted picture as base-64 PNG, encoded only when the properties are written out.
        /// </summary>
        public string ImageData
        {
            get
            {
                // Encoded once and cached, and only for the Image kind: a watermark is written
                // through Source instead. A value read from XML is kept here for DecodeImage.
                if (imageData == null && Kind == RectangleKind.Image && Image != null)
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(Image));
                    using (MemoryStream stream = new MemoryStream())
                    {
                        encoder.Save(stream);
                        imageData = Convert.ToBase64String(stream.ToArray());
                    }
                }
                return imageData;
            }
            set { imageData = value; }
        }

        /// <summary>
        /// The picture itself while the properties stay in memory (undo), so it is not decoded again.
        /// </summary>
        [XmlIgnore]
        public BitmapSource Image { get; set; }

        protected override GraphicsBase CreateGraphicsObject()
        {
            GraphicsRectangleBase graphics;
            switch (Kind)
            {
                case RectangleKind.Ellipse:
                    graphics = new GraphicsEllipse();
                    break;
                case RectangleKind.Number:
                    graphics = new GraphicsNumber { Number = Number };
                    break;
                case RectangleKind.Blur:
                    graphics = new GraphicsBlur();
                    break;
                case RectangleKind.Magnifier:
                    graphics = new GraphicsMagnifier { MagnifyingScale = MagnifyingScale };
                    break;
                case RectangleKind.Image:
                    // The in-memory picture is reused when present; otherwise it is decoded from
                    // ImageData and may be null.
                    graphics = new GraphicsImage { Source = Image ?? DecodeImage() };
                    break;
                case RectangleKind.Watermark:
                    // Without an in-memory picture the watermark is reloaded from its path, and is
                    // null if that fails.
                    graphics = new GraphicsWatermark { ImagePath = Source, Source = Image ?? GraphicsWatermark.LoadImage(Source) };
                    break;
                default:
                    graphics = new GraphicsRectangle();
                    break;
            }
            graphics.Left = Left;
            graphics.Top = Top;
            graphics.Right = Right;
            graphics.Bottom = Bottom;
            graphics.ObjectFillColor = ToColor(FillColor);
            return graphics;
        }

        private BitmapSource DecodeImage()
        {
            if (string.IsNullOrEmpty(ImageData))
            {
                return null;
            }
            BitmapImage image = new BitmapImage();
            // With OnLoad, decoding finishes in EndInit, so the stream can be disposed right
            // after.
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(ImageData)))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            // Cached, so building again from the same properties does not decode twice.
            Image = image;
            return image;
        }
    }

    public class PropertiesGraphicsText : PropertiesGraphicsBase
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public string FillColor { get; set; }
        public string Text { get; set; }
        public string FontFamilyName { get; set; }
        public double FontSize { get; set; }
        public string TextColor { get; set; }

        protected override GraphicsBase CreateGraphicsObject()
        {
            return new GraphicsText
            {
                Left = Left,
                Top = Top,
                Right = Right,
                Bottom = Bottom,
                ObjectFillColor = ToColor(FillColor),
                Text = Text,
                FontFamilyName = FontFamilyName,
                FontSize = FontSize,
                TextColor = ToColor(TextColor)
            };
        }
    }

    public class PropertiesGraphicsLine : PropertiesGraphicsBase
    {
        public Point Start { get; set; }
        public Point End { get; set; }
        public bool Arrow { get; set; }

        protected override GraphicsBase CreateGraphicsObject()
        {
            GraphicsLine line = Arrow ? new GraphicsArrow() : new GraphicsLine();
            line.Start = Start;
            line.End = End;
            return line;
        }
    }

    public class PropertiesGraphicsPolyLine : PropertiesGraphicsBase
    {
        public PolyLineKind Kind { get; set; }
        public Point[] Points { get; set; }
        public double EraserSize { get; set; }

        protected override GraphicsBase CreateGraphicsObject()
        {
            GraphicsPolyLine line;
            switch (Kind)
            {
                case PolyLineKind.Highlighter:
                    line = new GraphicsHighlighter();
                    break;
                case PolyLineKind.Eraser:
                    line = new GraphicsEraser { EraserSize = EraserSize };
                    break;
                default:
                    line = new GraphicsPolyLine();
                    break;
            }
            // A stroke with no Points in the XML becomes an empty stroke, not null.
            line.SetPoints(Points ?? new Point[0]);
            return line;
        }
    }

    /// <summary>
    /// The serialized drawing: the objects of a canvas (Save, GetGraphicsString) or one object
    /// (the video editor's frame files, and its copies of an object).
    /// </summary>
    public class SerializationHelper
    {
        /// <summary>
        /// The subclasses reach this serializer only through the XmlInclude list on
        /// PropertiesGraphicsBase, so a new subclass must be listed there.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SerializationHelper));

        public SerializationHelper()
        {
            // XmlSerializer needs this constructor; Graphics starts empty, not null.
            Graphics = new PropertiesGraphicsBase[0];
        }

        /// <summary>
        /// Holds the one drawn object given (nothing for any other visual).
        /// </summary>
        public SerializationHelper(Visual visual)
            : this(visual is GraphicsBase ? new[] { (GraphicsBase)visual } : new GraphicsBase[0])
        {
        }

        internal SerializationHelper(IEnumerable<GraphicsBase> graphics)
        {
            // Each object is serialized once, when the helper is built, so later changes to the
            // drawing are not seen.
            Graphics = graphics.Select(g => g.CreateSerializedObject()).ToArray();
        }

        public PropertiesGraphicsBase[] Graphics { get; set; }

        internal string ToXml()
        {
            // The invariant culture keeps numbers the same on every machine.
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (XmlWriter xml = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    Serializer.Serialize(xml, this);
                }
                return writer.ToString();
            }
        }

        internal static PropertiesGraphicsBase[] FromXml(string xml)
        {
            // Blank text means no objects rather than an XmlSerializer exception.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new PropertiesGraphicsBase[0];
            }
            using (StringReader reader = new StringReader(xml))
            {
                SerializationHelper helper = (SerializationHelper)Serializer.Deserialize(reader);
                // Never returns null.
                return helper.Graphics ?? new PropertiesGraphicsBase[0];
            }
        }
    }

    /// <summary>
    /// Copied drawing objects on the clipboard (format "ToolData"): Data is their serialized form.
    /// </summary>
    [Serializable]
    public class ToolData
    {
        public string Data { get; set; }
    }

    /// <summary>
    /// One point of an eraser stroke with the eraser's size, as the editor erases the picture.
    /// </summary>
    public class ToolEraserModel
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Size { get; set; }
    }
}
