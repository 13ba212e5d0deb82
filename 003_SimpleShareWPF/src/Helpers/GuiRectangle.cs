/*
 * Builds a System.Drawing.Rectangle from a corner and a signed width and height, turning a
 * negative extent positive by moving the corner back by that amount.
 */
using System.Drawing;

namespace SimpleShareWPF.Helpers
{
    public class GuiRectangle
    {
        private GuiRectangle() { }

        public static Rectangle GetGuiRectangle(int x, int y, int w, int h)
        {
            if (w < 0)
            {
                // For x 100 and w -30 the corner moves to 70 and the width becomes 30, so the
                // rectangle covers the same span from 70 to 100.
                x += w;
                w = -w;
            }

            if (h < 0)
            {
                y += h;
                h = -h;
            }

            return new Rectangle(x, y, w, h);
        }
    }
}
