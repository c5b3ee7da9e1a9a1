// Stand-in for the Windows Phone 7.1 SDK (Silverlight's System.Windows.Media and
// System.Windows.Media.Imaging): real pictures, decoded with StbImageSharp into ARGB pixels.
using System.IO;
using StbImageSharp;

namespace System.Windows.Media
{
    public class Brush
    {
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// A picture: its ARGB pixels, row by row.
    /// </summary>
    public class BitmapSource : ImageSource
    {
        internal int[] _pixels = new int[0];

        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        /// <summary>
        /// Decodes the whole stream from its start; throws when it holds no picture.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            streamSource.Position = 0;
            ImageResult image = ImageResult.FromStream(streamSource, ColorComponents.RedGreenBlueAlpha);
            PixelWidth = image.Width;
            PixelHeight = image.Height;
            _pixels = new int[image.Width * image.Height];
            byte[] d = image.Data;
            for (int i = 0; i < _pixels.Length; i++)
            {
                _pixels[i] = d[4 * i + 3] << 24 | d[4 * i] << 16 | d[4 * i + 1] << 8 | d[4 * i + 2];
            }
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
            _pixels = (int[])source._pixels.Clone();
        }

        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            _pixels = new int[pixelWidth * pixelHeight];
        }

        public int[] Pixels
        {
            get { return _pixels; }
        }
    }
}
