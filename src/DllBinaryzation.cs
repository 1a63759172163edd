/*
 * Turns an image black and white in two passes over FastBitmap buffers. The first pass counts each
 * pixel's grey level into a 256-bin histogram, getOtsuThreshold picks the cut from it, and the
 * second pass writes white or black into a new bitmap of the same size. Both wrappers stay locked
 * across the passes because GetPixel and SetPixel only reach the copied buffer.
 */
using System.Drawing;
using DllFastBitmap;

namespace DllBinaryzation
{
    public class Binaryzation
    {
        /// <summary>
        /// Black and white by Otsu's threshold, the grey level that best splits the image's own
        /// histogram into two classes: pixels above it turn white, the rest black.
        /// </summary>
        public static Bitmap binaryzationImg(Bitmap bmp)
        {
            Bitmap result = new Bitmap(bmp.Width, bmp.Height);
            FastBitmap fb = new FastBitmap(bmp);
            FastBitmap fbResult = new FastBitmap(result);
            fb.Lock();
            fbResult.Lock();
            int[] histogram = new int[256];
            for (int x = 0; x < fb.Width; x++)
            {
                for (int y = 0; y < fb.Height; y++)
                {
                    histogram[grey(fb.GetPixel(x, y))]++;
                }
            }
            int threshold = getOtsuThreshold(histogram, fb.Width * fb.Height);
            for (int x = 0; x < fb.Width; x++)
            {
                for (int y = 0; y < fb.Height; y++)
                {
                    fbResult.SetPixel(x, y, grey(fb.GetPixel(x, y)) > threshold ? Color.White : Color.Black);
                }
            }
            fb.Unlock();
            fbResult.Unlock();
            return result;
        }

        /// <summary>
        /// Plain mean of R, G and B, with alpha ignored. Integer division keeps it in 0..255, so it
        /// always fits the histogram; e.g. (255, 0, 0) gives 85.
        /// </summary>
        private static int grey(Color c)
        {
            return (c.R + c.G + c.B) / 3;
        }

        private static int getOtsuThreshold(int[] histogram, int total)
        {
            double sumAll = 0;
            for (int i = 0; i < 256; i++)
            {
                sumAll += (double)i * histogram[i];
            }
            double sumBack = 0;
            int countBack = 0;
            double bestVariance = -1;
            int threshold = 0;
            // Each t splits the levels into a background (0..t) and a foreground. The score
            // countBack × countFore × (meanBack − meanFore)² is kept at its largest, and strict >
            // keeps the lowest t on ties. An image of a single grey level skips every t and gets
            // 0.
            for (int t = 0; t < 256; t++)
            {
                countBack += histogram[t];
                sumBack += (double)t * histogram[t];
                int countFore = total - countBack;
                if (countBack == 0 || countFore == 0)
                {
                    continue;
                }
                double meanBack = sumBack / countBack;
                double meanFore = (sumAll - sumBack) / countFore;
                double variance = (double)countBack * countFore * (meanBack - meanFore) * (meanBack - meanFore);
                if (variance > bestVariance)
                {
                    bestVariance = variance;
                    threshold = t;
                }
            }
            return threshold;
        }
    }
}
