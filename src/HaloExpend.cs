/*
 * Spreads each pixel's grey level onto its neighbours to make a halo. The input is passed through
 * `ImageUtil.antiColor` and turned into a matrix of grey means. Each pixel then adds a
 * distance-weighted share of its own grey to every neighbour within a square radius, with each
 * cell capped at 255. The matrix is written to a new bitmap, which goes through `antiColor` again
 * before it is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices.WindowsRuntime;
using DllGetPara;
using DllFastBitmap;

namespace DllImageUtil
{
    /// <summary>
    /// 光晕膨胀
    /// </summary>
    public class HaloExpend
    {
        /// <summary>
        /// 光晕膨胀
        /// </summary>
        public static Bitmap haloExpend(Bitmap bmp, float haloRate, float distanceRate, int neighbourRate)
        {
            bmp = ImageUtil.antiColor(bmp);
            FastBitmap fastBitmap = new FastBitmap(bmp);
            Bitmap resultBmp = new Bitmap(bmp.Width, bmp.Height);
            FastBitmap resultFast = new FastBitmap(resultBmp);
            fastBitmap.Lock();
            resultFast.Lock();
            float[,] bmpMatrix = new float[bmp.Width, bmp.Height];
            for (int x = 0; x < bmp.Width; x++)
            {
                int y = 0;
                while (y < bmp.Height)
                {
                    Color color = fastBitmap.GetPixel(x, y);
                    // The matrix starts as each pixel's own grey mean. Halo contributions are
                    // added on top of it.
                    bmpMatrix[x, y] = (color.R + color.G + color.B) / 3f;
                    y++;
                }
            }
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    // The spread value comes from the bitmap, not the matrix, so halo already
                    // added to a cell never spreads again, and the order of the pixels does not
                    // change the result.
                    Color color = fastBitmap.GetPixel(i, j);
                    float colorValue = (color.R + color.G + color.B) / 3f;
                    addColor(bmp.Width, bmp.Height, ref bmpMatrix, colorValue, i, j, haloRate, distanceRate, neighbourRate);
                }
            }
            for (int i = 0; i < fastBitmap.Width; i++)
            {
                for (int j = 0; j < fastBitmap.Height; j++)
                {
                    int colorValue = (int)bmpMatrix[i, j];
                    // The grey value is also used as alpha, so lower values come out more
                    // transparent.
                    Color color = Color.FromArgb(colorValue, colorValue, colorValue, colorValue);
                    resultFast.SetPixel(i, j, color);
                }
            }
            resultFast.Unlock();
            fastBitmap.Unlock();
            resultBmp = ImageUtil.antiColor(resultBmp);
            return resultBmp;
        }

        private static void addColor(int width, int height, ref float[,] bmpMatrix, float color, int x, int y, float rate, float distanceRate, int neighbourRadius)
        {
            // The window is a square of side 2*radius+1 around (x, y). Cells outside the image are
            // skipped.
            for (int i = x - neighbourRadius; i <= x + neighbourRadius; i++)
            {
                for (int j = y - neighbourRadius; j <= y + neighbourRadius; j++)
                {
                    if (i >= 0 && i < width && j >= 0 && j < height)
                    {
                        // The squared distance is raised to `distanceRate`, so `distanceRate` 0.5
                        // gives the true distance.
                        float distance = (i - x) * (i - x) + (j - y) * (j - y);
                        if (distance == 0)
                        {
                            continue;
                        }
                        distance = (float)Math.Pow(distance, distanceRate);
                        // With color 200, rate 0.1 and offset (1,1): squared distance 2, raised to
                        // 0.5, gives about 1.414, so the cell gains about 14.1.
                        bmpMatrix[i, j] += color / distance * rate;
                        if (bmpMatrix[i, j] >= 255)
                        {
                            bmpMatrix[i, j] = 255;
                        }
                    }
                }
            }
        }
    }

}
