/*
 * Loads an image file and paints white every pixel whose summed R+G+B is above a threshold,
 * leaving the other pixels unchanged. The pixels are changed in place through a locked
 * `FastBitmap`, and the same bitmap is returned.
 */
using DllBasicStruct;
using DllFastBitmap;
using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;

namespace DllImageUtil
{
    /// <summary>
    /// 图像过滤器
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// 亮度超过阈值的像素置为白色
        /// </summary>
        public static Bitmap filter(string fileName, int valve)
        {
            var image = ImageUtil.FromFile(fileName);
            var width = image.Width;
            var height = image.Height;
            Bitmap bitmap =(Bitmap) image;
            FastBitmap fastBitmap = new FastBitmap(bitmap);
            fastBitmap.Lock();
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color color = fastBitmap.GetPixel(x, y);
                    int colorValue = color.R + color.B + color.G;
                    // The sum ranges from 0 to 765. With valve 600, (210,200,200) = 610 becomes
                    // white. A valve of 765 or more changes nothing, and a negative valve whitens
                    // every pixel.
                    if (colorValue > valve)
                    {
                        fastBitmap.SetPixel(x, y, Color.White);
                    }
                }
            }
            fastBitmap.Unlock();
            // The returned bitmap is the loaded image itself, changed in place.
            return bitmap;
        }

    }
}
