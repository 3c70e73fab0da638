/*
 * Recolors or scales the brightness of images pixel by pixel on a new Bitmap copy, leaving the
 * source image untouched. Fully transparent pixels are skipped and each pixel keeps its alpha, so
 * icon outlines and antialiased edges survive.
 */
using System;
using System.Drawing;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    internal static class ImageManipulator
    {
        /// <summary>
        /// Every visible pixel takes the target RGB. With white, (A 128, 10, 20, 30) becomes (128,
        /// 255, 255, 255).
        /// </summary>
        public static Image Colorize(this Image image, Color color)
        {
            var bitmap = new Bitmap(image);
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    if (pixel.A <= 0)
                    {
                        continue;
                    }

                    Color newColor = Color.FromArgb(pixel.A, color.R, color.G, color.B);
                    bitmap.SetPixel(x, y, newColor);
                }
            }

            return bitmap;
        }

        public static Image Colorize(this Image image, Color srcColor, Color destColor, float treshold)
        {
            var bitmap = new Bitmap(image);
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = bitmap.Height - 1; y >= 0; y--)
                {
                    Color srcPixel = bitmap.GetPixel(x, y);
                    // The distance is the mean absolute channel difference scaled to 0..1. A pixel
                    // (200, 200, 200) compared with white gives 165 / 255 / 3 ≈ 0.216, so it is
                    // recolored only when treshold is greater than that.
                    if (srcPixel.A > 0 && (Math.Abs(srcPixel.R - srcColor.R) +
                                    Math.Abs(srcPixel.G - srcColor.G) +
                                    Math.Abs(srcPixel.B - srcColor.B)) / (255f) / 3 < treshold)
                    {
                        Color destPixel = Color.FromArgb(srcPixel.A, destColor.R, destColor.G, destColor.B);
                        bitmap.SetPixel(x, y, destPixel);
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Multiplies each channel by factor, so 0.5 turns (200, 100, 50) into (100, 50, 25). A
        /// result above 255 makes Color.FromArgb throw ArgumentException, so factors above 1 only
        /// suit dark enough pixels.
        /// </summary>
        public static Image AdjustBrightness(Image image, double factor)
        {
            var bitmap = new Bitmap(image);
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    if (pixel.A <= 0)
                    {
                        continue;
                    }

                    Color newColor = Color.FromArgb(pixel.A, (int)(factor * pixel.R), (int)(factor * pixel.G), (int)(factor * pixel.B));
                    bitmap.SetPixel(x, y, newColor);
                }
            }

            return bitmap;
        }
    }
}
