/*
 * Code-behind for a WPF user control that only loads its XAML layout when constructed and holds no
 * fields.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace SimpleShareWPF
{
    /// <summary>
    /// Interaction logic for UC_VideoEditor.xaml
    /// </summary>
    public partial class UC_VideoEditor : UserControl
    {
        public UC_VideoEditor()
        {
            InitializeComponent();
        }
    }
}
