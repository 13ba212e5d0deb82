using System.Windows;
using System.Windows.Controls;

namespace SimpleShareWPF
{
    /// <summary>
    /// Interaction logic for UC_ImageEditor.xaml
    /// </summary>
    public partial class UC_ImageEditor : UserControl
    {
        public UC_ImageEditor()
        {
            // Builds the markup-declared content. Elements named in the markup stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
