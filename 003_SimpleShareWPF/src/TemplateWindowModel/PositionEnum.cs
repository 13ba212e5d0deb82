namespace SimpleShareWPF.TemplateWindowModel
{
    /// <summary>
    /// Where a fixed-region template's rectangle is placed on the screen.
    /// </summary>
    public enum PositionEnum
    {
        Center,
        Top_Left
    }
}
