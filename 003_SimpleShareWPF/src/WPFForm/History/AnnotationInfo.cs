namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// What the movie/GIF editor needs of one history image: the image file to show and, when the
    /// image was annotated before, the file that holds its annotation objects.
    /// </summary>
    public class AnnotationInfo
    {
        public string AnnotatedImagePath { get; set; }
        public string AnnotationDataFilePath { get; set; }
    }
}
