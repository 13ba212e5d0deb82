namespace ScreenCapture.Processors
{
    /// <summary>
    /// The keystroke processor of a recording. RecordingModel creates one beside the cursor
    /// capture; the recording shows no keystrokes, so it holds nothing yet.
    /// </summary>
    public class CaptureKeyboard
    {
    }
}
