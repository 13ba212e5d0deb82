namespace ScreenCapture.Processors
{
    /// <summary>
    /// The mouse-click processor of a recording. RecordingModel creates one beside the cursor
    /// capture; the recording draws no clicks, so it holds nothing yet.
    /// </summary>
    public class CaptureClick
    {
    }
}
