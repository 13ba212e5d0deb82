/*
 * Renders bound text as XAML, with each non-overlapping, case-insensitive occurrence of a search
 * string highlighted. Matches are first wrapped in plain-text markers, and then the text is
 * XML-escaped. After that the markers are swapped for Run elements styled by the highlight
 * resource, and XamlReader parses the result. With the parameter "tags", the text is split on
 * commas into text blocks inside a wrap panel behind a tag icon; otherwise it becomes one wrapping
 * text block. Failures are logged and yield null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.Converters
{
    [ValueConversion(typeof(string[]), typeof(object))]
    public sealed class StringToXamlConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The converter expects two bound values, the text and then the search string; any
                // other count yields null.
                if (value != null && value.Length != 2) return null;
                string text = value[0] as string;
                string matchSearchParam = value[1] as string;
                string param = parameter as string;

                // Null or empty text skips rendering and falls through to return null.
                if (!string.IsNullOrEmpty(text))
                {
                    text = MarkMatchedString(text, matchSearchParam);
                    string xaml = null;

                    if (!string.IsNullOrEmpty(param) && param.Equals("tags", StringComparison.InvariantCultureIgnoreCase))
                    {
                        xaml = "<WrapPanel xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
                        xaml += "<Image Width=\"12\" Height=\"12\" Margin=\"0,0,5,0\" Source=\"/SimpleShare(WPF);component/icons/Common/tag_grey.png\" VerticalAlignment=\"Bottom\"/>";
                        // Marking happens before this split. A match that spans a comma leaves its
                        // start marker in one tag and its end marker in the next, and the
                        // unbalanced Run tags make parsing throw, so null is returned.
                        string[] tags = text.Split(',');

                        for (int i = 0; i < tags.Length; i++)
                        {
                            // Escaping comes before marker replacement, so user characters such as
                            // '<' and '&' become entities while the inserted Run tags stay markup.
                            // The markers use only characters that Escape leaves untouched.
                            string tag = SecurityElement.Escape(tags[i]);
                            string tagXaml = "<Run Text=\" \" />";
                            tagXaml += tag.Replace("|~S~|", "<Run Style=\"{DynamicResource highlight}\">");
                            tagXaml = tagXaml.Replace("|~E~|", "</Run>");

                            if (i < tags.Length - 1)
                            {
                                xaml += string.Format("<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" VerticalAlignment=\"Bottom\" TextWrapping=\"Wrap\" Margin=\"0\">{0}</TextBlock>", tagXaml + ",  ");
                            }
                            else
                            {
                                xaml += string.Format("<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" VerticalAlignment=\"Bottom\" TextWrapping=\"Wrap\" Margin=\"0\">{0}</TextBlock>", tagXaml);
                            }

                        }
                        xaml += "</WrapPanel>";

                    }
                    else
                    {
                        string escapedText = SecurityElement.Escape(text);
                        string xamlText = escapedText.Replace("|~S~|", "<Run Style=\"{DynamicResource highlight}\">");
                        xamlText = xamlText.Replace("|~E~|", "</Run>");

                        xaml = string.Format("<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" TextWrapping=\"Wrap\">{0}</TextBlock>", xamlText);
                    }


                    using (StringReader stringReader = new StringReader(xaml))
                    {
                        using (XmlReader xmlReader = XmlReader.Create(stringReader))
                        {
                            // The highlight style is a DynamicResource, so it resolves once the
                            // parsed element joins a tree that defines that resource.
                            return XamlReader.Load(xmlReader);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so the binding target simply receives null.
                Utilityhelper.WriteToLogFile("Highlight search string :" + e.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }

        /// <summary>
        /// Wraps each match of the search string in highlight markers.
        /// </summary>
        /// <param name="text">Where text to search</param>
        /// <param name="searchParam">what to search</param>
        /// <returns>text with the matches marked</returns>
        private string MarkMatchedString(string text, string searchParam)
        {
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(searchParam))
            {
                // Escaping the search string makes it match literally, so characters such as '.'
                // or '*' are not regex operators.
                Regex rx = new Regex(Regex.Escape(searchParam), RegexOptions.IgnoreCase);
                MatchCollection matches = rx.Matches(text);
                for (int c = 0; c < matches.Count; c++)
                {
                    string foundText = matches[c].Groups[0].Value;
                    int result = matches[c].Groups[0].Index;
                    // Match indexes refer to the unmarked text, and each earlier match has added
                    // ten marker characters. For 'abab' searched with 'ab', the matches at 0 and 2
                    // give start markers at 0 and 12 and end markers at 7 and 19. The result is
                    // '|~S~|ab|~E~||~S~|ab|~E~|'.
                    text = text.Insert((result + c * 10), "|~S~|"); //10 chars included by start and end tag
                    text = text.Insert((result + foundText.Length + 5 + c * 10), "|~E~|");
                }
            }

            return text;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
