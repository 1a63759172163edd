// Stand-in for the outside CannyEdgeDetectionCSharp library, which no package registry serves.
// Written from what DllImageUtil calls: a Canny edge detector on the image's grey levels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CannyEdgeDetectionCSharp
{
    /// <summary>
    /// Canny edge detection: Gaussian smoothing, the gradient, non-maximum suppression, and
    /// hysteresis between the two thresholds. The gradient is the central difference of the
    /// smoothed grey levels (0..255). The border that the mask does not cover holds no edge.
    /// </summary>
    public class Canny
    {
        /// <summary>
        /// 1 where an edge passes, 0 elsewhere, indexed [x, y].
        /// </summary>
        public int[,] EdgeMap;

        private readonly int width;
        private readonly int height;

        public Canny(Bitmap input, float highThreshold, float lowThreshold, int gaussianMaskSize, float sigma)
        {
            width = input.Width;
            height = input.Height;
            float[,] smooth = gaussianSmooth(readGrey(input), gaussianMaskSize, sigma);

            float[,] magnitude = new float[width, height];
            float[,] angle = new float[width, height];
            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    float gx = smooth[x + 1, y] - smooth[x - 1, y];
                    float gy = smooth[x, y + 1] - smooth[x, y - 1];
                    magnitude[x, y] = (float)Math.Sqrt(gx * gx + gy * gy);
                    angle[x, y] = (float)(Math.Atan2(gy, gx) * 180 / Math.PI);
                }
            }

            int border = Math.Max(gaussianMaskSize / 2, 1);
            float[,] thin = new float[width, height];
            for (int x = border; x < width - border; x++)
            {
                for (int y = border; y < height - border; y++)
                {
                    float a = angle[x, y] < 0 ? angle[x, y] + 180 : angle[x, y];
                    int dx, dy;
                    if (a < 22.5 || a >= 157.5) { dx = 1; dy = 0; }
                    else if (a < 67.5) { dx = 1; dy = 1; }
                    else if (a < 112.5) { dx = 0; dy = 1; }
                    else { dx = -1; dy = 1; }
                    float m = magnitude[x, y];
                    if (m > magnitude[x + dx, y + dy] && m >= magnitude[x - dx, y - dy])
                    {
                        thin[x, y] = m;
                    }
                }
            }

            EdgeMap = new int[width, height];
            Stack<Point> stack = new Stack<Point>();
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (thin[x, y] >= highThreshold && EdgeMap[x, y] == 0)
                    {
                        EdgeMap[x, y] = 1;
                        stack.Push(new Point(x, y));
                    }
                    while (stack.Count > 0)
                    {
                        Point p = stack.Pop();
                        for (int i = p.X - 1; i <= p.X + 1; i++)
                        {
                            for (int j = p.Y - 1; j <= p.Y + 1; j++)
                            {
                                if (i >= 0 && j >= 0 && i < width && j < height && EdgeMap[i, j] == 0 && thin[i, j] >= lowThreshold)
                                {
                                    EdgeMap[i, j] = 1;
                                    stack.Push(new Point(i, j));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The map as a picture of the input's size: edges white on black.
        /// </summary>
        public Bitmap DisplayImage(int[,] map)
        {
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            int[] pixels = new int[width * height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    pixels[y * width + x] = map[x, y] > 0 ? Color.White.ToArgb() : Color.Black.ToArgb();
                }
            }
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(pixels, y * width, data.Scan0 + y * data.Stride, width);
            }
            bmp.UnlockBits(data);
            return bmp;
        }

        private float[,] readGrey(Bitmap input)
        {
            BitmapData data = input.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] row = new int[width];
            float[,] grey = new float[width, height];
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, width);
                for (int x = 0; x < width; x++)
                {
                    Color c = Color.FromArgb(row[x]);
                    grey[x, y] = (c.R + c.G + c.B) / 3f;
                }
            }
            input.UnlockBits(data);
            return grey;
        }

        /// <summary>
        /// Separable Gaussian blur with a maskSize-wide kernel; pixels past the edge repeat the
        /// edge.
        /// </summary>
        private float[,] gaussianSmooth(float[,] grey, int maskSize, float sigma)
        {
            int half = maskSize / 2;
            float[] kernel = new float[2 * half + 1];
            float sum = 0;
            for (int i = -half; i <= half; i++)
            {
                kernel[i + half] = (float)Math.Exp(-(i * i) / (2 * sigma * sigma));
                sum += kernel[i + half];
            }
            float[,] horizontal = new float[width, height];
            float[,] result = new float[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    float v = 0;
                    for (int i = -half; i <= half; i++)
                    {
                        v += kernel[i + half] * grey[Math.Min(Math.Max(x + i, 0), width - 1), y];
                    }
                    horizontal[x, y] = v / sum;
                }
            }
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    float v = 0;
                    for (int i = -half; i <= half; i++)
                    {
                        v += kernel[i + half] * horizontal[x, Math.Min(Math.Max(y + i, 0), height - 1)];
                    }
                    result[x, y] = v / sum;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// The same detector under the name that callers construct.
    /// </summary>
    public class CannyFast : Canny
    {
        public CannyFast(Bitmap input, float highThreshold, float lowThreshold, int gaussianMaskSize, float sigma)
            : base(input, highThreshold, lowThreshold, gaussianMaskSize, sigma)
        {
        }
    }
}
