/*
 * Code-behind for a history user control; the constructor loads the content declared in its
 * markup, and the link image's left-button handler is wired to this class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Configuration;
using System.Windows.Interop;
namespace SimpleShareWPF.WPFForm.History
{
  public partial class UC_FileSelectMenuControlYoutube : UserControl
  {
    public UC_FileSelectMenuControlYoutube()
    {
      InitializeComponent();
    }

    private void imgLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      
    }
  }
}
