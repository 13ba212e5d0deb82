using SimpleShareWPF.Dialog;
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TemplateWindowModel;
using SimpleShareWPF.VideoRecording;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;

namespace SimpleShareWPF.Gif.ViewModel
{
    /// <summary>
    /// State of the movie/GIF maker: its frames, the selected frame, the zoom, the output settings,
    /// and the making of the preview and of the output (the GIF is encoded here, the video is made
    /// by ffmpeg from the concat list of GifHelper). The work runs on background threads; events
    /// that touch windows are raised on the thread that created this view model.
    /// </summary>
    public class GifViewModel : INotifyPropertyChanged
    {
        public enum OutputMode { Video, GIF }

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<GifImageComponent, GifImageComponent> OnSelectionChanged;
        public event Action<GifImageComponent> ImageAnnotated;
        public event Action<bool> VideoPlayingChanged;
        public event Action<string> VideoCreationCompleted;
        public event Action CloseWindow;
        public event Action<bool> RenameAndTaggingComplete;
        public event Action<string> OnSameVideoOutputCreated;
        public event Action<string> OnSameGIFOutputCreated;
        public event Action<string> ResetGIFSource;
        public event Action<bool> SetPropertiesPopupVisibility;
        public event Action NotifyForStartingNote;
        public event Action<bool> EnableControls;
        public event Action NotifyAspectRatioChanged;
        #endregion // Events

        #region Members
        public string openProjectFile = string.Empty;
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private ObservableCollection<GifImageComponent> gifComponents;
        private GifImageComponent selectedGifComponent;
        private double imageSliderValue = 1;
        private bool isStartingNoteVisible = true;
        private bool isProjectDataLoading;
        private bool isMaintainAspectRatio;
        private bool isMediaElementVisible;
        private bool isGIFPreview;
        private bool isProgressBarControlVisible;
        private double gifCreationProgress;
        private string currentProgressBarStatusString = string.Empty;
        private volatile bool isCancelled;
        private Process ffmpegProcess;
        #endregion // Members

        #region Properties
        /// <summary>
        /// The frames in their order. With none, the starting note is shown.
        /// </summary>
        public ObservableCollection<GifImageComponent> GifComponents
        {
            get { return gifComponents; }
            set
            {
                gifComponents = value;
                NotifyPropertyChanged();
                IsStartingNoteVisible = value == null || value.Count == 0;
            }
        }

