/*
 * Toggles the sort order of the file history list when its label is clicked. A click disables the
 * sort field panel, shows the history progress bar, flips the arrow icon at once and starts a
 * 1.5-second DispatcherTimer. On its tick, Sort re-enables the panel, flips StortAscending_Files
 * in the shared AppConfig and saves it, sets captureHistory.requestFile and asks captureHistory to
 * reload the file list. Nothing is sorted when captureHistory is null or requestFile is already
 * true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF.WPFForm.History
{
  public partial class UC_FileSortMenuControlFiles : UserControl
  {
    public MS_CaptureHistory captureHistory { get; set; }

    public UC_FileSortMenuControlFiles()
    {
      InitializeComponent();
      InitMenuSettings();
    }

    private void InitMenuSettings()
    {
      AppConfig userConfig = AppConfig.GetInstance();
      // The icon shows the saved order: filesort_menu.png for descending,
      // filesort_menu_ascending.png for ascending.
      if (!userConfig.StortAscending_Files)
      {
        imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu.png"));

      }
      else
      {
        imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu_ascending.png"));
      }
    }

    private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        stckSortFieldName.IsEnabled = false;
        AppConfig userConfig = AppConfig.GetInstance();

        if (captureHistory != null)
        {
          captureHistory.ShowProgressBar();
        }

        // The icon is switched before Sort runs, so it shows the order the click is about to
        // apply.
        if (!userConfig.StortAscending_Files)
        {
          imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu_ascending.png"));
        }
        else
        {
          imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu.png"));
        }

        timer.Interval = TimeSpan.FromSeconds(1.5);
        // Removing the handler before adding it keeps a single Tick subscription, so repeated
        // clicks still call Sort once per tick.
        timer.Tick -= OnSortTimerTick;
        timer.Tick += OnSortTimerTick;
        timer.Start();
      }
      catch (Exception ex)
      {
        Utilityhelper.WriteToLogFile("UC_FileSortMenuControlMedia.Label_MouseLeftButtonDown ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
      }
    }

    private DispatcherTimer timer = new DispatcherTimer();
    private void OnSortTimerTick(object sender, EventArgs e)
    {
      // Stopping the timer first makes it a one-shot delay.
      timer.Stop();
      Sort();
    }

    private delegate void DoWorkDelegate();
    private void Sort()
    {
      stckSortFieldName.IsEnabled = true;
      if (captureHistory != null)
      {
        AppConfig userConfig = AppConfig.GetInstance();
        // While requestFile is true neither branch runs, so the saved order is not flipped again.
        if (!userConfig.StortAscending_Files && !captureHistory.requestFile)
        {
          userConfig.StortAscending_Files = true;

          userConfig.Store();
          captureHistory.requestFile = true;
          UpdateList();
        }
        else if (userConfig.StortAscending_Files && !captureHistory.requestFile)
        {
          userConfig.StortAscending_Files = false;

          userConfig.Store();
          captureHistory.requestFile = true;
          UpdateList();
        }
      }
    }

    private void UpdateList()
    {
      if (captureHistory != null)
      {
        captureHistory.UpdateFileList();
      }
    }
  }
}
