using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DrawToolsLib;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Font and size of the text tool, for the canvas it is opened on; OK also stores them as the
    /// editor's defaults.
    /// </summary>
    public partial class MS_TextInputDialog : Window
    {
        private readonly DrawingCanvas drawingCanvas;

        public MS_TextInputDialog(DrawingCanvas drawingCanvas)
        {
            InitializeComponent();
            this.drawingCanvas = drawingCanvas;
            // The dialog is owned by the window that holds the canvas.
            Owner = Window.GetWindow(drawingCanvas);
            comboFonts.ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList();
            // This is null when the canvas font is not installed. OK then does nothing until a
            // font is picked.
            comboFonts.SelectedItem = comboFonts.Items.Cast<FontFamily>().FirstOrDefault(f => f.Source == drawingCanvas.TextFontFamilyName);
            // Convert.ToInt32 rounds half to even, so 10.5 shows as 10 and 11.5 as 12.
            textFontSize.Text = Convert.ToInt32(drawingCanvas.TextFontSize).ToString();
        }

        /// <summary>
        /// A size that is not a whole number from 1 to 72 keeps the dialog open.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int size;
                FontFamily font = comboFonts.SelectedItem as FontFamily;
                // Invalid input returns without any message.
                if (font == null || !int.TryParse(textFontSize.Text, out size) || size < 1 || size > 72)
                {
                    return;
                }
                // Sets the open canvas, the draw tools' defaults and the stored config, so later
                // canvases start with this font.
                drawingCanvas.TextFontFamilyName = font.Source;
                drawingCanvas.TextFontSize = size;
                Constant_DrawTools.TextFontFamilyName = font.Source;
                Constant_DrawTools.TextFontSize = size;

                AppConfig appConfig = AppConfig.GetInstance();
                appConfig.Editor_Font = new System.Drawing.Font(font.Source, size, System.Drawing.FontStyle.Regular);
                appConfig.TextSize = size;
                appConfig.Store();
                Close();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_TextInputDialog OK_Click ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
