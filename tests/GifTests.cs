using System.Collections.Generic;
using System.Drawing;
using System.Text;
using SimpleShareWPF.Gif;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>The movie/GIF maker's scaling with kept proportions and its GIF writing.</summary>
    public class GifTests
    {
        [Fact]
        public void ContainedPictureIsCentredAtItsOwnProportions()
        {
            // 400x200 contained in 100x100 scales by 0.25 to 100x50, centred with (100 - 50) / 2 =
            // 25 at the top.
            Assert.Equal(new Rectangle(0, 25, 100, 50), GifEncoder.GetContainRectangle(400, 200, 100, 100));
        }

        [Fact]
        public void JoinedFramesLoopAndKeepEachDelayAndColourTable()
        {
            byte[] first = SingleFrameGif(new byte[] { 1, 2, 3, 4, 5, 6 }, 0xAA);
            byte[] second = SingleFrameGif(new byte[] { 7, 8, 9, 10, 11, 12 }, 0xCC);

            byte[] gif = GifEncoder.JoinFrames(new List<byte[]> { first, second }, new List<int> { 50, 200 });

            List<byte> expected = new List<byte>(Encoding.ASCII.GetBytes("GIF89a"));
            // A 2x1 screen with flags 0: the joined file has no global colour table.
            expected.AddRange(new byte[] { 2, 0, 1, 0, 0, 0, 0 });
            expected.AddRange(new byte[] { 0x21, 0xFF, 0x0B });
            expected.AddRange(Encoding.ASCII.GetBytes("NETSCAPE2.0"));
            // Loop count 0 in the NETSCAPE block means the animation repeats forever.
            expected.AddRange(new byte[] { 3, 1, 0, 0, 0 });
            // Each frame gets a new control block with its own delay in hundredths of a second
            // (50), and its source extension is dropped. The frame's global table moves into a
            // local one (0x80 flag, 2 colours) ahead of its image data.
            expected.AddRange(new byte[] { 0x21, 0xF9, 4, 4, 50, 0, 0, 0, 0x2C, 0, 0, 0, 0, 2, 0, 1, 0, 0x80, 1, 2, 3, 4, 5, 6, 2, 2, 0xAA, 0xAB, 0 });
            expected.AddRange(new byte[] { 0x21, 0xF9, 4, 4, 200, 0, 0, 0, 0x2C, 0, 0, 0, 0, 2, 0, 1, 0, 0x80, 7, 8, 9, 10, 11, 12, 2, 2, 0xCC, 0xCD, 0 });
            expected.Add(0x3B);
            Assert.Equal(expected.ToArray(), gif);
        }

        /// <summary>A 2x1 GIF with a two-colour global table and an extension of its own before the image.</summary>
        private static byte[] SingleFrameGif(byte[] colourTable, byte data)
        {
            List<byte> gif = new List<byte>(Encoding.ASCII.GetBytes("GIF89a"));
            // 0x80 with size field 0 declares a global table of 2 colours, which is 6 bytes.
            gif.AddRange(new byte[] { 2, 0, 1, 0, 0x80, 0, 0 });
            gif.AddRange(colourTable);
            gif.AddRange(new byte[] { 0x21, 0xF9, 4, 0, 0, 0, 0, 0 });
            gif.AddRange(new byte[] { 0x2C, 0, 0, 0, 0, 2, 0, 1, 0, 0, 2, 2, data, (byte)(data + 1), 0, 0x3B });
            return gif.ToArray();
        }
    }
}
