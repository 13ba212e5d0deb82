using System.Windows;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Asks for a custom output size of the slideshow; both sizes stay null when it is cancelled.
    /// </summary>
    public partial class GetCustomResolutionWindow : Window
    {
        public GetCustomResolutionWindow()
        {
            InitializeComponent();
        }

        public double? SelectedWindowWidth { get; private set; }

        public double? SelectedWindowHeight { get; private set; }

        /// <summary>
        /// Sizes that are not positive numbers keep the window open.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            double width;
            double height;
            if (!double.TryParse(textWidth.Text, out width) || !double.TryParse(textHeight.Text, out height) || width <= 0 || height <= 0)
            {
                return;
            }
            SelectedWindowWidth = width;
            SelectedWindowHeight = height;
            Close();
        }
    }
}
