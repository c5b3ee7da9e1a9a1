/*
 * Builds the frames of the shake animation by displacing pixels horizontally inside each marked
 * circle. Frame s uses range (s - 10) / 2, so the 21 frames run from -5 through 0 at index 10 to
 * +5. Each frame copies the source pixels into a row-by-column grid, shifts circle pixels sideways
 * by amounts that grow toward each center, and writes the grid back to a new bitmap.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ImageShaker
{
    public static class ShakeImageUtility
    {
        /// <summary>
        /// 获取抖动后的一组图像
        /// </summary>
        /// <param name="image">原始图像</param>
        /// <param name="circles">选定的圆形区域</param>
        /// <returns>抖动后的一组图像</returns>
        public static WriteableBitmap[] GetShakenImages(WriteableBitmap image, List<Circle> circles)
        {
            WriteableBitmap[] outputImages = new WriteableBitmap[21];

            for (int s = 0; s < 21; s++)
            {
                // The grid is read fresh from the source bitmap for each frame; CreateShakenColors
                // leaves its input untouched, so every frame starts from the original pixels.
                int[,] colors = GetColors(image);
                int[,] shakenColors = CreateShakenColors(colors, circles, (s - 10.0) / 2.0);
                outputImages[s] = CreateImage(shakenColors);
            }

            return outputImages;
        }

        /// <summary>
        /// 创建抖动后的图像数据
        /// </summary>
        /// <param name="colors">原始图像数据</param>
        /// <param name="circles">选定的圆形区域</param>
        /// <param name="range">抖动范围</param>
        /// <returns>抖动后的图像数据</returns>
        private static int[,] CreateShakenColors(int[,] colors, List<Circle> circles, double range)
        {
            int height = colors.GetLength(0);
            int width = colors.GetLength(1);
            int[,] shakenColors = new int[height, width];

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Starting from a full copy keeps pixels outside every circle, and any
                    // destination not written below, at their original color.
                    shakenColors[i, j] = colors[i, j];
                }
            }

            foreach (Circle c in circles)
            {
                Point center = c.Center;
                double radius = c.Radius;

                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        // Point takes (x, y), so j is the column and i the row, and the circle's
                        // center is compared in raw bitmap pixel coordinates.
                        Point currentPixel = new Point(j, i);
                        double distance = GetDistance(center, currentPixel);

                        // The tests are nested rings: a pixel within 0.3 of the radius passes all
                        // eight, one within 0.9 only the first two, and each passing test writes
                        // the source pixel at its own offset. Each multiplier is about √2 times
                        // the one before, so inner rings move much further. With range 5, a pixel
                        // at a quarter of the radius is copied to j+3, 4, 6, 8, 12, 17, 25 and 35.
                        // The cast truncates toward zero, so range -5 gives -3, -4 and so on, and
                        // range 0 copies each pixel onto itself.
                        if (distance <= radius * 1.0)
                        {
                            int hShift = (int)(range * 0.6324);
                            // Writes whose target falls outside the row are dropped; because later
                            // pixels and later circles write over earlier results, overlapping
                            // shifts keep the last value written.
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                        if (distance <= radius * 0.9)
                        {
                            int hShift = (int)(range * 0.8944);
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                        if (distance <= radius * 0.8)
                        {
                            int hShift = (int)(range * 1.2649);
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                        if (distance <= radius * 0.7)
                        {
                            int hShift = (int)(range * 1.7888);
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                        if (distance <= radius * 0.6)
                        {
                            int hShift = (int)(range * 2.5298);
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                        if (distance <= radius * 0.5)
                        {
                            int hShift = (int)(range * 3.5777);
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                        if (distance <= radius * 0.4)
                        {
                            int hShift = (int)(range * 5.0596);
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                        if (distance <= radius * 0.3)
                        {
                            int hShift = (int)(range * 7.1554);
                            if (j + hShift >= 0 && j + hShift < width) shakenColors[i, j + hShift] = colors[i, j];
                        }
                    }
                }
            }

            return shakenColors;
        }

        /// <summary>
        /// 获得两点间距离
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>两点间距离</returns>
        private static double GetDistance(Point p1, Point p2)
        {
            // Plain Euclidean distance; e.g. (0,0) to (3,4) gives 5.
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// 获取图像的颜色数据
        /// </summary>
        /// <param name="image">图像</param>
        /// <returns>颜色数据</returns>
        private static int[,] GetColors(WriteableBitmap image)
        {
            int[,] colors = new int[image.PixelHeight, image.PixelWidth];

            // Pixels is row-major with one int per pixel, so with width 480 the index 1000 lands
            // at row 2, column 40.
            for (int i = 0; i < image.Pixels.Length; i++)
            {
                int height = i / image.PixelWidth;
                int width = i % image.PixelWidth;
                colors[height, width] = image.Pixels[i];
            }

            return colors;
        }

        /// <summary>
        /// 根据颜色创建图像
        /// </summary>
        /// <param name="colors">颜色数据</param>
        /// <returns>图像</returns>
        private static WriteableBitmap CreateImage(int[,] colors)
        {
            int height = colors.GetLength(0);
            int width = colors.GetLength(1);
            WriteableBitmap image = new WriteableBitmap(width, height);

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // The inverse of GetColors: row i, column j goes to index i * width + j.
                    image.Pixels[i * width + j] = colors[i, j];
                }
            }

            return image;
        }
    }
}
