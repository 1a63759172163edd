/*
 * Writes any image GDI+ can load as a binary PGM. readJpg fills a row-major byte buffer of grey
 * levels, and Save writes the P5 header followed by those bytes. pixels, width and height are only
 * set in readJpg, so it must run before Save or PrintPGMInfo.
 */
using System;
using System.Drawing;
using System.IO;
using DllFastBitmap;

namespace PgmUtil
{
    /// <summary>
    /// An 8-bit grey image, written as a binary PGM (P5).
    /// </summary>
    public class PGM
    {
        private int width;
        private int height;
        private int maxGrey = 255;
        private byte[] pixels;

        /// <summary>
        /// Reads any image file as grey levels, (R + G + B) / 3.
        /// </summary>
        public void readJpg(string fileName)
        {
            Bitmap bmp = (Bitmap)DllImageLoad.ImageUtil.FromFile(fileName);
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            width = fb.Width;
            height = fb.Height;
            pixels = new byte[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = fb.GetPixel(x, y);
                    // Row-major order (y * width + x) is the order in which P5 stores its samples.
                    // The mean of R, G and B ignores alpha.
                    pixels[y * width + x] = (byte)((c.R + c.G + c.B) / 3);
                }
            }
            fb.Unlock();
            bmp.Dispose();
        }

        public void PrintPGMInfo()
        {
            Console.WriteLine("width:" + width + " height:" + height + " maxGrey:" + maxGrey);
        }

        public void Save(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                // maxGrey 255 means one byte per sample, which matches the byte buffer. For
                // example, a 3×2 image gives the header "P5\n3 2\n255\n" followed by 6 bytes.
                byte[] header = System.Text.Encoding.ASCII.GetBytes("P5\n" + width + " " + height + "\n" + maxGrey + "\n");
                fs.Write(header, 0, header.Length);
                fs.Write(pixels, 0, pixels.Length);
            }
        }
    }
}
