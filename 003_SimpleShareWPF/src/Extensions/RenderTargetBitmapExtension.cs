/*
 * Helpers for turning WPF visuals into bitmaps. GetMeasuredAndArrangedVisual lays an element out
 * at its natural size so that it has bounds. RenderVisualToImageSource then draws it into a
 * caller-supplied RenderTargetBitmap when those bounds are finite, and freezes the result. Dispose
 * clears the bitmap's pixels and forces a garbage collection.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF.Extensions
{
    public static class RenderTargetBitmapExtension
    {
        /// <summary>
        /// Render visual to image source.
        /// </summary>
        /// <param name="visual">Visual</param>
        /// <returns>Rendered visual object</returns>
        public static RenderTargetBitmap RenderVisualToImageSource(
            this RenderTargetBitmap renderTargetBitmap,
            Visual visual)
        {
            // A null bitmap is returned unchanged. When the bounds are not finite, the bitmap
            // comes back unrendered and unfrozen.
            if (renderTargetBitmap != null)
            {
                var visualBounds = VisualTreeHelper.GetDescendantBounds(visual);
                if (BoundsAreValid(visualBounds))
                {
                    renderTargetBitmap.Render(visual);
                    // Freezing makes the bitmap read-only, so nothing more can be rendered into
                    // it, and lets other threads use it.
                    renderTargetBitmap.Freeze();
                }
            }
            return renderTargetBitmap;
        }
        public static void Dispose(this RenderTargetBitmap bitmap)
        {
            // Clear sets every pixel to transparent black. A forced collection and a wait for
            // finalizers follow.
            if (bitmap != null)
                bitmap.Clear();
            bitmap = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        public static bool BoundsAreValid(Rect visualBounds)
        {
            // Rect.Empty, which is returned for a visual with no content, has infinite width and
            // height and so fails this test.
            return !double.IsNaN(visualBounds.Height) && !double.IsInfinity(visualBounds.Height) && !double.IsNaN(visualBounds.Width) && !double.IsInfinity(visualBounds.Width);
        }
        public static UIElement GetMeasuredAndArrangedVisual(UIElement visual)
        {
            // Measuring against infinite space lets the element report its natural size in
            // DesiredSize, and the Arrange call below then uses that size. Measure must run before
            // Arrange.
            visual.Measure(new Size { Height = double.PositiveInfinity, Width = double.PositiveInfinity });
            visual.Arrange(new Rect(0, 0, visual.DesiredSize.Width, visual.DesiredSize.Height));
            visual.UpdateLayout();
            return visual;
        }
    }
}
