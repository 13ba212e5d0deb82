using System.Drawing;
using SimpleShareWPF.Helpers;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>A drag on the capture overlay, normalised by GuiRectangle.</summary>
    public class CaptureTests
    {
        [Fact]
        public void DragUpAndLeftGivesTheRectangleFromItsTopLeftCorner()
        {
            Assert.Equal(new Rectangle(70, 40, 30, 60), GuiRectangle.GetGuiRectangle(100, 100, -30, -60));
        }
    }
}
