/*
 * Code-behind for a user control whose constructor loads its XAML-defined layout through
 * InitializeComponent before any of its named elements are used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_DeleteProgressBar.xaml
    /// </summary>
    public partial class UC_DeleteProgressBar : UserControl
    {
        public UC_DeleteProgressBar()
        {
            InitializeComponent();
        }
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }
    }
}
