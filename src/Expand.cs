/*
 * Darkens (dilates) the dark areas of a bitmap: a pixel inside a chosen rectangle turns black when
 * some nearby pixel of the source is dark enough. `expend(Bitmap, Rectangle)` does one pass over a
 * 3x3 neighbourhood, and `expend(Bitmap)` runs that pass over almost the whole image.
 * `centerExpend` runs two full passes and then two more on a centred rectangle. `expend_horizon`
 * does the same kind of pass with a horizontal window of 11 pixels. Each pass reads the source
 * bitmap and writes a clone of it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices.WindowsRuntime;
using DllFastBitmap;

namespace DllImageUtil
{
    /// <summary>
    /// 图片变换中涉及到的运算：膨胀。
    /// </summary>
    public class Expand
    {

        public static Bitmap centerExpend(Bitmap bmp, float centerExpendRate)
        {
            // Each `expend` call disposes the bitmap it receives, so the caller's `bmp` is used up
            // and only the returned bitmap stays valid.
            bmp = expend(bmp);
            bmp = expend(bmp);
            // For a 200x100 image and rate 0.5: leftMargin = 200*0.5/2+1 = 51, topMargin = 26,
            // width = 101, height = 51, giving the rectangle (51,26,101,51).
            float leftMargin = bmp.Width * (1 - centerExpendRate) / 2 + 1;
            float topMargin = bmp.Height * (1 - centerExpendRate) / 2 + 1;
            float width = bmp.Width * centerExpendRate + 1;
            float height = bmp.Height * centerExpendRate + 1;
            Rectangle rect = new Rectangle((int)leftMargin, (int)topMargin, (int)width, (int)height);
            // These two passes are limited to the centred rectangle, so the centre gets four
            // dilation passes and the rest of the image gets two.
            bmp = expend(bmp, rect);
            bmp = expend(bmp, rect);
            return bmp;
        }

        /// <summary>
        /// 膨胀
        /// </summary>
        public static Bitmap expend(Bitmap image)
        {
            // For a 100x80 image: left = 1+99-1 = 99, which stays below Width, so x runs 1..97;
            // top = 80, which is clamped to Height, so y runs 1..78.
            Rectangle rect = new Rectangle(1, 1, image.Width - 1, image.Height - 1);
            return expend(image, rect);
        }


        /// <summary>
        /// 水平一维膨胀
        /// </summary>
        public static Bitmap expend_horizon(Bitmap image, Rectangle rect)
        {
            // The clone is written and the untouched `image` is read, so pixels blackened in this
            // pass do not spread any further in the same pass.
            Bitmap temp = (Bitmap)image.Clone();
            FastBitmap fastBitmap_image = new FastBitmap(temp);
            fastBitmap_image.Lock();
            // The right and bottom bounds are clamped to the image size before the loops subtract
            // one more, which keeps x and y inside the bitmap.
            int left = rect.Left + rect.Width - 1;
            if (left >= image.Width)
            {
                left = image.Width;
            }
            int top = rect.Top + rect.Height;
            if (top >= image.Height - 1)
            {
                top = image.Height;
            }
            for (int x = rect.Left; x < left - 1; x++)
            {
                for (int y = rect.Top; y < top - 1; y++)
                {
                    bool isEdgePoint = transToBlack_horizon(image, x, y);
                    if (isEdgePoint)
                    {
                        fastBitmap_image.SetPixel(x, y, Color.Black);
                    }
                }
            }
            fastBitmap_image.Unlock();
            return fastBitmap_image._bitmap;
        }

        /// <summary>
        /// 标准化膨胀
        /// </summary>
        public static Bitmap expend(Bitmap image, Rectangle rect)
        {
            // The clone receives the black pixels while `transToBlack` reads `image`, so one call
            // grows each dark region by exactly one pixel.
            var temp = (Bitmap)image.Clone();
            var g = Graphics.FromImage(temp);
            int left = rect.Left + rect.Width - 1;
            if (left >= image.Width)
            {
                left = image.Width;
            }
            int top = rect.Top + rect.Height;
            if (top >= image.Height - 1)
            {
                top = image.Height;
            }
            for (int x = rect.Left; x < left - 1; x++)
            {
                for (int y = rect.Top; y < top - 1; y++)
            {
                    bool isEdgePoint = transToBlack(image, x, y);
                    if (isEdgePoint)
                    {
                        temp.SetPixel(x, y, Color.Black);
                    }
                }
            }
            g.Dispose();
            // The input bitmap is disposed here, so callers must replace their reference with the
            // returned bitmap.
            image.Dispose();
            return temp;
        }

        /// <summary>
        /// Scans the same row from x-5 to x+5 and skips columns outside the bitmap. It returns true
        /// as soon as it finds a pixel whose R+G+B is at most 400.
        /// </summary>
        private static bool transToBlack_horizon(Bitmap bitmap, int x, int y)
        {
            bool[] array = new bool[8];
            for (int i = -5; i <= 5; i++)
            {
                for (int j = 0; j <= 0; j++)
                {
                    int _x = x + i;
                    int _y = y + j;
                    if (_x >= 0 && _x < bitmap.Width && _y >= 0 && _y < bitmap.Height)
                    {
                        var pixelAverage = bitmap.GetPixel(_x, _y);
                        int color = pixelAverage.R + pixelAverage.B + pixelAverage.G;
                        if (color <= 400)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static bool transToBlack(Bitmap bitmap, int x, int y)
        {
            bool[] array = new bool[8];
            // The 3x3 window includes the pixel itself, so a pixel that is already dark also
            // counts as an edge point.
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    int _x = x + i;
                    int _y = y + j;
                    if (_x >= 0 && _x < bitmap.Width && _y >= 0 && _y < bitmap.Height)
                    {
                        var pixelAverage = bitmap.GetPixel(x + i, y + j);
                        int color = pixelAverage.R + pixelAverage.B + pixelAverage.G;
                        // A neighbour of (128,128,128) sums to 384 and turns the pixel black;
                        // (129,128,128) sums to 385 and does not.
                        if (color <= 384)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
