using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DllFastBitmap
{
    /// <summary>
    /// Pixel access to a bitmap through locked bits. Lock copies the pixels, as 32-bit ARGB
    /// whatever the bitmap's own format, into a buffer that GetPixel and SetPixel read and
    /// write; Unlock writes them back.
    /// </summary>
    public class FastBitmap : IDisposable
    {
        public Bitmap _bitmap;
        private BitmapData data;
        private int[] pixels;
        private int width;
        private int height;

        public FastBitmap(Bitmap bitmap)
        {
            _bitmap = bitmap;
            width = bitmap.Width;
            height = bitmap.Height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public void Lock()
        {
            data = _bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            pixels = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * width, width);
            }
        }

        public void Unlock()
        {
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(pixels, y * width, data.Scan0 + y * data.Stride, width);
            }
            _bitmap.UnlockBits(data);
            data = null;
        }

        public Color GetPixel(int x, int y)
        {
            return Color.FromArgb(pixels[index(x, y)]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[index(x, y)] = color.ToArgb();
        }

        private int index(int x, int y)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                throw new ArgumentOutOfRangeException("x, y", "(" + x + ", " + y + ") lies outside the bitmap");
            }
            return y * width + x;
        }

        public void Save(string fileName)
        {
            _bitmap.Save(fileName);
        }

        /// <summary>
        /// Releases the pixel buffer only; the wrapped bitmap stays with its owner.
        /// </summary>
        public void Dispose()
        {
            pixels = null;
        }
    }
}
