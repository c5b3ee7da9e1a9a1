/*
 * Checks GetShakenImages on a 100 x 60 picture in which each pixel holds its column number, so any
 * sideways shift changes a value. With no circles, all 21 frames must equal the source. With one
 * circle, the middle frame is unshifted and frame 0 moves pixels. A circle at the right edge must
 * change its row without wrapping shifted pixels into the row's left half.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using ImageShaker;
using Xunit;

namespace ImageShaker.Tests
{
    public class ShakeImageUtilityTests
    {
        private const int Width = 100;

        /// <summary>
        /// A picture whose columns all differ: each pixel holds its column.
        /// </summary>
        private static WriteableBitmap Columns()
        {
            WriteableBitmap image = new WriteableBitmap(Width, 60);
            for (int i = 0; i < image.Pixels.Length; i++)
            {
                // i % Width is the column, so pixel 30 * 100 + 15 holds 15.
                image.Pixels[i] = i % Width;
            }
            return image;
        }

        [Fact]
        public void FramesShiftTheCirclesRowsAndDropWritesPastTheRowEnd()
        {
            WriteableBitmap source = Columns();

            WriteableBitmap[] plain = ShakeImageUtility.GetShakenImages(source, new List<Circle>());
            Assert.Equal(21, plain.Length);
            Assert.All(plain, frame => Assert.Equal(source.Pixels, frame.Pixels));

            WriteableBitmap[] shaken = ShakeImageUtility.GetShakenImages(source, new List<Circle> { new Circle(new Point(50, 30), 48) });
            // Frame 10 is the middle of the 21, where the circle sits unshifted.
            Assert.Equal(source.Pixels, shaken[10].Pixels);
            // The innermost ring shifts by -35 at frame 0, and the centre's write lands last.
            Assert.Equal(50, shaken[0].Pixels[30 * Width + 15]);

            WriteableBitmap[] atEnd = ShakeImageUtility.GetShakenImages(source, new List<Circle> { new Circle(new Point(Width - 1, 30), 48) });
            int[] row = atEnd[20].Pixels.Skip(30 * Width).Take(Width).ToArray();
            // The left half of row 30 must still read 0 to 49 in the last frame: writes that move
            // past the row's right end are dropped, not carried over.
            Assert.Equal(Enumerable.Range(0, Width / 2), row.Take(Width / 2));
            Assert.NotEqual(source.Pixels.Skip(30 * Width).Take(Width), row);
        }
    }
}
