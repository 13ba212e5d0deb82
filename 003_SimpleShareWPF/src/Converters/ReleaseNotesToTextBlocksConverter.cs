/*
 * Builds a bulleted list from a fixed block of release notes. The text is split on newlines, and
 * each line becomes a horizontal row that holds a small ellipse and a wrapped text block. The rows
 * stack in a vertical panel. The markup is put together as a string and parsed with XamlReader, so
 * the binding receives a live element tree.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;

namespace SimpleShareWPF.Converters
{
    public class ReleaseNotesToTextBlocksConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string notes = "Try our brand new movie or GIF making tool. Use your already captured images or capture new ones, and turn them into a movie or GIF. Easily add annotations as well.\nYou can now name and tag your captures. This makes it easy to search and find your saved captures when you need them.\nVideos and images are combined into one list, making it easier to search and find your captures.\nThe new numbering tool makes it super easy to capture steps or a sequence in any capture. \nNew templates make capturing faster and easier. Choose from our predefined templates sizes or define your own.\nCropped images are available in the clipboard to make it super easy to use in another tool.\nThe dependency of loopback cable has been removed.\nEnhancements to allow TinyTake to work better on high-resolution monitors.\nNew tools to annotate using numbered steps, magnify, watermark and app info have been added. \nOur systems have been upgraded to the latest technology to make TinyTake perform the best for you.";
            // Each line becomes one row, so the ten lines give ten rows.
            string[] releasenotes = notes.Split('\n');
            string releaseNotesString = null;
         
            // This panel is the root element, so it carries the presentation namespace that
            // XamlReader needs to resolve element names.
            releaseNotesString = "<StackPanel Orientation=\"Vertical\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" ScrollViewer.HorizontalScrollBarVisibility=\"Auto\" ScrollViewer.VerticalScrollBarVisibility = \"Auto\" > ";
            foreach (string note in releasenotes)
            {

                 releaseNotesString +="<StackPanel Orientation=\"Horizontal\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" ScrollViewer.HorizontalScrollBarVisibility=\"Auto\" ScrollViewer.VerticalScrollBarVisibility = \"Auto\" > ";
                 // The 7-pixel top margin lines the 4x4 bullet up with the first line of size-14
                 // text when a note wraps.
                 releaseNotesString += string.Format("<Ellipse xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Height=\"4\" Width=\"4\" Fill=\"Black\" VerticalAlignment=\"Top\" Margin=\"0,7,0,0\"/>");
                // Notes go in without escaping, so no note may contain a double quote, '<' or '&'.
                // The fixed 460 width is what lets TextWrapping break long notes.
                releaseNotesString += string.Format("<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" VerticalAlignment=\"Center\" FontSize=\"14\" TextWrapping=\"Wrap\" Margin=\"5,0,0,0\" Text=\"{0}\" Width=\"460\"></TextBlock>",note);
                
                releaseNotesString +="</StackPanel>";
            }
            releaseNotesString += "</StackPanel>";
         

            using (StringReader stringReader = new StringReader(releaseNotesString))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    // Load reads the whole string before the readers are disposed.
                    return XamlReader.Load(xmlReader);
                }
            }
        }

        /// <summary>
        /// Conversion is one-way, and converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
