namespace SimpleShareWPF.Video_Annotation.Gif_Annotation
{
    /// <summary>
    /// The GIF editor's type in older code paths: OpenProject, SaveProject and
    /// Notification_Progressbar each take one in an overload beside the one for this version's
    /// maker (GifWindow, GifViewModel). Nothing creates one or calls a member of it; it stays a
    /// type of its own because as GifWindow those overloads would collide.
    /// </summary>
    public class MS_GifEditor
    {
    }
}
