/*
 * Sets ascending or descending order for the video history list from a menu or a label click. Each
 * change flips StortAscending_Videos in the shared AppConfig and saves it, sets
 * captureHistory.requestVideo, updates the Descending check and the arrow icon, and calls
 * captureHistory.UpdateMediaList. Changes are skipped while captureHistory is null or requestVideo
 * is true.
 */
using System;
using System.Windows.Controls;
using SimpleShareWPF.Configuration;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using SimpleShareWPF.Constant;

namespace SimpleShareWPF.WPFForm.History
{
  public partial class UC_FileSortMenuControlYouTube : UserControl
  {
    public MS_CaptureHistory captureHistory { get; set; }

    public UC_FileSortMenuControlYouTube()
    {
      InitializeComponent();
      InitMenuSettings();
    }

    /// <summary>
    /// The menu starts with Modified checked, and Descending and the icon follow
    /// StortAscending_Videos.
    /// </summary>
    private void InitMenuSettings()
    {
      AppConfig userConfig = AppConfig.GetInstance();

      mnuModified.IsChecked = true;
      mnuDescending.IsChecked = !userConfig.StortAscending_Videos;
      // Ascending shows Path_UpArrow and descending shows Path_UpDown, the same pair the click
      // handlers set.
      imgSortArrow.Source = new BitmapImage(new Uri(userConfig.StortAscending_Videos ? Constant.Constant.Path_UpArrow : Constant.Constant.Path_UpDown));
    }

    private void mnuAscending_Click(object sender, RoutedEventArgs e)
    {
      AppConfig userConfig = AppConfig.GetInstance();

      // Acts only when the order is currently descending, so choosing Ascending twice saves and
      // reloads once.
      if (!userConfig.StortAscending_Videos)
      {
        if (captureHistory != null)
        {
          if (!captureHistory.requestVideo)
          {
            userConfig.StortAscending_Videos = true;

            userConfig.Store();
            captureHistory.requestVideo = true;

            mnuDescending.IsChecked = false;
            imgSortArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_UpArrow));
            UpdateList();
          }
        }
      }
    }

    private void mnuDescending_Click(object sender, RoutedEventArgs e)
    {
      AppConfig userConfig = AppConfig.GetInstance();

      if (userConfig.StortAscending_Videos)
      {
        if (captureHistory != null)
        {
          // A true requestVideo means a reload is already requested, so the click is ignored.
          if (!captureHistory.requestVideo)
          {
            userConfig.StortAscending_Videos = false;

            userConfig.Store();
            captureHistory.requestVideo = true;

            mnuDescending.IsChecked = true;

            imgSortArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_UpDown));
            UpdateList();
          }
        }
      }
    }

    private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (captureHistory != null)
      {
        if (!captureHistory.requestVideo)
        {
          AppConfig userConfig = AppConfig.GetInstance();
          if (!userConfig.StortAscending_Videos)
          {
            // The label toggles the order by calling the matching menu handler; null arguments are
            // fine because neither handler reads them.
            mnuAscending_Click(null, null);
          }
          else
          {
            mnuDescending_Click(null, null);
          }
        }
      }
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {

    }

    /// <summary>
    /// Does nothing without a captureHistory, matching the guards in the handlers.
    /// </summary>
    private void UpdateList()
    {
      if (captureHistory != null)
      {
        captureHistory.UpdateMediaList();
      }
    }
  }
}
