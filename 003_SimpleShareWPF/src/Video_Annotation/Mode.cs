namespace SimpleShareWPF.Video_Annotation
{
    /// <summary>
    /// Where the video editor's rendered video goes: a local file, TinyTake or YouTube.
    /// </summary>
    public enum Mode
    {
        Local,
        TinyTake,
        Youtube
    }
}
