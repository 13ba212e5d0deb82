using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// A text written with the Text or TextArrow tool, wrapped to its rectangle's width, on the
    /// fill colour when that is not transparent. FontSize is in points, like the editor's font.
    /// </summary>
    public class GraphicsText : GraphicsRectangleBase
    {
        internal const double Padding = 2;

        public string Text { get; set; }
        public string FontFamilyName { get; set; }
        public double FontSize { get; set; }
        public Color TextColor { get; set; }

        internal static double ToDip(double points)
        {
            return Math.Max(points, 1) * 96 / 72;
        }

        private FormattedText Format(double maxWidth)
        {
            FormattedText text = new FormattedText(Text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(FontFamilyName ?? "Arial"), ToDip(FontSize), new SolidColorBrush(TextColor), PixelsPerDip);
            if (maxWidth > 0)
            {
                text.MaxTextWidth = maxWidth;
            }
            return text;
        }

        /// <summary>
        /// Sizes the rectangle to the text on one line per paragraph.
        /// </summary>
        internal void FitToText()
        {
            FormattedText text = Format(0);
            Right = Left + text.WidthIncludingTrailingWhitespace + 2 * Padding + 1;
            Bottom = Top + text.Height + 2 * Padding;
            RefreshDrawing();
        }

        protected override void DrawContent(DrawingContext dc)
        {
            Rect rect = Rectangle;
            dc.DrawRectangle(BrushOf(ObjectFillColor), null, rect);
            dc.DrawText(Format(Math.Max(rect.Width - 2 * Padding, 1)), new Point(rect.X + Padding, rect.Y + Padding));
        }

        /// <summary>
        /// After a resize the height follows the text wrapped to the new width.
        /// </summary>
        internal override void Normalize()
        {
            SetRectangle(Rectangle);
            Bottom = Top + Format(Math.Max(Rectangle.Width - 2 * Padding, 1)).Height + 2 * Padding;
            RefreshDrawing();
        }

        internal override void Zoom(double factor)
        {
            FontSize *= factor;
            base.Zoom(factor);
        }

        internal override PropertiesGraphicsBase CreateSerializedObject()
        {
            PropertiesGraphicsText properties = new PropertiesGraphicsText
            {
                Left = Left,
                Top = Top,
                Right = Right,
                Bottom = Bottom,
                FillColor = ObjectFillColor.ToString(),
                Text = Text,
                FontFamilyName = FontFamilyName,
                FontSize = FontSize,
                TextColor = TextColor.ToString()
            };
            properties.CopyFrom(this);
            return properties;
        }
    }
}
