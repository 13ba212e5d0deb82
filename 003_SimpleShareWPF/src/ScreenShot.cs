/*
 * Renders a UI element, with a second visual drawn over it, into a bitmap of the element's
 * rendered size, then scales it to a 150-pixel-wide thumbnail of the same proportions.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using SimpleShareWPF.Helpers;

public static class ScreenShot
{
    public static TransformedBitmap GetScreenShot(this UIElement source, Visual visual)
    {
        try
        {

            double actualHeight = source.RenderSize.Height;
            double actualWidth = source.RenderSize.Width;

            double renderHeight = actualHeight * 1;
            double renderWidth = actualWidth * 1;

            // Casts truncate, so a 300.8-wide element gives a 300-pixel-wide bitmap.
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((Int32)renderWidth, (Int32)renderHeight, 96, 96, PixelFormats.Pbgra32);
            renderTarget.Render(source);
            renderTarget.Render(visual);
            // One factor for both axes keeps proportions: 600x400 gives 0.25, so the result is
            // 150x100.
            double renderScale =  150 / renderWidth;
            double renderWidth2 = renderWidth * renderScale;
            double renderHeight2 = renderHeight * renderScale;
            TransformedBitmap resizedimage = new TransformedBitmap(renderTarget, new ScaleTransform(renderWidth2 / renderWidth, renderHeight2 / renderHeight));
            return resizedimage;
        }
        catch (Exception ex)
        {
            Utilityhelper.WriteToLogFile("GetScreenShot" +  ex.Message, true, true, Utilityhelper.LogType.Error);
        }
        // Reached only after an exception was logged, so callers must handle null.
        return null;
    }
}
