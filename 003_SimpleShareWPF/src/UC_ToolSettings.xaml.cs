/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout; it
 * keeps no state of its own.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace SimpleShareWPF
{
    /// <summary>
    /// Interaction logic for UC_ToolSettings.xaml
    /// </summary>
    public partial class UC_ToolSettings : UserControl
    {
        public UC_ToolSettings()
        {
            InitializeComponent();
        }
    }
}