        /// <summary>
        /// Selecting a frame leaves the preview; the view is told the old and the new frame.
        /// </summary>
        public GifImageComponent SelectedGifComponent
        {
            get { return selectedGifComponent; }
            set
            {
                if (selectedGifComponent == value)
                {
                    return;
                }
                GifImageComponent oldValue = selectedGifComponent;
                selectedGifComponent = value;
                IsMediaElementVisible = false;
                NotifyPropertyChanged();
                if (OnSelectionChanged != null)
                {
                    OnSelectionChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Zoom of the selected frame (1 = natural size).
        /// </summary>
        public double ImageSliderValue
        {
            get { return imageSliderValue; }
            set { imageSliderValue = value; NotifyPropertyChanged(); }
        }

        public bool IsStartingNoteVisible
        {
            get { return isStartingNoteVisible; }
            set
            {
                isStartingNoteVisible = value;
                NotifyPropertyChanged();
                if (NotifyForStartingNote != null)
                {
                    NotifyForStartingNote();
                }
            }
        }

        public bool IsProjectDataLoading
        {
            get { return isProjectDataLoading; }
            set { isProjectDataLoading = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Keep each picture's proportions in the output (padded with the background colour)
        /// instead of stretching it to the output size.
        /// </summary>
        public bool IsMaintainAspectRatio
        {
            get { return isMaintainAspectRatio; }
            set
            {
                if (isMaintainAspectRatio == value)
                {
                    return;
                }
                isMaintainAspectRatio = value;
                NotifyPropertyChanged();
                if (NotifyAspectRatioChanged != null)
                {
                    NotifyAspectRatioChanged();
                }
            }
        }

        /// <summary>
        /// The preview is shown instead of the editing area; the editing tools rest meanwhile.
        /// </summary>
        public bool IsMediaElementVisible
        {
            get { return isMediaElementVisible; }
            set
            {
                if (isMediaElementVisible == value)
                {
                    return;
                }
                isMediaElementVisible = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("IsImageViewerVisible");
                if (VideoPlayingChanged != null)
                {
                    VideoPlayingChanged(value);
                }
            }
        }

        public bool IsImageViewerVisible
        {
            get { return !isMediaElementVisible; }
        }

        /// <summary>
        /// The preview shown is a GIF (otherwise a video).
        /// </summary>
        public bool IsGIFPreview
        {
            get { return isGIFPreview; }
            set { isGIFPreview = value; NotifyPropertyChanged(); }
        }

        public bool IsProgressBarControlVisible
        {
            get { return isProgressBarControlVisible; }
            set { isProgressBarControlVisible = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Percent done of the preview or output being made.
        /// </summary>
        public double GifCreationProgress
        {
            get { return gifCreationProgress; }
            set { gifCreationProgress = value; NotifyPropertyChanged(); }
        }

        public string CurrentProgressBarStatusString
        {
            get { return currentProgressBarStatusString; }
            set { currentProgressBarStatusString = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// The GIF last made for the preview.
        /// </summary>
        public string GifImagePath { get; private set; }

        public string ProjectName { get; set; }

        /// <summary>
        /// The project folder: Images, Thumbnails, AnnotatedImages and ScaledImages of the frames,
        /// the previews and the outputs, and the saved frames (.xml) with the .tinytake file.
        /// </summary>
        public string TempProjectPath { get; private set; }

        public WindowTemplate SelectedOutputResolution { get; set; }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Creates (or completes) the project folder. With no path a new project named like the
        /// saved projects ("TinyTake" + date) is made under the GIF folder's Projects.
        /// </summary>
        public void CreateProjectDirectory(string projectPath)
        {
            try
            {
                if (string.IsNullOrEmpty(projectPath))
                {
                    ProjectName = "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture);
                    projectPath = Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS + ProjectName;
                }
                else
                {
                    ProjectName = Path.GetFileName(projectPath.TrimEnd('\\'));
                }
                TempProjectPath = projectPath;
                foreach (string folder in new[] { "Images", "Thumbnails", "AnnotatedImages", "ScaledImages" })
                {
                    Directory.CreateDirectory(Path.Combine(projectPath, folder));
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GifViewModel.CreateProjectDirectory ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void SetGifCreationProgressBar(double value, string status)
        {
            GifCreationProgress = value;
            CurrentProgressBarStatusString = status;
        }

        public void UpdateBackgroundColorForAll(Color color)
        {
            if (GifComponents == null)
            {
                return;
            }
            foreach (GifImageComponent gifComponent in GifComponents)
            {
                gifComponent.BackgroundColor = color;
                gifComponent.BackgroundColorString = color.ToString();
            }
        }

        /// <summary>
        /// Handler of the progress control's Cancel: stops the preview or output being made.
        /// </summary>
        public void OnCancelGifCreation()
        {
            isCancelled = true;
            try
            {
                Process process = ffmpegProcess;
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GifViewModel.OnCancelGifCreation ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Makes a preview of all frames (called off the UI thread) and hands it to the view.
        /// </summary>
        public void PreviewGIF(OutputMode mode)
        {
            try
            {
                foreach (string oldPreview in Directory.GetFiles(TempProjectPath, "Preview_*"))
                {
                    Utilityhelper.DeleteFile(oldPreview);
                }
                string previewPath = Path.Combine(TempProjectPath, "Preview_" + DateTime.UtcNow.Ticks + (mode == OutputMode.GIF ? ".gif" : ".mp4"));
                if (!CreateOutputFile(previewPath, mode))
                {
                    return;
                }
                IsGIFPreview = mode == OutputMode.GIF;
                if (mode == OutputMode.GIF)
                {
                    GifImagePath = previewPath;
                    if (OnSameGIFOutputCreated != null)
                    {
                        OnSameGIFOutputCreated(previewPath);
                    }
                    if (ResetGIFSource != null)
                    {
                        ResetGIFSource(previewPath);
                    }
                }
                else if (OnSameVideoOutputCreated != null)
                {
                    OnSameVideoOutputCreated(previewPath);
                }
                IsMediaElementVisible = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GifViewModel.PreviewGIF ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Makes the output to share (called off the UI thread), saves the project and hands the
        /// file to the view (VideoCreationCompleted), which uploads it.
        /// </summary>
        public void CreateOutput(string outputPath, OutputMode mode)
        {
            bool created = CreateOutputFile(outputPath, mode);
            if (created)
            {
                new SaveProject(this, openProjectFile).SaveGifProjectFiles(string.Empty, ProjectName);
                if (VideoCreationCompleted != null)
                {
                    VideoCreationCompleted(outputPath);
                }
            }
            dispatcher.Invoke(() =>
            {
                if (RenameAndTaggingComplete != null)
                {
                    RenameAndTaggingComplete(created);
                }
            });
        }

        /// <summary>
        /// Asks where to save the movie or GIF (mode is the type offered first), makes it there and
        /// saves the project; the maker closes when it is saved.
        /// </summary>
        public void SaveLocally(string fileName, OutputMode mode)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName = Path.GetFileNameWithoutExtension(fileName);
                dlg.Filter = "Video Files|*.mp4|GIF Files|*.gif";
                dlg.FilterIndex = mode == OutputMode.GIF ? 2 : 1;
                if (dlg.ShowDialog() != true)
                {
                    return;
                }
                if (ImageAnnotated != null)
                {
                    ImageAnnotated(SelectedGifComponent);
                }
                string outputPath = dlg.FileName;
                OutputMode outputMode = dlg.FilterIndex == 2 ? OutputMode.GIF : OutputMode.Video;
                Thread thread = new Thread(() =>
                {
                    if (CreateOutputFile(outputPath, outputMode))
                    {
                        new SaveProject(this, openProjectFile).SaveGifProjectFiles(string.Empty, ProjectName);
                        dispatcher.Invoke(() =>
                        {
                            if (CloseWindow != null)
                            {
                                CloseWindow();
                            }
                        });
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GifViewModel.SaveLocally ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Scales the frames to the output size and writes the GIF or the video at outputPath, with
        /// the progress shown and the input controls off meanwhile. False when it failed (the user
        /// is told) or was cancelled.
        /// </summary>
        private bool CreateOutputFile(string outputPath, OutputMode mode)
        {
            bool created = false;
            isCancelled = false;
            if (SetPropertiesPopupVisibility != null)
            {
                SetPropertiesPopupVisibility(false);
            }
            if (EnableControls != null)
            {
                EnableControls(false);
            }
            SetGifCreationProgressBar(0, "Preparing images...");
            IsProgressBarControlVisible = true;
            try
            {
                List<GifImageComponent> components = GifComponents == null ? new List<GifImageComponent>() : GifComponents.ToList();
                if (components.Count > 0 && components.PrepareImagesForVideo(TempProjectPath, SelectedOutputResolution, IsMaintainAspectRatio) && !isCancelled)
                {
                    created = mode == OutputMode.GIF ? CreateGif(components, outputPath) : CreateVideo(components, outputPath);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GifViewModel.CreateOutputFile ex:" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            IsProgressBarControlVisible = false;
            if (EnableControls != null)
            {
                EnableControls(true);
            }
            if (!created && !isCancelled)
            {
                dispatcher.Invoke(() => new CustomMessageBox().MessageBox(mode == OutputMode.GIF ? "The GIF could not be created." : "The video could not be created."));
            }
            return created && !isCancelled;
        }

        private bool CreateGif(List<GifImageComponent> components, string outputPath)
        {
            List<byte[]> frames = new List<byte[]>();
            foreach (GifImageComponent gifComponent in components)
            {
                if (isCancelled)
                {
                    return false;
                }
                SetGifCreationProgressBar(100.0 * frames.Count / components.Count, "Creating GIF...");
                frames.Add(GifEncoder.EncodeFrame(gifComponent.ScaledImagePath));
            }
            // GIF delays are in hundredths of a second; FrameDelay is in seconds.
            File.WriteAllBytes(outputPath, GifEncoder.JoinFrames(frames, components.Select(x => x.FrameDelay * 100).ToList()));
            return true;
        }

        /// <summary>
        /// Runs ffmpeg on the concat list (one picture and its duration per frame); the progress
        /// follows ffmpeg's "time=" against the frames' total time.
        /// </summary>
        private bool CreateVideo(List<GifImageComponent> components, string outputPath)
        {
            string inputFile = GifHelper.PrepareInputFileForFFmpeg(components, TempProjectPath);
            string ffmpegPath = RecordingModel.FFMPEGPATH();
            if (inputFile == null || !File.Exists(ffmpegPath))
            {
                Utilityhelper.WriteToLogFile("GifViewModel.CreateVideo ffmpeg or input missing: " + ffmpegPath, true, false, Utilityhelper.LogType.Info);
                return false;
            }
            Utilityhelper.DeleteFile(outputPath);
            TimeSpan total = components.GetTotalFrameTime();
            ProcessStartInfo info = new ProcessStartInfo
            {
                FileName = ffmpegPath,
                Arguments = "-y -f concat -safe 0 -i \"" + inputFile + "\" -vf \"scale=trunc(iw/2)*2:trunc(ih/2)*2\" -c:v libx264 -pix_fmt yuv420p -vsync vfr \"" + outputPath + "\"",
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                ffmpegProcess = process;
                string line;
                while ((line = process.StandardError.ReadLine()) != null)
                {
                    int index = line.IndexOf("time=", StringComparison.Ordinal);
                    TimeSpan time;
                    if (index >= 0 && total.Ticks > 0 && line.Length >= index + 16 && TimeSpan.TryParse(line.Substring(index + 5, 11), CultureInfo.InvariantCulture, out time))
                    {
                        SetGifCreationProgressBar(Math.Min(100, 100.0 * time.Ticks / total.Ticks), "Creating video...");
                    }
                }
                process.WaitForExit();
                ffmpegProcess = null;
                return process.ExitCode == 0 && File.Exists(outputPath);
            }
        }

        public void NotifyPropertyChanged([CallerMemberName] string property = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion // Methods
    }
}
