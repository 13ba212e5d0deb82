using System.Windows;
using System.Windows.Controls;

namespace SimpleShareWPF
{
    /// <summary>
    /// Interaction logic for UC_ToolBar.xaml
    /// </summary>
    public partial class UC_ToolBar : UserControl
    {
        public UC_ToolBar()
        {
            // Later constructor code must follow this call, which creates the elements declared in
            // the markup.
            InitializeComponent();
        }
    }
}
