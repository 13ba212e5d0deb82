using System.Windows;
using System.Windows.Controls;

namespace SimpleShareWPF.VideoRecording
{
    /// <summary>
    /// WPF window that marks the bounds of the recording area
    /// with a strip along each of its four edges.
    /// </summary>
    public partial class Window_Position : Window
    {
        /// <summary>
        /// The four 3-pixel strips come from XAML; this class adds no logic.
        /// </summary>
        public Window_Position()
        {
            InitializeComponent();
        }
    }
}
