/*
 * Assigns the display captions of a context menu's items, one set for a single selection and a set
 * with the _Multi suffix for several; captions stay unset until CreateHeaderEvents is called.
 */
using System.Windows;
using System.Windows.Controls;

namespace SimpleShareWPF.WPFForm.History
{
  public partial class UC_FileSelectMenuControlFiles : UserControl
  {
    public UC_FileSelectMenuControlFiles()
    {
      InitializeComponent();
    }

    public void CreateHeaderEvents()
    {
      mnuOpen.Header = "Open";
      mnuEditNameAndTags.Header = "Edit Name and Tags";
      mnuCopyclipboard.Header = "Copy link to clipboard";
      mnuDownload.Header = "Download";
      mnuDelete.Header = "Delete";
      mnuCopyclipboard_Multi.Header = "Copy link to clipboard";
      mnuDownload_Multi.Header = "Download";
      mnuDelete_Multi.Header = "Delete";
    }
  }
}
