using System.Windows.Controls;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_FileSelectMenuControlImages.xaml; the owning list sets the headers and
    /// click handlers of its menu items.
    /// </summary>
    public partial class UC_FileSelectMenuControlImages : UserControl
    {
        public UC_FileSelectMenuControlImages()
        {
            InitializeComponent();
        }
    }
}
