using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// The tools of the drawing canvas. The trays parse their button tags with Enum.Parse, so the
    /// names are the tags; the names that callers spell in two ways are one value.
    /// </summary>
    public enum ToolType
    {
        Pointer,
        Rectangle,
        Ellipse,
        Line,
        Arrow,
        PolyLine,
        Polyline = PolyLine,
        Text,
        TextArrow,
        Highlighter,
        Blur,
        Eraser,
        MAGNIFY,
        Magnifier = MAGNIFY,
        Numbering,
        Numering = Numbering,
        Watermark,
        Crop,
        ResizeObject
    }

    /// <summary>
    /// What the trays remember between canvases: the last tool (its tag), the colours and the
    /// font. A new canvas starts with these, and the canvas writes its own changes back.
    /// </summary>
    public static class Constant_DrawTools
    {
        public static string Tooltype = ToolType.Pointer.ToString();
        public static Color ObjectColor = Colors.Red;
        public static Color ObjectFillColor = Colors.Transparent;
        public static Color ObjectTextColor = Colors.Red;
        public static string TextFontFamilyName = "Arial";
        public static double TextFontSize = 12;
    }
}
