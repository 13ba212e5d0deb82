using System.Windows.Controls;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_FileSelectMenuControlVideo.xaml; the owning list sets the headers and
    /// click handlers of its menu items.
    /// </summary>
    public partial class UC_FileSelectMenuControlVideo : UserControl
    {
        public UC_FileSelectMenuControlVideo()
        {
            InitializeComponent();
        }
    }
}
