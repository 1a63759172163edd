/*
 * Static helpers built on System.Drawing bitmaps: brightness measures, similarity scores, cropping
 * to content bounds, resizing, rotation, mask compositing, threshold filters, format conversion,
 * base64 conversion and placement of small character tiles onto grid canvases. Methods that take a
 * file name load it (usually through FromFile), transform it and usually write the result under a
 * GUID name in a debug or temp directory, returning that path. Bitmap overloads return a result,
 * which for several of them is the input modified in place. Pixel loops go through FastBitmap
 * between Lock and Unlock, or through Bitmap.GetPixel and SetPixel. The static fields written at
 * run time are g and bmpDest.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System;
using System.IO;
using System.Drawing.Drawing2D;
using CannyEdgeDetectionCSharp;
using DllFastBitmap;
namespace DllImageUtil
{
    /// <summary>
    /// 图片处理类
    /// </summary>
    public class ImageUtil
    {
        /// <summary>
        /// Graphics shared across calls: changeImgSize(string, int, int) and both
        /// normalizationImageSizePng overloads assign it before drawing, while
        /// copyImageWithStaticMemory assigns it only when it first creates bmpDest and draws
        /// through whatever it holds on later calls.
        /// </summary>
        static Graphics g;
        /// <summary>
        /// 计算点阵上亮点的平均值，越大说明图像越亮；越小说明图像越灰暗或黑暗
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static int getSunlight_RGB(System.Drawing.Bitmap bmp,int valve=100,int step=15)
        {
            UInt64 total = 0;
            int pointCount = 0;

            // The parameter is rebound to the sampled copy, so the caller's bitmap is only read. A
            // bitmap narrower or shorter than step gives the copy a zero dimension, which the
            // Bitmap constructor rejects.
            bmp = changeImageSize_fast(bmp,step);
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();

            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i,j);
                    // Brightness here is the largest channel, so saturated red (255, 0, 0) counts
                    // as fully bright, unlike the channel sums used by getSunLine.
                    int p = getMAX(c.R, c.G, c.B);
                    // Strictly greater: a pixel whose largest channel equals valve is left out of
                    // both the total and the count.
                    if (p > valve)
                    { 
                        total += (ulong)p;
                        pointCount++;
                    }
                }
            }
            fb.Unlock();
            Console.WriteLine("getSunlight point count:" + pointCount);
            Console.WriteLine("getSunlight point total:" + total);
            // No sampled pixel brighter than valve: returns 0 instead of dividing by zero, so 0
            // means nothing bright was found rather than a measured level.
            if (pointCount == 0)
            {
                return 0;
            }
            // Integer division truncates: a total of 251 over 2 pixels gives 125.
            UInt64 gray = total / (ulong)pointCount;
            return (int)gray;
        }

        /// <summary>
        /// Largest of three values: the larger of a and b is kept in t and then compared with c.
        /// For (10, 40, 30), t becomes 40, which beats 30; on ties the returned value is the same
        /// number either way.
        /// </summary>
        private static int getMAX(int a, int b, int c)
        {
            int t = b;
            if (a > b)
            {
                t = a;
            }
            if (t > c)
                return t;
            return c;
        }

        /// <summary>
        /// 计算点阵上亮点的平均值，越大说明图像越亮；越小说明图像越灰暗或黑暗
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static int getSunLine(System.Drawing.Bitmap bmp, int step = 15)
        {
            int total = 0;
            int pointCount = 0;
            bmp = changeImageSize_fast(bmp, step);
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = bmp.GetPixel(i, j);
                    int sum = c.R + c.G + c.B;
                    // Sums above 384 count: (200, 100, 90) sums to 390 and is included, while mid
                    // grey (128, 128, 128) sums to exactly 384 and is not.
                    if (sum > 384)
                    { 
                        total += sum;
                        pointCount++;
                    }
                }
            }
            if (pointCount == 0)
            {
                return 0;
            }
            // Truncating mean of the qualifying sums, so the result is either 0 or between 385 and
            // 765.
            int gray = total / pointCount;
            return gray;
        }

        /// <summary>
        /// Repeats getSunLine's computation and reports whether the resulting mean exceeds valve.
        /// With the default 300 any non-empty result passes, because every averaged sum is already
        /// above 384; a mean of 450 with valve 500 gives false. No qualifying pixel also gives
        /// false.
        /// </summary>
        public static bool checkSunLine(System.Drawing.Bitmap bmp, int valve=300, int step = 15)
        {
            int total = 0;
            int pointCount = 0;
            bmp = changeImageSize_fast(bmp, step);
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = bmp.GetPixel(i, j);
                    int sum = c.R + c.G + c.B;
                    if (sum > 384)
                    {
                        total += sum;
                        pointCount++;
                    }
                }
            }
            if (pointCount == 0)
            {
                return false;
            }
            int gray = total / pointCount;
            if (gray > valve)
                return true;
            return false;
        }

        /// <summary>
        /// Re-encodes an image file as TIFF with a compression value chosen by zipKind. The bitmap
        /// is built from an open FileStream, which GDI+ may read from for the bitmap's whole life,
        /// so the stream is closed only after saving and disposing.
        /// </summary>
        public static void zipTiff(string fileName, string outputFileName, string zipKind)
        {
            FileStream fs = File.OpenRead(fileName);
            System.Drawing.Bitmap bmp = new Bitmap(fs);
            ImageCodecInfo Info = GetTiffEncoderInfo("image/tiff");
            var encoder = System.Drawing.Imaging.Encoder.Compression;
            EncoderParameter parameter;
            EncoderParameters pars = new EncoderParameters(1);

            // Case-sensitive matches on "rle", "lzw", "ccitt3" and "ccitt4"; any other string,
            // including null or "LZW", falls to the final branch and its value 6.
            if (zipKind == "rle")
            {
                parameter = new EncoderParameter(encoder,5L);
                pars.Param[0] = parameter;
            }
            else if (zipKind == "lzw")
            {
                parameter = new EncoderParameter(encoder, 2L);
                pars.Param[0] = parameter;
            }
            else if (zipKind == "ccitt3")
            {
                parameter = new EncoderParameter(encoder, 3L);
                pars.Param[0] = parameter;
            }
            else if (zipKind == "ccitt4")
            {
                parameter = new EncoderParameter(encoder, 4L);
                pars.Param[0] = parameter;
            }
            else
            {
                parameter = new EncoderParameter(encoder, 6L);
                pars.Param[0] = parameter;
            }

            // Info comes from GetTiffEncoderInfo and is null when no installed encoder reports the
            // "image/tiff" MIME type.
            bmp.Save(outputFileName, Info, pars);
            bmp.Dispose();
            fs.Close();
        }

        /// <summary>
        /// Linear search of the installed GDI+ encoders for an exact MIME-type match, returning
        /// null when none matches. Nothing here limits it to TIFF; it does the same work as
        /// GetEncoderInfo.
        /// </summary>
        private static ImageCodecInfo GetTiffEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        #region 与微信相识度算法对比

        /// <summary>
        /// 求两张图的相似度,用的老办法比对像素，如果像素一样就认为相似
        /// </summary>
        /// <param name="map1"></param>
        /// <param name="map2"></param>
        public static float xsdsf9(Bitmap map1, Bitmap map2, bool jc)
        {

            int width = map1.Width;
            int height = map1.Height;
            long j_number = 0;

            FastBitmap f1 = new FastBitmap(map1);
            FastBitmap f2 = new FastBitmap(map2);
            f1.Lock();
            f2.Lock();

            if (jc)
            {
            }
            // Only the overlapping area of the two images is compared, but the ratio below divides
            // by the size of map1. A smaller map2 therefore counts its missing area as similar.
            int width2 = map1.Width < map2.Width ? map1.Width : map2.Width;
            int height2 = map1.Height < map2.Height ? map1.Height : map2.Height;
            // Starting at 1 and stopping one short of the overlap keeps the 3x3 window read by
            // getNeighbourPointSimilar inside both images.
            for (int x = 1; x < width2 - 1; x++)
            {
                for (int y = 1; y < height2 - 1; y++)
                {
                    Color c1 = f1.GetPixel(x, y);
                    Color c2 = f2.GetPixel(x, y);
                    // Range 1 compares against the nine map2 pixels centred on (x, y) and keeps
                    // the smallest difference, so a one-pixel shift between the images still
                    // counts as a match.
                    float pc = getNeighbourPointSimilar(f1, f2, x, y, 1);
                    // A best match under 5 is treated as the same pixel; 5 or more adds to the
                    // count of differing pixels.
                    if (pc < 5)
                    {

                    }
                    else
                    {
                        j_number++;
                    }
                }
            }
            f1.Unlock();
            f2.Unlock();

            long total_number = width * height;

            // The float cast makes this a fractional division, so a few differing pixels do not
            // truncate to 0.
            float j = (float)(j_number) / total_number;
            return 1.0F - j;
        }

        /// <summary>
        /// Smallest mean absolute channel difference between the fb1 pixel at (x, y) and any fb2
        /// pixel in the square of side 2*range+1 around the same point. The starting value 1000
        /// exceeds the largest possible difference of 255, so the first comparison always replaces
        /// it. For (100, 100, 100) against (103, 98, 100) the difference is (3 + 2 + 0) / 3, about
        /// 1.67. Callers must keep the square inside fb2.
        /// </summary>
        private static float getNeighbourPointSimilar(FastBitmap fb1, FastBitmap fb2, int x, int y, int range)
        {
            Color c = fb1.GetPixel(x, y);
            float cc = 1000;
            for (int i = x - range; i <= x + range; i++)
            {
                for (int j = y - range; j <= y + range; j++)
                {
                    Color cnb = fb2.GetPixel(i, j);
                    // Sums three absolute channel differences; dividing by 3 on the next line
                    // turns it into a per-channel average from 0 to 255.
                    float f = System.Math.Abs(c.R - cnb.R) + System.Math.Abs(c.G - cnb.G) + System.Math.Abs(c.B - cnb.B);
                    f = f / 3;
                    if (cc > f)
                        cc = f;
                }
            }
            return cc;

        }

        /// <summary>
        /// 求两张图的相似度,用的老办法比对像素，如果像素一样就认为相似
        /// </summary>
        /// <param name="map1"></param>
        /// <param name="map2"></param>
        public static float xsdsf(Bitmap map1, Bitmap map2, bool jc)
        {

            int width = map1.Width;
            int height = map1.Height;
            long j_number = 0;

            Bitmap new_map = new Bitmap(width, height);

            if (jc)
            {
            }
            int width2 = map1.Width < map2.Width ? map1.Width : map2.Width;
            int height2 = map1.Height < map2.Height ? map1.Height : map2.Height;
            for (int x = 0; x < width2; x++)
            {
                for (int y = 0; y < height2; y++)
                {
                    Color c1 = map1.GetPixel(x, y);
                    Color c2 = map2.GetPixel(x, y);
                    // The test works on channel sums only, so (10, 20, 30) and (30, 20, 10) match
                    // even though their colours differ.
                    if (System.Math.Abs((c1.B + c1.G + c1.R) - (c2.B + c2.G + c2.R)) < 2)
                    {
                        new_map.SetPixel(x, y, Color.FromArgb(0, 0, 0));
                    }
                    else
                    {
                        new_map.SetPixel(x, y, Color.FromArgb(1, 1, 1));
                        j_number++;
                    }
                }
            }

            long total_number = width * height;

            float j = (float)(j_number) / total_number;
            return 1.0F - j;
        }


        #endregion
        #region 文字图片相关处理算法

        /// <summary>
        /// 从文件加载图片时使用
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Image FromFile(string path)
        {
            if (path == null)
            {
                Bitmap bmp = new Bitmap(300, 300);
                return bmp;
            }
            Image img = DllImageLoad.ImageUtil.FromFile(path);
            return img;
        }

        /// <summary>
        /// 输入文件名，返回写入的pgm文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string transToPgm(string fileName)
        {
            PgmUtil.PGM pgm = new PgmUtil.PGM();
            pgm.readJpg(fileName);
            pgm.PrintPGMInfo();
            Console.WriteLine("begin write pgm file ");
            string newfilename = null;
            try
            {
                newfilename = DllGetPara.Para.debugDir + System.Guid.NewGuid() + @".pgm";
                pgm.Save(newfilename);
                Console.WriteLine("begin write pgm file ok ");

            }
            catch (Exception e)
            {
                Console.WriteLine("begin write pgm file failed ");
                Console.WriteLine(e.Message + e.StackTrace);
                throw e;
            }
            return newfilename;
        }

        /// <summary>
        /// Flips an image file left to right and saves the result as PNG in the debug directory.
        /// Column i moves to Width-1-i: in a 5-pixel-wide image column 0 goes to 4, column 1 to 3,
        /// and the middle column 2 stays put; rows keep their order.
        /// </summary>
        public static string mirror(string fileName)
        {
            Bitmap img = (Bitmap)FromFile(fileName);
            FastBitmap fb = new FastBitmap(img);
            Bitmap newImg = new Bitmap(img.Width, img.Height);
            FastBitmap newFb = new FastBitmap(newImg);
            fb.Lock();
            newFb.Lock();
            for (int i = 0; i < fb.Width; i++)
            {
                for (int j = 0; j < fb.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    newFb.SetPixel(fb.Width - 1 - i, j, c);
                }
            }
            fb.Unlock();
            newFb.Unlock();
            string newName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".png";
            newImg.Save(newName);
            return newName;
        }

        /// <summary>
        /// In-memory form of the horizontal flip: the input is only read and a new bitmap of the
        /// same size receives the mirrored pixels.
        /// </summary>
        public static Bitmap mirror(Bitmap bmp)
        {
            FastBitmap fb = new FastBitmap(bmp);
            Bitmap newImg = new Bitmap(bmp.Width, bmp.Height);
            FastBitmap newFb = new FastBitmap(newImg);
            fb.Lock();
            newFb.Lock();
            for (int i = 0; i < fb.Width; i++)
            {
                for (int j = 0; j < fb.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    newFb.SetPixel(fb.Width - 1 - i, j, c);
                }
            }
            fb.Unlock();
            newFb.Unlock();
            return newImg;
        }



        /// <summary>
        /// 图片有透明的部分，取得你不透明部分的矩形
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Rectangle getNotTransparentRectangle(Bitmap bmp)
        {
            int limit = 300;
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            int startX = 0;
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    // The test is on colour only: (90, 90, 90) with sum 270 qualifies, (100, 100,
                    // 100) with sum 300 does not.
                    if (c.R + c.G + c.B < limit)
                    {
                        startX = i;
                        goto l1;
                    }
                }
            }
            // Reached only when the column scan finds nothing, since a hit jumps over it. With no
            // dark pixel the fallbacks give startX = Width, endX = 0, startY = Height and endY =
            // 0, so the rectangle has negative width and height.
            startX = bmp.Width;
        l1:
            //find x End
            int endX = bmp.Width;
            for (int i = bmp.Width - 1; i >= 0; i--)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < limit)
                    {
                        endX = i;
                        goto l2;
                    }
                }
            }
            endX = 0;
        l2:
            int startY = 0;
            for (int j = 0; j < bmp.Height; j++)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < limit)
                    {
                        startY = j;
                        goto l3;
                    }
                }
            }
            startY = bmp.Height;
        l3:
            int endY = bmp.Height;
            for (int j = bmp.Height - 1; j >= 0; j--)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < limit)
                    {
                        endY = j;
                        goto l4;
                    }
                }
            }
            endY = 0;
        l4:
            Rectangle r = new Rectangle(startX, startY, endX - startX, endY - startY);
            fb.Unlock();
            return r;

        }
        /// <summary>
        /// 图片有白边的部分，取得非白边部分的矩形
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap getNotEmptyPart_whiteBack(Bitmap bmp)
        {
            Rectangle r = getRectangle_whiteBack(bmp);
            Bitmap newBmp = copyImage(bmp, r);
            return newBmp;
        }
        /// <summary>
        /// Bounding box of near-black pixels, those with R+G+B below 100, found by the same four
        /// goto-exit scans as getNotTransparentRectangle. Only the start-column scan has a
        /// fallback, so an image without such pixels gives startX = Width, endX = Width, startY = 0
        /// and endY = Height, a box of width 0. Width and height exclude the last hit: near-black
        /// pixels in columns 4 through 9 give X = 4 and Width = 5.
        /// </summary>
        public static Rectangle getRectangle_whiteBack(Bitmap bmp)
        {
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            int startX = 0;
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    // (30, 30, 30) sums to 90 and counts as content; (40, 30, 30) sums to exactly
                    // 100 and does not.
                    if (c.R + c.G + c.B < 100)
                    {
                        startX = i;
                        goto l1;
                    }
                }
            }
            startX = bmp.Width;
        l1:
            //find x End
            int endX = bmp.Width;
            for (int i = bmp.Width - 1; i >= 0; i--)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < 100)
                    {
                        endX = i;
                        goto l2;
                    }
                }
            }
        l2:
            int startY = 0;
            for (int j = 0; j < bmp.Height; j++)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < 100)
                    {
                        startY = j;
                        goto l3;
                    }
                }
            }
        l3:
            int endY = bmp.Height;
            for (int j = bmp.Height - 1; j >= 0; j--)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < 100)
                    {
                        endY = j;
                        goto l4;
                    }
                }
            }
        l4:
            Rectangle r = new Rectangle(startX, startY, endX - startX, endY - startY);
            fb.Unlock();
            return r;

        }

        /// <summary>
        /// Bounding box of the pixels with non-zero alpha, using the same four scans. A fully
        /// transparent image gives (Width, 0, 0, Height), since only the first scan has a fallback.
        /// The far column and row are excluded: opaque pixels in columns 2 through 5 give X = 2 and
        /// Width = 3.
        /// </summary>
        public static Rectangle getRectangle(Bitmap bmp)
        {
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            int startX = 0;
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    if (fb.GetPixel(i, j).A > 0)
                    {
                        startX = i;
                        goto l1;
                    }
                }
            }
            startX = bmp.Width;
        l1:
            //find x End
            int endX = bmp.Width;
            for (int i = bmp.Width - 1; i >= 0; i--)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    if (fb.GetPixel(i, j).A > 0)
                    {
                        endX = i;
                        goto l2;
                    }
                }
            }
        l2:
            int startY = 0;
            for (int j = 0; j < bmp.Height; j++)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    if (fb.GetPixel(i, j).A > 0)
                    {
                        startY = j;
                        goto l3;
                    }
                }
            }
        l3:
            int endY = bmp.Height;
            for (int j = bmp.Height - 1; j >= 0; j--)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    if (fb.GetPixel(i, j).A > 0)
                    {
                        endY = j;
                        goto l4;
                    }
                }
            }
        l4:
            Rectangle r = new Rectangle(startX, startY, endX - startX, endY - startY);
            fb.Unlock();
            return r;

        }
        /// <summary>
        /// Pads the image with a white border edgeSize pixels wide on each side: a 100x50 bitmap
        /// with the default 30 becomes 160x110. DrawImage with a Point uses the source's
        /// resolution, so the original appears at pixel size only when its resolution matches the
        /// new canvas.
        /// </summary>
        public static Bitmap addEmptyArea(Bitmap bmp, int edgeSize = 30)
        {
            Bitmap backImg = new Bitmap(bmp.Width + edgeSize * 2, bmp.Height + edgeSize * 2);
            Graphics g = Graphics.FromImage(backImg);
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, backImg.Width, backImg.Height));
            g.DrawImage(bmp, new Point(edgeSize, edgeSize));
            return backImg;
        }

        /// <summary>
        /// 去掉四周的空白区域
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap clearEmptyArea(Bitmap bmp)
        {
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            int startX = 0;
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    // (100, 100, 54) sums to 254 and counts as content; (100, 100, 55) sums to 255
                    // and is treated as background.
                    if (c.R + c.G + c.B < 255)
                    {
                        startX = i;
                        goto l1;
                    }
                }
            }
            startX = bmp.Width;
        l1:
            //find x End
            int endX = bmp.Width;
            for (int i = bmp.Width - 1; i >= 0; i--)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < 255)
                    {
                        endX = i;
                        goto l2;
                    }
                }
            }
        l2:
            int startY = 0;
            for (int j = 0; j < bmp.Height; j++)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < 255)
                    {
                        startY = j;
                        goto l3;
                    }
                }
            }
        l3:
            int endY = bmp.Height;
            for (int j = bmp.Height - 1; j >= 0; j--)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.R + c.G + c.B < 255)
                    {
                        endY = j;
                        goto l4;
                    }
                }
            }
        l4:
            // The end column and row are the last ones with content, so they are counted in.
            Rectangle r = new Rectangle(startX, startY, endX - startX + 1, endY - startY + 1);
            // If no content pixel exists, r starts past the right edge and reading it throws.
            Bitmap newBmp = new Bitmap(r.Width, r.Height);
            FastBitmap newFb = new FastBitmap(newBmp);
            newFb.Lock();

            for (int i = 0; i < r.Width; i++)
            {
                for (int j = 0; j < r.Height; j++)
                {

                    Color c = fb.GetPixel(i + startX, j + startY);
                    int alpha = c.A;
                    // Alpha is carried over explicitly, so transparent pixels inside the box stay
                    // transparent in the crop.
                    Color newColor = Color.FromArgb(alpha, c.R, c.G, c.B);

                    newFb.SetPixel(i, j, newColor);
                }
            }
            fb.Unlock();
            newFb.Unlock();
            return newBmp;

        }

        /// <summary>
        /// 返回去掉空白区域后的图片路径
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string clearHumanEmptyArea(string fileName, bool lowerResolution = false)
        {
            Bitmap bmp = (Bitmap)FromFile(fileName);
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            int startX = 0;
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.A > 0)
                    {
                        startX = i;
                        goto l1;
                    }
                }
            }
            startX = bmp.Width;
        l1:
            //find x End
            int endX = bmp.Width;
            for (int i = bmp.Width - 1; i >= 0; i--)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.A > 0)
                    {
                        endX = i;
                        goto l2;
                    }
                }
            }
        l2:
            int startY = 0;
            for (int j = 0; j < bmp.Height; j++)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.A > 0)
                    {
                        startY = j;
                        goto l3;
                    }
                }
            }
        l3:
            int endY = bmp.Height;
            for (int j = bmp.Height - 1; j >= 0; j--)
            {
                for (int i = 0; i < bmp.Width; i++)
                {
                    Color c = fb.GetPixel(i, j);
                    if (c.A > 0)
                    {
                        endY = j;
                        goto l4;
                    }
                }
            }
        l4:
            Rectangle r = new Rectangle(startX, startY, endX - startX + 1, endY - startY + 1);
            Bitmap newBmp = new Bitmap(r.Width, r.Height);
            FastBitmap newFb = new FastBitmap(newBmp);
            newFb.Lock();

            for (int i = 0; i < r.Width; i++)
            {
                for (int j = 0; j < r.Height; j++)
                {

                    Color c = fb.GetPixel(i + startX, j + startY);
                    int alpha = c.A;
                    Color newColor = Color.FromArgb(alpha, c.R, c.G, c.B);

                    newFb.SetPixel(i, j, newColor);
                }
            }
            fb.Unlock();
            newFb.Unlock();
            // With lowerResolution the crop is scaled so its longer side is 768, shrinking or
            // enlarging as needed: 1000x500 becomes 768x384, and 300x600 becomes 384x768. A square
            // crop goes to the height branch and ends at 768x768.
            if (lowerResolution)
            {
                float maxSize = 768;
                int w1 = 0;
                int h1 = 0;
                if (newFb.Width > newFb.Height)
                {
                    w1 = (int)maxSize;
                    // maxSize is a float, so the whole product is computed before truncation: 768
                    // * 500 / 1000 = 384.
                    h1 = (int)(maxSize * newFb.Height / newFb.Width);
                }
                else
                {
                    h1 = (int)maxSize;
                    w1 = (int)(maxSize * newFb.Width / newFb.Height);
                }
                newBmp = changeImageSize(newBmp, w1, h1);
            }
            string newName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".png";
            savePng(newName, newBmp);
            return newName;
        }

        /// <summary>
        /// 返回的是真实的rate,因为不会出现太大的人像，所以采用较大的缩放范围
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string changeImageSizeAndGetRate(string fileName, out float rate, int maxLength = 512)
        {
            Image image = FromFile(fileName);
            if (image.Width > maxLength || image.Height > maxLength)
            {
                if (image.Width > image.Height)
                {
                    // The extra 0.0001 lifts width * rate just above maxLength, which keeps the
                    // int truncation inside normalizationPng from landing one pixel short at
                    // maxLength - 1.
                    rate = (maxLength + 0.0001f) / image.Width;
                    fileName = changeImageSize(fileName, rate);
                    return fileName;
                }
                else
                {
                    rate = (maxLength + 0.0001f) / image.Height;
                    fileName = changeImageSize(fileName, rate);
                    return fileName;
                }
            }
            rate = 1;
            return fileName;
        }

        /// <summary>
        /// 将图片变成偶数大小，为了后续处理采用的
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string transToEvenNumberSizeImg(string fileName)
        {
            Image img = FromFile(fileName);
            int newWidth = img.Width;
            if (!isEvenNumber(newWidth))
            { newWidth++; }

            int newHeight = img.Height;
            if (!isEvenNumber(newHeight))
            { newHeight++; }
            Bitmap newBitmap = changeImageSize((Bitmap)img, newWidth, newHeight);
            string newFileName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".jpg";
            // Bitmap.Save with only a path picks the encoder from the bitmap's raw format, not
            // from the extension; a bitmap created in memory has no encoder of its own, and GDI+
            // then writes PNG data even under the .jpg name.
            newBitmap.Save(newFileName);
            return newFileName;
        }

        /// <summary>
        ///判断一个整数是否是偶数
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private static bool isEvenNumber(int i)
        {
            int temp = i / 2;
            if (i == temp * 2)//如果整除后的值乘2和原始值相等，则为偶数
            { return true; }
            return false;
        }

        /// <summary>
        /// Builds a PNG whose colours come from the main image and whose alpha is the mask's mean
        /// channel value: a white mask pixel gives an opaque result, black gives full transparency,
        /// and (128, 128, 128) gives alpha 128. The mask is read at the main image's coordinates,
        /// so it must be at least as large; the result is saved in the debug directory and its path
        /// returned.
        /// </summary>
        public static string getTransparentPngByMask(string fileName, string maskFileName)
        {
            Bitmap mainImg = (Bitmap)FromFile(fileName);
            Bitmap mask = (Bitmap)FromFile(maskFileName);
            Bitmap tImg = new Bitmap(mainImg.Width, mainImg.Height);

            FastBitmap fb_mask = new FastBitmap(mask);
            fb_mask.Lock();
            FastBitmap fb_main = new FastBitmap(mainImg);
            fb_main.Lock();
            FastBitmap fb_t = new FastBitmap(tImg);
            fb_t.Lock();
            for (int i = 0; i < mainImg.Width; i++)
            {
                for (int j = 0; j < mainImg.Height; j++)
                {
                    Color mask_color = fb_mask.GetPixel(i, j);
                    int alpha = (mask_color.R + mask_color.G + mask_color.B) / 3;
                    Color main_color = fb_main.GetPixel(i, j);
                    Color newColor = Color.FromArgb(alpha, main_color.R, main_color.G, main_color.B);

                    fb_t.SetPixel(i, j, newColor);
                }
            }
            fb_main.Unlock();
            fb_mask.Unlock();
            fb_t.Unlock();
            string tmpFileName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".png";
            savePng(tmpFileName, tImg);
            return tmpFileName;



        }

        /// <summary>
        /// 将图片替换到背景图上，原先背景图上有数据的进行替换
        /// </summary>
        /// <param name="backGroundImg"></param>
        /// <param name="transparentImage"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Bitmap combineTransparentImage(Bitmap backGroundImg, Bitmap transparentImage, Rectangle rect)
        {

            Bitmap newImage = changeImageSize(transparentImage, rect.Width, rect.Height);
            FastBitmap fb_new = new FastBitmap(newImage);
            fb_new.Lock();
            FastBitmap fb_back = new FastBitmap(backGroundImg);
            fb_back.Lock();
            for (int i = rect.X; i < rect.X + rect.Width; i++)
                for (int j = rect.Y; j < rect.Y + rect.Height; j++)
                {
                    if (i >= backGroundImg.Width || j >= backGroundImg.Height)
                        continue;
                    Color rc = fb_new.GetPixel(i - rect.X, j - rect.Y);
                    int alpha = rc.A;
                    // Foreground weight from 0 to 1; the background gets the remainder, so alpha
                    // 255 replaces the pixel and alpha 0 leaves it unchanged.
                    float rate = (float)alpha / (float)255;

                    Color back_Color = fb_back.GetPixel(i, j);
                    Color floor_color = fb_new.GetPixel(i - rect.X, j - rect.Y);
                    int newR = (int)(floor_color.R * rate + back_Color.R * (1 - rate));
                    int newG = (int)(floor_color.G * rate + back_Color.G * (1 - rate));
                    int newB = (int)(floor_color.B * rate + back_Color.B * (1 - rate));
                    Color newColor = Color.FromArgb(255, newR, newG, newB);
                    fb_back.SetPixel(i, j, newColor);
                }
            fb_new.Unlock();
            fb_back.Unlock();
            return backGroundImg;
        }

        /// <summary>
        /// 将图片替换到背景图上，原先背景图上有数据的进行替换
        /// </summary>
        /// <param name="backGroundImg"></param>
        /// <param name="foreImage"></param>
        /// <param name="maskImage"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Bitmap combineImage(Bitmap backGroundImg, Bitmap foreImage, Bitmap maskImage, Rectangle rect)
        {

            Bitmap newForeImage = changeImageSize(foreImage, rect.Width, rect.Height);
            Bitmap newMaskImage = changeImageSize(maskImage, rect.Width, rect.Height);

            FastBitmap fb_mask = new FastBitmap(newMaskImage);
            fb_mask.Lock();
            FastBitmap fb_newForeImage = new FastBitmap(newForeImage);
            fb_newForeImage.Lock();
            FastBitmap fb_back = new FastBitmap(backGroundImg);
            fb_back.Lock();
            for (int i = rect.X; i < rect.X + rect.Width; i++)
                for (int j = rect.Y; j < rect.Y + rect.Height; j++)
                {
                    if (i >= backGroundImg.Width || j >= backGroundImg.Height)
                        continue;
                    Color rc = fb_mask.GetPixel(i - rect.X, j - rect.Y);
                    int alpha = (rc.R + rc.G + rc.B) / 3;
                    float rate = (float)alpha / (float)255;

                    Color back_Color = fb_back.GetPixel(i, j);
                    Color floor_color = fb_newForeImage.GetPixel(i - rect.X, j - rect.Y);
                    int newR = (int)(floor_color.R * rate + back_Color.R * (1 - rate));
                    int newG = (int)(floor_color.G * rate + back_Color.G * (1 - rate));
                    int newB = (int)(floor_color.B * rate + back_Color.B * (1 - rate));
                    Color newColor = Color.FromArgb(255, newR, newG, newB);
                    fb_back.SetPixel(i, j, newColor);
                }
            fb_newForeImage.Unlock();
            fb_back.Unlock();
            fb_mask.Unlock();
            return backGroundImg;
        }
        /// <summary>
        /// 让一张彩色图通过黑白图片抠图
        /// </summary>
        /// <param name="img"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static Bitmap getMattingImage(Bitmap img, Bitmap mask)
        {
            mask = changeImageSize(mask, img.Width, img.Height);

            FastBitmap fb_img = new FastBitmap(img);
            FastBitmap fb_mask = new FastBitmap(mask);
            Bitmap newImg = new Bitmap(img.Width, img.Height);
            FastBitmap fb_new = new FastBitmap(newImg);
            fb_img.Lock();
            fb_mask.Lock();
            fb_new.Lock();
            for (int i = 0; i < mask.Width; i++)
            {
                for (int j = 0; j < mask.Height; j++)
                {
                    Color c = fb_mask.GetPixel(i, j);
                    int sum = c.R + c.G + c.B;
                    if (sum > 715)
                    { fb_new.SetPixel(i, j, fb_img.GetPixel(i, j)); }

                }
            }
            fb_img.Unlock();
            fb_mask.Unlock();
            fb_new.Unlock();
            return newImg;

        }
        /// <summary>
        /// 让一张彩色图通过黑白图片抠图
        /// </summary>
        /// <param name="img"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static Bitmap getMattingImageNew(Bitmap img, Bitmap mask)
        {
            mask = changeImageSize(mask, img.Width, img.Height);

            FastBitmap fb_img = new FastBitmap(img);
            FastBitmap fb_mask = new FastBitmap(mask);
            Bitmap newImg = new Bitmap(img.Width, img.Height);
            FastBitmap fb_new = new FastBitmap(newImg);
            fb_img.Lock();
            fb_mask.Lock();
            fb_new.Lock();
            for (int i = 0; i < mask.Width; i++)
            {
                for (int j = 0; j < mask.Height; j++)
                {
                    Color c = fb_mask.GetPixel(i, j);
                    int alpha = (c.R + c.G + c.B) / 3;
                    Color imgColor = fb_img.GetPixel(i, j);
                    Color newColor = Color.FromArgb(alpha, imgColor.R, imgColor.G, imgColor.B);
                    fb_new.SetPixel(i, j, newColor);
                }
            }
            fb_img.Unlock();
            fb_mask.Unlock();
            fb_new.Unlock();
            return newImg;

        }

        /// <summary>
        /// 将一张非24色的jpg图片，转换通过两次保存，转换为24色jpg格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string transTo24Bit(string fileName)
        {
            Bitmap b1 = (Bitmap)FromFile(fileName);

            Bitmap newImg = b1.Clone(new Rectangle(0, 0, b1.Width, b1.Height), PixelFormat.Format24bppRgb);
            string newFileName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".jpg";
            savePng(newFileName, newImg);
            return newFileName;
        }

        /// <summary>
        /// 将一张图片转换为一张黑白图片，图片内有文字是白色，没有的是黑色
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string transToBlackBackWhiteColorImg(string fileName)
        {
            Bitmap b1 = (Bitmap)FromFile(fileName);
            Bitmap newImg = null;


            newImg = new Bitmap(b1.Width, b1.Height);
            for (int i = 0; i < b1.Width; i++)
            {
                for (int j = 0; j < b1.Height; j++)
                {
                    // Only alpha is read, so an opaque black pixel still becomes white.
                    if (b1.GetPixel(i, j).A > 0)
                    { newImg.SetPixel(i, j, Color.White); }
                    else
                    { newImg.SetPixel(i, j, Color.Black); }
                }
            }

            Bitmap newImg2 = (Bitmap)newImg.Clone();

            string newFileName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".png";
            savePng(newFileName, newImg2);
            return newFileName;
        }

        /// <summary>
        /// 将非32位色的jpg图片转换为32位色jpg图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string transTo32BitJpg(string fileName)
        {
            string newFileName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".jpg";
            Bitmap b1 = (Bitmap)FromFile(fileName);
            Bitmap newImg = b1.Clone(new Rectangle(0, 0, b1.Width, b1.Height), PixelFormat.Format32bppArgb);
            saveJpg(newFileName, newImg);
            return newFileName;
        }

        /// <summary>
        /// 将图片转换为24bit的jpg格式
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static string transTo24BitJpg(Bitmap bmp, string objFileName)
        {
            Bitmap newImg = bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), PixelFormat.Format24bppRgb);
            saveJpg(objFileName, newImg);
            return objFileName;
        }
        /// <summary>
        /// 将图片转换为24bit的jpg格式
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap transTo24Bit(Bitmap bmp)
        {
            Bitmap newImg = bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), PixelFormat.Format24bppRgb);
            return newImg;
        }

        /// <summary>
        /// 初始化一个纯色背景图
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap initImage(int width, int height, Color c)
        {
            Bitmap newImg = new Bitmap(width, height);

            Graphics g = Graphics.FromImage(newImg);
            g.FillRectangle(new SolidBrush(c), new Rectangle(0, 0, width, height));
            return newImg;
        }

        /// <summary>
        /// 将4张图片组合到一起，缩小为原来的1/2
        /// </summary>
        /// <param name="fnList"></param>
        /// <param name="smallWidth"></param>
        /// <param name="smallHeight"></param>
        /// <returns></returns>
        public static string combineFourImage(List<string> fnList, int smallWidth, int smallHeight)
        {
            Bitmap bmp = new Bitmap(smallWidth * 2, smallHeight * 2);
            Graphics g = Graphics.FromImage(bmp);
            Image img1 = Image.FromFile(fnList[0]);
            g.DrawImage(img1, new Point(0, 0));
            Image img2 = Image.FromFile(fnList[1]);
            g.DrawImage(img2, new Point(0, smallHeight));
            Image img3 = Image.FromFile(fnList[2]);
            g.DrawImage(img3, new Point(smallWidth, 0));
            Image img4 = Image.FromFile(fnList[3]);
            g.DrawImage(img4, new Point(smallWidth, smallHeight));
            // Image.FromFile keeps each source file locked until its image is disposed, which here
            // happens only after all four are drawn.
            img1.Dispose();
            img2.Dispose();
            img3.Dispose();
            img4.Dispose();
            string fileName = DllGetPara.Para.debugDir + System.Guid.NewGuid() + ".jpg";
            bmp.Save(fileName);
            return fileName;
        }

        /// <summary>
        /// 判断是否超长，根据具体情况调节成合适大小
        /// 图片过小，会有噪点，需要适当膨胀图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        public static string adjustImgSize(string fileName, int maxSize)
        {
            Bitmap bmp = (Bitmap)FromFile(fileName);

            if (bmp.Width > maxSize || bmp.Height > maxSize)
            {

                // Taller images scale by height; wider or square ones by width. Either way the
                // other side keeps the aspect ratio and is truncated.
                if (bmp.Height > bmp.Width)
                {
                    float rate = (float)maxSize / (float)bmp.Height;
                    int tempWidth = (int)(bmp.Width * rate);
                    int tempHeight = (int)(bmp.Height * rate);
                    System.Console.WriteLine("newWidth:" + tempWidth + " newHeight:" + tempHeight);
                    bmp = changeImageSize(bmp, tempWidth, tempHeight);//已经判断过了
                }
                else
                {
                    float rate = (float)maxSize / (float)bmp.Width;
                    int tempWidth = (int)(bmp.Width * rate);
                    int tempHeight = (int)(bmp.Height * rate);
                    System.Console.WriteLine("newWidth:" + tempWidth + " newHeight:" + tempHeight);

                    bmp = changeImageSize(bmp, tempWidth, tempHeight);//已经判断过了
                }
            }
            // Tested after the first pass may have rebound bmp, so it sees the shrunk size.
            if (bmp.Width < maxSize && bmp.Height < maxSize)
            {
                //放大3边之间的图片
                if (bmp.Height > bmp.Width)
                {
                    float rate = (float)maxSize / (float)bmp.Height;
                    int tempWidth = (int)(bmp.Width * rate);
                    int tempHeight = (int)(bmp.Height * rate);
                    bmp = changeImageSize(bmp, tempWidth, tempHeight);//已经判断过了
                }
                else
                {
                    float rate = (float)maxSize / (float)bmp.Width;
                    int tempWidth = (int)(bmp.Width * rate);
                    int tempHeight = (int)(bmp.Height * rate);
                    bmp = changeImageSize(bmp, tempWidth, tempHeight);//已经判断过了
                }
            }


            fileName = DllGetPara.Para.debugDir + Guid.NewGuid().ToString() + ".jpg";
            Bitmap bmp2 = (Bitmap)bmp.Clone();

            bmp2.Save(fileName);

            return fileName;
        }

        /// <summary>
        /// 整体调整亮度值
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static string enhanceBrightness(string fileName, int b = 20)
        {
            Bitmap bitmap1 = (Bitmap)FromFile(fileName);
            FastBitmap fb1 = new FastBitmap(bitmap1);
            fb1.Lock();
            for (int x = 0; x < fb1.Width; x++)
            {
                for (int y = 0; y < fb1.Height; y++)
                {
                    Color temp = fb1.GetPixel(x, y);

                    int r = Convert.ToInt32(temp.R + b);
                    int g = Convert.ToInt32(temp.G + b);
                    int bb = Convert.ToInt32(temp.B + b);

                    if (r < 0) r = 0;
                    else if (r > 255) r = 255;
                    if (bb < 0) bb = 0;
                    else if (bb > 255) bb = 255;
                    if (g < 0) g = 0;
                    else if (g > 255) g = 255;

                    fb1.SetPixel(x, y, Color.FromArgb(r, g, bb));
                }
            }
            fb1.Unlock();
            string newName = DllGetPara.Para.debugDir + Guid.NewGuid() + ".jpg";
            fb1.Save(newName);
            return newName;

        }

        /// <summary>
        /// 整体调整对比度
        /// -255
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        public static string enhanceContrastRate(string fileName, int degree = 20)
        {
            Bitmap bitmap1 = (Bitmap)FromFile(fileName);
            Bitmap bmp = enhanceContrastRate(bitmap1, degree);

            string newName = DllGetPara.Para.debugDir + Guid.NewGuid() + ".jpg";
            bmp.Save(newName);
            return newName;

        }
        /// <summary>
        /// 整体调整对比度
        /// -255
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        public static Bitmap enhanceContrastRate(Bitmap bitmap1, int degree = 20)
        {
            FastBitmap fb1 = new FastBitmap(bitmap1);
            fb1.Lock();

            Color pixel;
            int R, G, B;

            double contrast = (100.0 + degree) / 100.0;
            for (int x = 0; x < fb1.Width; x++)
            {
                for (int y = 0; y < fb1.Height; y++)
                {
                    pixel = fb1.GetPixel(x, y);

                    // Convert.ToInt32 rounds to the nearest integer, sending halves to the even
                    // neighbour, rather than truncating.
                    R = Convert.ToInt32((((pixel.R / 255.0) - 0.5) * contrast + 0.5) * 255);
                    G = Convert.ToInt32((((pixel.G / 255.0) - 0.5) * contrast + 0.5) * 255);
                    B = Convert.ToInt32((((pixel.B / 255.0) - 0.5) * contrast + 0.5) * 255);

                    if (R < 0) R = 0; else if (R > 255) R = 255;
                    if (B < 0) B = 0; else if (B > 255) B = 255;
                    if (G < 0) G = 0; else if (G > 255) G = 255;
                    fb1.SetPixel(x, y, Color.FromArgb(R, G, B));

                }
            }
            fb1.Unlock();
            return bitmap1;
        }

        /// <summary>
        /// 图片锐化
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap SharpenImage(Bitmap bmp)
        {
            int height = bmp.Height;
            int width = bmp.Width;

            Bitmap newBitmap = new Bitmap(width, height);

            FastBitmap sb = new FastBitmap(bmp);
            FastBitmap db = new FastBitmap(newBitmap);
            sb.Lock();
            db.Lock();


            Color pixel;
            int[] matrix = new int[] { -1, -1, -1, -1, 9, -1, -1, -1, -1 };

            for (int x = 1; x < width - 1; x++)         //遍历源图像xy
            {
                for (int y = 1; y < height - 1; y++)
                {
                    int r = 0, g = 0, b = 0;
                    int index = 0;
                    // col steps through y offsets and row through x offsets, reading the window in
                    // row-major order to match matrix; the kernel is symmetric, so the order does
                    // not change the result.
                    for (int col = -1; col <= 1; col++)
                    {
                        for (int row = -1; row <= 1; row++)
                        {
                            pixel = sb.GetPixel(x + row, y + col);

                            r += pixel.R * matrix[index];
                            g += pixel.G * matrix[index];
                            b += pixel.B * matrix[index];
                            index++;
                        }
                    }
                    r = r > 255 ? 255 : r;
                    r = r < 0 ? 0 : r;
                    g = g > 255 ? 255 : g;
                    g = g < 0 ? 0 : g;
                    b = b > 255 ? 255 : b;
                    b = b < 0 ? 0 : b;
                    // The one-pixel border of the output stays unset.
                    db.SetPixel(x, y, Color.FromArgb(r, g, b));
                }
            }
            sb.Unlock();
            db.Unlock();
            return newBitmap;
        }

        /// <summary>
        /// 增加图片的高度，用白色背景图填充
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="addHeight"></param>
        /// <returns></returns>
        public static Bitmap addHeight(Bitmap bmp, int addHeight)
        {
            Bitmap img = new Bitmap(bmp.Width, bmp.Height + addHeight);
            Graphics g = Graphics.FromImage(img);
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, bmp.Width, bmp.Height + addHeight));
            g.DrawImage(bmp, new Point(0, 0));
            return img;
        }

        /// <summary>
        /// 获取图片大小
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Rectangle getImgSize(string fileName)
        {
            System.Console.WriteLine("getImgSize fileName：" + fileName);
            Bitmap bmp = (Bitmap)FromFile(fileName);
            Rectangle r = new Rectangle(0, 0, bmp.Width, bmp.Height);
            bmp.Dispose();
            bmp = null;
            return r;
        }
        /// <summary>
        /// Edge image for a file, optionally inverted, written as JPEG to the debug directory.
        /// Inversion goes through antiColor(Bitmap), which round-trips the image through a
        /// temporary file before flipping the colours.
        /// </summary>
        public static string getCannyImgFile(string fileName, bool antiColor = false)
        {
            Bitmap bmp = getCannyImg(fileName);
            if (antiColor)
            {
                bmp = ImageUtil.antiColor(bmp);
            }

            string tempDir = DllGetPara.GetPara.getDebugDir();
            string objFileName = tempDir + Guid.NewGuid().ToString() + ".jpg";
            saveJpg(objFileName, bmp);
            return objFileName;

        }
        /// <summary>
        /// Loads the file, optionally scales both sides by zoomRate with truncation, and runs
        /// CannyFast with the same fixed arguments as getCannyImg(Bitmap) and getEdgeImage,
        /// returning the rendered edge map. zoomRate 0.5 turns 801x600 into 400x300.
        /// </summary>
        public static Bitmap getCannyImg(string fileName, float zoomRate = 1)
        {
            Bitmap img = (Bitmap)FromFile(fileName);
            // Exact float comparison: any rate other than exactly 1, including 0.9999, triggers a
            // resize.
            if (zoomRate != 1)
            {
                int newWidth = (int)(img.Width * zoomRate);
                int newHeight = (int)(img.Height * zoomRate);
                img = ImageUtil.changeImageSize(img, newWidth, newHeight);
            }

            Canny canny = new CannyFast(img, 50, 30, 5, 1f);
            Bitmap newBmp = canny.DisplayImage(canny.EdgeMap);
            return newBmp;
        }

        /// <summary>
        /// Bitmap form of getCannyImg; the scaled copy replaces bmp only locally, so the caller's
        /// bitmap is not resized.
        /// </summary>
        public static Bitmap getCannyImg(Bitmap bmp, float zoomRate = 1)
        {

            if (zoomRate != 1)
            {
                int newWidth = (int)(bmp.Width * zoomRate);
                int newHeight = (int)(bmp.Height * zoomRate);
                bmp = ImageUtil.changeImageSize(bmp, newWidth, newHeight);
            }

            Canny canny = new CannyFast(bmp, 50, 30, 5, 1f);
            Bitmap newBmp = canny.DisplayImage(canny.EdgeMap);
            return newBmp;
        }


        /// <summary>
        /// 随机删除一些点，以便于扩散，目的是为了更好的识别
        /// </summary>
        /// <param name="cannyEdgeImage"></param>
        /// <returns></returns>
        public static Bitmap randomRemoveSomePoint(Bitmap cannyEdgeImage)
        {
            Random r = new Random();
            FastBitmap fb1 = new FastBitmap(cannyEdgeImage);
            fb1.Lock();
            for (int i = 0; i < cannyEdgeImage.Width; i++)
            {
                for (int j = 0; j < cannyEdgeImage.Height; j++)
                {
                    Color c1 = fb1.GetPixel(i, j);
                    // (255, 255, 190) sums to 700 and qualifies; (240, 230, 229) sums to 699 and
                    // does not.
                    if (c1.R + c1.G + c1.B >= 700)
                    {
                        int n = r.Next(0, 99);
                        if (n >= 98)//如果随机数大于等于98，将周围5*5的区域涂黑
                        {
                            for (int px = -2; px <= 2; px++)
                            {
                                for (int py = -2; py <= 2; py++)
                                {
                                    // A 5x5 black square is stamped around the chosen pixel, cut
                                    // off at the border.
                                    if (i + px >= 0 && j + py >= 0 && i + px < cannyEdgeImage.Width && j + py < cannyEdgeImage.Height)
                                    {
                                        fb1.SetPixel(i + px, j + py, Color.Black);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            fb1.Unlock();
            return cannyEdgeImage;
        }

        /// <summary>
        /// Cuts the horizontal band between the fractions beginPos and endPos of the height and
        /// stretches it back to the full image size. For height 200 with 0.25 and 0.75 the band is
        /// rows 50 to 149, 100 rows, stretched to 200. If endPos is not above beginPos, copyImage
        /// returns a 1x1 bitmap, which is then stretched.
        /// </summary>
        public static Bitmap getVerticalPartBitmap(Bitmap bmp, float beginPos, float endPos)
        {
            int height = bmp.Height;
            int beginY = (int)((float)height * beginPos);
            int endY = (int)((float)height * endPos);
            Rectangle r = new Rectangle(0, beginY, bmp.Width, endY - beginY);
            Bitmap newBmp = copyImage(bmp, r);
            newBmp = changeImageSize(newBmp, bmp.Width, bmp.Height);
            return newBmp;
        }

        /// <summary>
        /// Column counterpart of getVerticalPartBitmap: width 300 with 0.1 and 0.4 takes columns 30
        /// to 119 and stretches those 90 columns back to 300.
        /// </summary>
        public static Bitmap getHorizonPartBitmap(Bitmap bmp, float beginPos, float endPos)
        {
            int width = bmp.Width;
            int beginX = (int)((float)width * beginPos);
            int endX = (int)((float)width * endPos);
            Rectangle r = new Rectangle(beginX, 0, endX - beginX, bmp.Height);
            Bitmap newBmp = copyImage(bmp, r);
            newBmp = changeImageSize(newBmp, bmp.Width, bmp.Height);
            return newBmp;
        }

        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="rotateFlipType"></param>
        /// <returns></returns>
        public static Bitmap KiRotate(Bitmap bitmap, RotateFlipType rotateFlipType)
        {
            try
            {
                bitmap.RotateFlip(rotateFlipType);
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 将图片的方向自动调正确
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap autoRectifyPictureDegree(Bitmap bmp)
        {
            int degree = readPictureDegree(bmp);

            if (degree == 90)
            {
                return KiRotate(bmp, RotateFlipType.Rotate90FlipNone);
            }
            else if (degree == -90)
            {
                return KiRotate(bmp, RotateFlipType.Rotate270FlipNone);
            }
            else if (degree == 180)
            {
                return KiRotate(bmp, RotateFlipType.Rotate180FlipNone);
            }
            return bmp;
        }

        /// <summary>
        /// 读取图片的角度
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private static int readPictureDegree(Image image)
        {
            int angle = 0;
            foreach (var item in image.PropertyItems)
            {
                if (item.Id == 0x0112)
                {
                    if (item.Value[0] == 6) angle = 90;
                    if (item.Value[0] == 8) angle = -90;
                    if (item.Value[0] == 3)
                    {
                        angle = 180;
                    }
                    item.Value[0] = 1;
                }
            }
            return angle;
        }

        /// <summary>
        /// 等比缩放图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="charSize"></param>
        /// <returns></returns>
        private static Bitmap changeImageSize(Bitmap bmp, int charSize)
        {
            // charSize / 2 is integer division: for charSize 65 the limit is 32.
            if (bmp.Width < charSize / 2 && bmp.Height < charSize / 2)
            { return bmp; }

            if (bmp.Width > bmp.Height)
            {
                int newWidth = charSize;
                float factor = ((float)bmp.Height / (float)bmp.Width) * charSize;
                bmp = ImageUtil.changeImageSize(bmp, newWidth, (int)factor);
            }
            else
            {
                int newHeight = charSize;
                float factor = ((float)bmp.Width / (float)bmp.Height) * charSize;
                bmp = ImageUtil.changeImageSize(bmp, (int)factor, newHeight);
            }
            return bmp;
        }

        /// <summary>
        /// Redraws each character region of bmp turned a quarter and then optionally turns the
        /// whole page. Per rectangle it skips repeats reported by checkExistRect and degenerate
        /// boxes, cuts the piece out, skips long thin pieces larger than 1.5 charSize, scales to
        /// charSize, turns it clockwise unless it is in digitalRectList, paints over the old area
        /// with the piece's background colour and draws it back. bmp is drawn on in place, and a
        /// debug JPEG is saved on every call.
        /// </summary>
        public static Bitmap rotateNinetyDegree(Bitmap bmp, List<Rectangle> rectList, List<Rectangle> digitalRectList, int charSize, bool totalRotate = true)
        {
            List<Rectangle> tempRectList = new List<Rectangle>();
            string debugDir = DllGetPara.GetPara.getDebugDir();
            Graphics g = Graphics.FromImage(bmp);

            Color c = Color.White;
            for (int i = 0; i < rectList.Count; i++)
            {
                Rectangle rect = rectList[i];
                if (Rect.RectAssembly.checkExistRect(tempRectList, rect))
                { continue; }//图片被重复切掉了

                // Recorded before the size and shape checks below, so a repeat of a rectangle
                // skipped for those reasons is passed over by the duplicate check as well.
                tempRectList.Add(rect);

                if (rect.Width <= 1 || rect.Height <= 1)
                    continue;
                Bitmap wordImg = copyImage(bmp, rect);

                // Ratio of the shorter side to the longer, from 0 to 1. With charSize 40, a 100x15
                // piece gives 0.15, under 0.2, and 100 exceeds 60, so the piece is left where it
                // was.
                float square = (float)wordImg.Width / (float)wordImg.Height;
                if (square > 1)
                { square = 1 / square; }
                //防止x和y处于太近防止割裂汉字导致汉字变为长条形
                if (square < 0.2 && (wordImg.Width > charSize * 1.5 || wordImg.Height > charSize * 1.5))
                {
                    continue;
                }

                wordImg = changeImageSize(wordImg, charSize);
                //绘制时使用
                Color backColor = getBackColor(wordImg);
                c = backColor;
                // Pieces in digitalRectList keep their orientation; all others turn clockwise.
                // When totalRotate then turns the page counter-clockwise, the clockwise-turned
                // pieces end with their starting orientation while their positions move with the
                // page, and pieces from digitalRectList end turned counter-clockwise.
                if (!DllTools.ListUtil.checkRectInRectList(digitalRectList, rect))//不是标点匹配
                {
                    wordImg = rotateNinetyDegree(wordImg, true);
                }

                // Widens the cover-up by 5 pixels on every side so edge pixels of the old piece do
                // not show around the redrawn one.
                Rectangle tempRect = new Rectangle(rect.X - 5, rect.Y - 5, rect.Width + 10, rect.Height + 10);
                g.FillRectangle(new SolidBrush(backColor), tempRect);//覆盖掉旋转之前的图片

                // Three placements. Pieces under half of charSize in both directions are drawn at
                // their scaled size, shifted left by charSize / 2. Flat wide pieces, under a third
                // of charSize tall and more than three times as wide as tall, go into a box with
                // swapped sides centred on the old centre: rect (100, 50, 60, 10) has centre (130,
                // 55) and gives box (125, 25, 10, 60). All others are stretched into the original
                // rectangle.
                if (rect.Width < charSize / 2 && rect.Height < charSize / 2)
                { g.DrawImage(wordImg, new Point(rect.X - charSize / 2, rect.Y)); }
                else if (rect.Height < charSize / 3 && rect.Width > rect.Height * 3)//这种情况下宽高差距比较大，会导致汉字竖着放
                {
                    Rectangle fillRect = new Rectangle(rect.X, rect.Y - rect.Width / 2, rect.Width, rect.Width);
                    g.FillRectangle(new SolidBrush(backColor), fillRect);//覆盖掉旋转之前的图片
                    int xPos = rect.X + rect.Width / 2;
                    int yPos = rect.Y + rect.Height / 2;
                    int newX = xPos - rect.Height / 2;
                    int newY = yPos - rect.Width / 2;
                    Rectangle newRect = new Rectangle(newX, newY, rect.Height, rect.Width);
                    g.FillRectangle(new SolidBrush(backColor), newRect);//覆盖掉旋转之前的图片
                    g.DrawImage(wordImg, newRect.X, newRect.Y, newRect.Width, newRect.Height);
                }
                else
                { g.DrawImage(wordImg, rect.X, rect.Y, rect.Width, rect.Height); }

            }
            // rotateNinetyDegree(bmp, false) turns counter-clockwise into a new bitmap with
            // swapped dimensions, which replaces bmp for the save and the return.
            if (totalRotate)
            {
                bmp = rotateNinetyDegree(bmp, false);
            }
            saveJpg(DllGetPara.Para.debugDir + "rotateNinetyDegree_" + Guid.NewGuid().ToString() + ".jpg", bmp);
            return bmp;
        }

        /// <summary>
        /// 旋转图片，自动调整旋转后的放置坐标是否合适
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="clockWize"></param>
        /// <returns></returns>
        public static string rotateNinetyDegree(string fileName, bool clockWize)
        {
            Bitmap bmp = (Bitmap)FromFile(fileName);
            Bitmap newBitmap = new Bitmap(bmp.Height, bmp.Width);
            FastBitmap fb = new FastBitmap(bmp);
            FastBitmap newfb = new FastBitmap(newBitmap);
            fb.Lock();
            newfb.Lock();
            int centx = bmp.Width / 2;
            int centy = bmp.Height / 2;
            for (int x = 0; x < bmp.Width; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    Color c = fb.GetPixel(x, y);
                    Point p1 = rotateNinetyDegree(x, y, centx, centy, clockWize);
                    // Source pixels whose turned position falls outside the swapped-size bitmap
                    // are skipped rather than wrapped.
                    if (p1.X >= 0 && p1.Y >= 0 && p1.X < newBitmap.Width && p1.Y < newBitmap.Height)
                    {
                        newfb.SetPixel(p1.X, p1.Y, c);
                    }
                }
            }
            fb.Unlock();
            newfb.Unlock();
            string newName = DllGetPara.Para.debugDir + Guid.NewGuid().ToString() + ".jpg";
            newBitmap.Save(newName);
            return newName;

        }
        /// <summary>
        /// 旋转90度
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="clockWize"></param>
        /// <returns></returns>
        public static Bitmap rotateNinetyDegree(Bitmap bmp, bool clockWize)
        {
            Bitmap newBitmap = new Bitmap(bmp.Height, bmp.Width);
            Graphics g = Graphics.FromImage(newBitmap);
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, bmp.Width, bmp.Height));
            FastBitmap fb = new FastBitmap(bmp);
            FastBitmap newfb = new FastBitmap(newBitmap);
            fb.Lock();
            newfb.Lock();
            int centx = bmp.Width / 2;
            int centy = bmp.Height / 2;
            for (int x = 0; x < bmp.Width; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    Color c = fb.GetPixel(x, y);
                    Point p1 = rotateNinetyDegree(x, y, centx, centy, clockWize);
                    if (p1.X >= 0 && p1.Y >= 0 && p1.X < newBitmap.Width && p1.Y < newBitmap.Height)
                    {
                        newfb.SetPixel(p1.X, p1.Y, c);
                    }
                }
            }
            fb.Unlock();
            newfb.Unlock();
            return newBitmap;
        }
        /// <summary>
        /// Turns one point a quarter about (centx, centy) and moves it into the swapped-size frame
        /// by adding centy to the new x and centx to the new y. Clockwise, (x, y) goes to (2 *
        /// centy - y, x); counter-clockwise to (y, 2 * centx - x). In a 4-wide, 3-tall image, with
        /// centx 2 and centy 1, the top-left pixel (0, 0) lands clockwise at (2, 0), the top-right
        /// of the 3-wide result.
        /// </summary>
        public static Point rotateNinetyDegree(int x, int y, int centx, int centy, bool clockwize)
        {
            x = x - centx;
            y = y - centy;
            int x1, y1;
            if (clockwize)
            {
                // With y pointing down, (x, y) to (-y, x) carries the right-pointing direction (1,
                // 0) to the downward (0, 1), which is a clockwise turn on screen.
                x1 = 0 - y;
                y1 = x;
            }
            else
            {
                x1 = y;
                y1 = 0 - x;
            }
            x1 = x1 + centy;
            y1 = y1 + centx;

            return new Point(x1, y1);
        }


        /// <summary>
        /// 图片过大会导致检测时间过长，根据情况条件差异变化
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string adjustImgSizeByFileSize(string fileName)
        {
            int length = DllFile.DllFile.getFileLength(fileName);//单位kb
            if (length > 1024)
            {
                int totalLoopTimes = 0;
                // Stops once a file comes in under 1024 or after the fifth save, whichever comes
                // first; the last written path is returned even if it is still larger.
                while (length >= 1024 && totalLoopTimes < 5)
                {
                    totalLoopTimes += 1;
                    string tempDir = DllGetPara.GetPara.getTempDir();
                    float rate = 1024f / length;
                    Bitmap bmp = (Bitmap)FromFile(fileName);
                    int newWidth = (int)(bmp.Width * rate);
                    int newHeight = (int)(bmp.Height * rate);
                    Image img = changeImageSize(bmp, newWidth, newHeight);
                    fileName = tempDir + Guid.NewGuid().ToString() + ".jpg";
                    saveJpg(fileName, (Bitmap)img);
                    length = DllFile.DllFile.getFileLength(fileName);//单位kb
                }
                return fileName;
            }
            else
            {
                return fileName;
            }
        }

        /// <summary>
        /// Draws img2 onto img1 at the top-left corner, changing img1 in place and returning it.
        /// </summary>
        public static Bitmap writeImg2ToImg1(Bitmap img1, Bitmap img2)
        {
            //img1背景图，大图
            //img2小图
            Graphics g = Graphics.FromImage(img1);
            g.DrawImage(img2, new Point(0, 0));//覆盖重写一部分区域
            return img1;
        }

        /// <summary>
        /// 获取边缘图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap getEdgeImage(Bitmap bmp)
        {
            Canny canny = new CannyFast(bmp, 50, 30, 5, 1f);
            Bitmap newBmp = canny.DisplayImage(canny.EdgeMap);
            return newBmp;
        }
        /// <summary>
        /// 旧的处理方法，取出背景色
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static Color getBackColorOld(Bitmap img)
        {
            Random r = new Random(DateTime.Now.Millisecond + DateTime.Now.Second);
            int maxTotal = 0;
            Color maxColor = Color.Black;
            for (int i = 0; i < 100; i++)
            {
                // NextDouble is below 1, so x stays below Width and y below Height.
                int x = (int)(r.NextDouble() * img.Width);
                int y = (int)(r.NextDouble() * img.Height);
                Color c = img.GetPixel(x, y);
                int total = c.R + c.G + c.B;
                if (total > maxTotal)
                {
                    maxTotal = total;
                    maxColor = c;
                }
            }
            return maxColor;
        }

        /// <summary>
        ///  将图片中属于背景亮度（越亮的色彩）的色彩求出来
        ///  先求出整个图片亮度均值，然后循环遍历，如果亮度大于均值，图片累加，取出图片均值即可
        /// </summary>
        /// <param name="img1"></param>
        /// <returns></returns>
        public static Color getBackColor(Bitmap img1)
        {
            FastBitmap fb1 = new FastBitmap(img1);
            fb1.Lock();
            long total = 0;
            for (int i = 0; i < fb1.Width; i++)
            {
                for (int j = 0; j < fb1.Height; j++)
                {
                    Color c = fb1.GetPixel(i, j);
                    // The total is a long: at 765 per pixel an int would overflow past about
                    // 2.8 million pixels.
                    total = total + c.R + c.G + c.B;
                }
            }
            // Integer mean of the per-pixel sums, from 0 to 765, compared with each pixel's sum
            // below.
            total = total / fb1.Width / fb1.Height;//RGB亮度均值

            long r = 0;
            long g = 0;
            long b = 0;
            int pointCount = 0;
            for (int i = 0; i < fb1.Width; i++)
            {
                for (int j = 0; j < fb1.Height; j++)
                {
                    Color c = fb1.GetPixel(i, j);
                    int subTotal = c.R + c.G + c.B;
                    if (subTotal > total)//色彩比较亮
                    {
                        r += c.R;
                        g += c.G;
                        b += c.B;
                        pointCount++;
                    }
                }
            }
            fb1.Unlock();
            // The sums are longs too, as an int would wrap past about 8.4 million bright pixels.
            if (r >= 0 && g >= 0 && b >= 0)
            {
                if (pointCount > 0)
                {
                    r = r / pointCount;
                    g = g / pointCount;
                    b = b / pointCount;
                    return Color.FromArgb(255, (int)r, (int)g, (int)b);
                }
                else
                { return getBackColorOld(img1); }
            }
            else
            {
                return getBackColorOld(img1);
            }
        }

        /// <summary>
        /// Copies only the listed regions onto a new blank canvas of the same size, each grown by
        /// one pixel on every side and drawn back at its own position; everything else keeps the
        /// new bitmap's initial value.
        /// </summary>
        public static Bitmap keepArea(Bitmap edgeImage, List<Rectangle> keepRectList)
        {
            Bitmap newBmp = new Bitmap(edgeImage.Width, edgeImage.Height);
            Graphics g = Graphics.FromImage(newBmp);
            for (int i = 0; i < keepRectList.Count; i++)//将有的取出来
            {
                Rectangle r = keepRectList[i];
                r = new Rectangle(r.X - 1, r.Y - 1, r.Width + 2, r.Height + 2);
                Bitmap bmp = copyImage(edgeImage, r);
                Point p = new Point(r.X, r.Y);
                g.DrawImage(bmp, p);
            }
            return newBmp;
        }
        /// <summary>
        /// Paints each listed rectangle with colour c on edgeImage in place and returns it; a null
        /// or empty list returns the bitmap untouched.
        /// </summary>
        public static Bitmap removeArea(Bitmap edgeImage, List<Rectangle> removeRectList, Color c)
        {
            Graphics g = Graphics.FromImage(edgeImage);
            if (removeRectList == null || removeRectList.Count == 0)
                return edgeImage;
            Brush b = new SolidBrush(c);
            for (int i = 0; i < removeRectList.Count; i++)
            {
                Rectangle r = removeRectList[i];
                g.FillRectangle(b, r);
            }
            return edgeImage;
        }
        /// <summary>
        /// Rotates by any angle onto a canvas large enough to hold the result. The source is first
        /// drawn at (1, 1) on a background-filled canvas twice its width and height, and the bounds
        /// of that canvas rotated by angle give the output size. A 100x50 source at 90 degrees uses
        /// a 200x100 canvas and yields a 100x200 result. A transparent background forces 32-bit
        /// ARGB so the cleared colour keeps its alpha.
        /// </summary>
        public static Bitmap KiRotate(Bitmap bmp, float angle, Color bkColor)
        {
            int width = bmp.Width * 2;
            int height = bmp.Height * 2;
            PixelFormat fmt;
            // Color equality compares more than the ARGB value, so only Color.Transparent itself,
            // not an equal colour built with FromArgb, selects the ARGB format.
            if (bkColor == Color.Transparent)
                fmt = PixelFormat.Format32bppArgb;
            else
                fmt = bmp.PixelFormat;

            Bitmap bmp1 = new Bitmap(width, height, fmt);
            Graphics g = Graphics.FromImage(bmp1);
            g.Clear(bkColor);
            g.DrawImageUnscaled(bmp, 1, 1);
            g.Dispose();

            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(new RectangleF(0f, 0f, width, height));
            Matrix mtrx = new Matrix();
            mtrx.Rotate(angle);
            RectangleF rct = path.GetBounds(mtrx);

            Bitmap newBitmap = new Bitmap((int)(rct.Width * 1f), (int)(rct.Height * 1f), fmt); g = Graphics.FromImage(newBitmap);
            g.Clear(bkColor);
            // With the default prepend order the rotation is applied to points first and the
            // translation second, shifting the rotated canvas so its bounding box starts at (0,
            // 0), matching the bounds measured above.
            g.TranslateTransform(-rct.X, -rct.Y);
            g.RotateTransform(angle);
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.DrawImageUnscaled(bmp1, 0, 0);
            g.Dispose();

            bmp1.Dispose();

            return newBitmap;
        }

        /// <summary>
        /// Shrinks so the longer side equals maxSize, keeping the ratio; an image within maxSize on
        /// both sides is returned as the same object. 1600x900 with maxSize 800 gives 800x450. A
        /// square takes the second branch, where rate is 1 and both sides become maxSize.
        /// </summary>
        public static Bitmap reduceImage(Bitmap bmp, int maxSize)
        {
            if (bmp.Width <= maxSize && bmp.Height <= maxSize)
            { return bmp; }
            float rate = (float)bmp.Height / (float)bmp.Width;
            if (bmp.Width > bmp.Height)
            {
                int newWidth = maxSize;
                int newHeight = (int)(maxSize * rate);
                Bitmap newBmp = changeImageSize(bmp, newWidth, newHeight);
                return newBmp;
            }
            else
            {
                int newHeight = maxSize;
                int newWidth = (int)(maxSize / rate);
                Bitmap newBmp = changeImageSize(bmp, newWidth, newHeight);
                return newBmp;

            }

        }

        /// <summary>
        /// 放大图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="isOldArrange"></param>
        /// <returns></returns>
        public static Bitmap duplicateEnlargeImage(Bitmap bmp, bool isOldArrange)
        {
            Bitmap newBmp = new Bitmap(bmp.Width, bmp.Height * 2);
            Graphics g = Graphics.FromImage(newBmp);
            g.DrawImage(bmp, new Point(0, 0));
            g.DrawImage(bmp, new Point(0, bmp.Height));
            return newBmp;
        }

        /// <summary>
        /// 取得最靠边缘的非空的距离
        /// </summary>
        /// <param name="rowImg"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static int getHorizonNotEmptyDistance(Bitmap rowImg, int pos)
        {
            int firstColor_start = rowImg.Height - 1;
            int firstColor_end = 0;
            for (int i = 0; i < rowImg.Width; i++)
            {
                Color c = rowImg.GetPixel(i, pos);
                int total = c.R + c.B + c.G;
                // (127, 127, 125) sums to 379 and counts as dark; (127, 127, 126) sums to 380 and
                // does not.
                if (total < 380)
                {
                    firstColor_start = i;
                    break;
                }
            }
            for (int j = rowImg.Width - 1; j >= 0; j--)
            {
                Color c = rowImg.GetPixel(j, pos);
                int total = c.R + c.B + c.G;
                if (total < 380)
                {
                    firstColor_end = j;
                    break;

                }
            }
            if (firstColor_end <= firstColor_start)
            {
                return 0;
            }
            return Math.Abs(firstColor_start - firstColor_end);


        }

        /// <summary>
        /// 取得最靠边缘的非空的距离
        /// </summary>
        /// <param name="rowImg"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static int getVerticalNotEmptyDistance(Bitmap rowImg, int pos)
        {
            int firstColor_start = rowImg.Height - 1;
            int firstColor_end = 0;
            for (int i = 0; i < rowImg.Height; i++)
            {
                Color c = rowImg.GetPixel(pos, i);
                int total = c.R + c.B + c.G;
                if (total < 380)
                {
                    firstColor_start = i;
                    break;
                }
            }
            for (int j = rowImg.Height - 1; j >= 0; j--)
            {
                Color c = rowImg.GetPixel(pos, j);
                int total = c.R + c.B + c.G;
                if (total < 380)
                {
                    firstColor_end = j;
                    break;

                }
            }
            if (firstColor_end <= firstColor_start)
            {
                return 0;
            }
            return Math.Abs(firstColor_start - firstColor_end);


        }


        /// <summary>
        /// 在64*64的背景图中贴入图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static Bitmap pasteBmpIn64(Bitmap bmp, int x, int y)
        {
            Bitmap newBmp = new Bitmap(64, 64);

            Graphics g = Graphics.FromImage(newBmp);
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, 64, 64));

            g.DrawImage(bmp, new Point(x, y));
            return newBmp;
        }

        /// <summary>
        /// 将两张小图，拼接起来
        /// </summary>
        /// <param name="bmp1"></param>
        /// <param name="bmp2"></param>
        public static Bitmap combinBmp_horizon(Bitmap bmp1, Bitmap bmp2)
        {
            Bitmap newBmp = new Bitmap(bmp1.Width + bmp2.Width, bmp1.Height);
            Graphics g = Graphics.FromImage(newBmp);
            Color c = bmp2.GetPixel(0, 0);//以右侧为准
            g.FillRectangle(new SolidBrush(c), new Rectangle(0, 0, newBmp.Width, newBmp.Height));
            g.DrawImage(bmp1, 0, 0, bmp1.Width, bmp1.Height);
            g.DrawImage(bmp2, bmp1.Width, 0, bmp2.Width, bmp2.Height);

            return newBmp;
        }

        /// <summary>
        /// Combines two 64x64 tiles into one. Method "-" squeezes each into a side-by-side slot:
        /// with horizonDist 4 and verticalDist 2, bmp1 fills (0, 0, 28, 62) and bmp2 fills (36, 2,
        /// 28, 62), leaving an 8-pixel gap. Any other method stacks them, bmp1 squeezed into the
        /// top half and bmp2 into the bottom half. Only the first 64x64 pixels of each source are
        /// read.
        /// </summary>
        public static Bitmap combinBmp(Bitmap bmp1, Bitmap bmp2, string method, int horizonDist, int verticalDist)
        {
            if (method == "-")
            {
                //64*32的笔画
                Bitmap newBmp = new Bitmap(64, 64);
                Graphics g = Graphics.FromImage(newBmp);
                Rectangle left = new Rectangle(0, 0, 32 - horizonDist, 64 - verticalDist);
                g.DrawImage(bmp1, left, 0, 0, 64, 64, GraphicsUnit.Pixel);
                Rectangle right = new Rectangle(32 + horizonDist, verticalDist, 32 - horizonDist, 64 - verticalDist);
                g.DrawImage(bmp2, right, 0, 0, 64, 64, GraphicsUnit.Pixel);
                return newBmp;
            }
            else
            {
                Bitmap newBmp = new Bitmap(64, 64);
                Graphics g = Graphics.FromImage(newBmp);
                Rectangle up = new Rectangle(0, 0, 64, 32);
                g.DrawImage(bmp1, up, 0, 0, 64, 64, GraphicsUnit.Pixel);
                Rectangle down = new Rectangle(0, 32, 64, 32);
                g.DrawImage(bmp2, down, 0, 0, 64, 64, GraphicsUnit.Pixel);
                return newBmp;
            }
        }

        /// <summary>
        /// 偏移图片，移动小图，防止多张图片重叠
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static Bitmap offsetBmp(Bitmap bmp, int x, int y)
        {
            int tempx1 = x;
            int tempy1 = y;

            int tempx2 = tempx1 + bmp.Width;
            int tempy2 = tempy1 + bmp.Height;

            if (tempx1 < 0)
            {
                tempx1 = 0;
            }
            if (tempy1 < 0)
            {
                tempy1 = 0;
            }
            if (tempx2 > bmp.Width)
            {
                tempx2 = bmp.Width;
            }
            if (tempy2 > bmp.Height)
            {
                tempy2 = bmp.Height;
            }

            Rectangle r = new Rectangle(tempx1, tempy1, tempx2 - tempx1, tempy2 - tempy1);
            Bitmap newBmp = copyImage(bmp, r);
            return newBmp;
        }

        public void genVoice(ref Bitmap bmp)
        {
        }

        /// <summary>
        /// 除掉图片大于数值的部分，变为白色
        /// </summary>
        /// <param name="img"></param>
        /// <param name="valve"></param>
        /// <returns></returns>
        public static Image filterVoice(Image img, int valve)
        {
            int width = img.Width;
            int height = img.Height;
            FastBitmap fb = new FastBitmap((Bitmap)img);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int cc = c.R + c.B + c.G;
                    if (cc > valve)
                    { fb.SetPixel(i, j, Color.White); }
                }
            }
            fb.Unlock();
            fb.Dispose();
            return img;
        }

        /// <summary>
        /// 除掉图片大于数值的部分，变为白色，并保存到结果文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="valve"></param>
        /// <param name="resultFileName"></param>
        public static void filterVoice(string fileName, int valve, string resultFileName)
        {
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            FastBitmap fb = new FastBitmap((Bitmap)img);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int cc = c.R + c.B + c.G;
                    if (cc > valve)
                    { fb.SetPixel(i, j, Color.White); }
                }
            }
            fb.Unlock();
            fb.Save(resultFileName);
            fb.Dispose();
            img.Dispose();
        }

        /// <summary>
        /// 除掉颜色过大的背景色，有效的消除噪点
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="valve"></param>
        /// <returns></returns>
        public static Bitmap filterColorDiff(string fileName, int valve)
        {
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap bmp = (Bitmap)img;
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int cc = Math.Abs(c.R - c.B) + Math.Abs(c.G - c.R) + Math.Abs(c.G - c.B);
                    if (cc > valve)
                    { fb.SetPixel(i, j, Color.White); }
                }
            }
            fb.Unlock();
            return bmp;
        }

        /// <summary>
        /// 除掉颜色过大的背景色，有效的消除噪点
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="valve"></param>
        /// <param name="newFileName"></param>
        public static void filterColorDiff(string fileName, int valve, string newFileName)
        {
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap bmp = (Bitmap)img;
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int cc = Math.Abs(c.R - c.B) + Math.Abs(c.G - c.R) + Math.Abs(c.G - c.B);
                    if (cc > valve)
                    { fb.SetPixel(i, j, Color.White); }
                }
            }
            fb.Unlock();
            bmp.Save(newFileName);
        }

        /// <summary>
        /// Blackens in place every pixel whose channel sum is below valve and returns the loaded
        /// bitmap; with valve 300, (90, 90, 90) at 270 turns black.
        /// </summary>
        public static Bitmap Enchance(string fileName, int valve)
        {
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap bmp = (Bitmap)img;
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int cc = c.R + c.B + c.G;
                    if (cc < valve)
                    { fb.SetPixel(i, j, Color.Black); }
                }
            }
            fb.Unlock();
            return bmp;
        }

        /// <summary>
        /// 除掉图片大于数值的部分，变为白色
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="valve"></param>
        /// <returns></returns>
        public static Bitmap filter(string fileName, int valve)
        {
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap bmp = (Bitmap)img;
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int cc = c.R + c.B + c.G;
                    if (cc > valve)
                    { fb.SetPixel(i, j, Color.White); }
                }
            }
            fb.Unlock();
            return bmp;
        }

        /// <summary>
        /// Adds valve to each channel, clamps at 255 and makes every pixel opaque, then saves to
        /// newFileName: (200, 100, 50) with valve 80 becomes (255, 180, 130). Only the top is
        /// clamped, and Color.FromArgb throws for a component below 0, so valve must not push a
        /// channel negative.
        /// </summary>
        public static void subStractColor(string fileName, int valve, string newFileName)
        {

            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap bmp = (Bitmap)img;
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int r = c.R + valve;
                    if (r > 255)
                    {
                        r = 255;
                    }
                    int g = c.G + valve;
                    if (g > 255)
                    {
                        g = 255;
                    }
                    int b = c.B + valve;
                    if (b > 255)
                    {
                        b = 255;
                    }
                    c = Color.FromArgb(255, r, g, b);
                    fb.SetPixel(i, j, c);
                }
            }
            fb.Unlock();
            bmp.Save(newFileName);


        }

        /// <summary>
        /// Same brightening as the saving overload, returned as the modified loaded bitmap; the
        /// same limit on a negative valve applies.
        /// </summary>
        public static Bitmap subStractColor(string fileName, int valve)
        {

            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap bmp = (Bitmap)img;
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = fb.GetPixel(i, j);
                    int r = c.R + valve;
                    if (r > 255)
                    {
                        r = 255;
                    }
                    int g = c.G + valve;
                    if (g > 255)
                    {
                        g = 255;
                    }
                    int b = c.B + valve;
                    if (b > 255)
                    {
                        b = 255;
                    }
                    c = Color.FromArgb(255, r, g, b);
                    fb.SetPixel(i, j, c);
                }
            }
            fb.Unlock();
            return bmp;


        }

        /// <summary>
        /// Decodes base64, writes the bytes to a new .png-named file in the debug directory
        /// whatever format they hold, and loads that file through FromFile. The file stays on disk.
        /// </summary>
        public static Image base64StrToImg(string base64)
        {
            string dir = DllGetPara.GetPara.getDebugDir();
            string fileName = System.Guid.NewGuid().ToString();
            fileName = dir + fileName + ".png";
            byte[] arr1 = Convert.FromBase64String(base64);
            FileStream fs = new FileStream(fileName, FileMode.Create);
            fs.Write(arr1, 0, arr1.Length);
            fs.Close();
            Image newImage = ImageUtil.FromFile(fileName);
            return newImage;
        }

        /// <summary>
        /// Decodes base64 and writes the raw bytes to fileName, replacing any existing file;
        /// invalid base64 makes Convert.FromBase64String throw before the file is opened.
        /// </summary>
        public static void base64StrToImg(string fileName, string base64)
        {
            byte[] arr1 = Convert.FromBase64String(base64);
            FileStream fs = new FileStream(fileName, FileMode.Create);
            fs.Write(arr1, 0, arr1.Length);
            fs.Close();
        }

        /// <summary>
        /// Identical to base64StrToImg(string, string): decodes and writes the bytes to fileName.
        /// </summary>
        public static void base64StrToFile(string fileName, string base64)
        {
            byte[] arr1 = Convert.FromBase64String(base64);
            FileStream fs = new FileStream(fileName, FileMode.Create);
            fs.Write(arr1, 0, arr1.Length);
            fs.Close();
        }

        /// <summary>
        /// Re-saves a file as JPEG in the debug directory unless its path contains "jpg" anywhere,
        /// ignoring case. "photo.JPG" and even "jpg_files/a.tif" are returned unchanged, while
        /// "a.jpeg", "a.png" and "a.tif" are converted.
        /// </summary>
        private static string tifToJpg(string tifFileName)
        {
            if (tifFileName.ToLower().IndexOf("jpg") < 0)//不是jpg格式，是tif的格式
            {
                string tempDir = DllGetPara.GetPara.getDebugDir();
                string fileName = tempDir + Guid.NewGuid().ToString() + ".jpg";
                Bitmap bmp = (Bitmap)FromFile(tifFileName);
                ImageUtil.saveJpg(fileName, bmp);
                return fileName;
            }
            else
            {
                return tifFileName;
            }
        }

        // 将图片转换为base64
        public static string ImageToBase64(Image img, string format = "jpeg")
        {
            try
            {
                System.Drawing.Imaging.ImageCodecInfo realFormat = null;

                if (format == "jpeg")
                {
                    realFormat = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                if (format == "png")
                {
                    realFormat = GetEncoder(System.Drawing.Imaging.ImageFormat.Png);
                }
                var myEncoder = System.Drawing.Imaging.Encoder.Quality;
                var myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
                var myEncoderParameter = new System.Drawing.Imaging.EncoderParameter(myEncoder, 80L);
                myEncoderParameters.Param[0] = myEncoderParameter;

                Bitmap bmp = new Bitmap(img);
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, realFormat, myEncoderParameters);
                // Copies the stream contents into an array of exactly the stream's length before
                // encoding.
                Byte[] bytes = new Byte[ms.Length];
                ms.Position = 0;
                ms.Read(bytes, 0, (int)ms.Length);
                ms.Close();
                return Convert.ToBase64String(bytes);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error happened when translate Image to base64!!!!!!");
                Console.WriteLine(ex.Message + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 将图片变成base64字符串
        /// </summary>
        /// <param name="Imagefilename"></param>
        /// <returns></returns>
        public static string ImgToBase64String(string Imagefilename)
        {
            try
            {
                Imagefilename = tifToJpg(Imagefilename);//如果是tif格式的自动转为jpg格式


                string tempDir = DllGetPara.GetPara.getDebugDir();
                string path1 = tempDir + Guid.NewGuid().ToString() + ".png";
                DllFile.DllFile.CopyFile(Imagefilename, path1);
                Console.WriteLine(Imagefilename);
                Console.WriteLine(path1);

                string path = path1;
                FileStream file = new FileStream(path, FileMode.Open);
                long size = file.Length;
                Byte[] bytes = new Byte[size];
                file.Read(bytes, 0, bytes.Length);
                file.Close();
                //使用完毕后的删除新拷贝的文件
                try
                {
                    DllFile.DllFile.deleteFile(path1);
                }
                catch
                { }
                string strbaser64 = Convert.ToBase64String(bytes);
                return strbaser64;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ImgToBase64String 转换失败\nException:" + ex.Message);
                // On failure the result is null, as for ImageToBase64, not text that passes for
                // base64.
                return null;
            }
        }

        /// <summary>
        /// Base64 of a file's raw bytes, read directly without copying or conversion; failure gives
        /// null.
        /// </summary>
        public static string fileToBase64String(string Imagefilename)
        {
            try
            {
                string path = Imagefilename;
                FileStream file = new FileStream(path, FileMode.Open);
                long size = file.Length;
                Byte[] bytes = new Byte[size];
                file.Read(bytes, 0, bytes.Length);
                file.Close();
                string strbaser64 = Convert.ToBase64String(bytes);
                return strbaser64;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ImgToBase64String 转换失败\nException:" + ex.Message);
                return null;
            }
        }


        /// <summary>
        /// 返回简单黑色点数的比例
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public static float getBlackPointRate(Bitmap map, int valve)
        {
            float blackPointCount = 0;
            for (int i = 0; i < map.Width; i++)
            {
                for (int j = 0; j < map.Height; j++)
                {
                    Color c = map.GetPixel(i, j);
                    int sum = c.R + c.G + c.B;
                    if (sum < valve)
                    {
                        blackPointCount++;
                    }
                    map.SetPixel(i, j, c);
                }
            }
            // blackPointCount is a float, so both divisions stay fractional.
            return blackPointCount / map.Width / map.Height;
        }

        /// <summary>
        /// 色彩反转
        /// R(new) = 255 - R
        /// G(new) = 255 - G
        /// B(new) = 255 - B
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static Color antiColor(Color c)
        {
            return Color.FromArgb(255, 255 - c.R, 255 - c.G, 255 - c.B);

        }

        /// <summary>
        /// 使用纯色填充整张照片
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public static Bitmap initColor(Bitmap map, Color c)
        {
            Graphics g = Graphics.FromImage(map);
            Brush b = new SolidBrush(c);
            g.FillRectangle(b, new Rectangle(0, 0, map.Width, map.Height));
            return map;
        }

        /// <summary>
        /// Inverted copy: the input is cloned, the clone's pixels are inverted through FastBitmap,
        /// and the bitmap held by that FastBitmap is returned; the input is not changed.
        /// </summary>
        public static Bitmap antiColorWin(Bitmap map)
        {
            Bitmap resultMap = (Bitmap)map.Clone();
            FastBitmap fb1 = new FastBitmap(resultMap);
            fb1.Lock();

            for (int i = 0; i < fb1.Width; i++)
            {
                for (int j = 0; j < fb1.Height; j++)
                {
                    Color c1 = fb1.GetPixel(i, j);
                    Color c2 = antiColor(c1);
                    fb1.SetPixel(i, j, c2);
                }
            }
            fb1.Unlock();
            return fb1._bitmap;
        }

        /// <summary>
        /// 黑白色彩反色
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public static Bitmap antiColor(Bitmap map)
        {
            string debugDir = DllGetPara.Para.debugDir;
            string tempFile = debugDir + "antiColor_" + Guid.NewGuid() + ".jpg";
            map.Save(tempFile);//防止上游处理导致错误
            Bitmap bitmap1 = (Bitmap)FromFile(tempFile);
            Bitmap resultMap = (Bitmap)bitmap1.Clone();

            for (int i = 0; i < resultMap.Width; i++)
            {
                for (int j = 0; j < resultMap.Height; j++)
                {
                    Color c1 = resultMap.GetPixel(i, j);
                    Color c2 = antiColor(c1);
                    resultMap.SetPixel(i, j, c2);
                }
            }
            return resultMap;
        }

        #endregion

        /// <summary>
        /// Exact MIME-type search over the installed encoders, used by the save helpers below; null
        /// when nothing matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// 将图片保存为gif格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="myBitmap"></param>
        public static void saveGif(string fileName, Bitmap myBitmap)
        {
            try
            {
                ImageCodecInfo ici = GetEncoderInfo("image/gif");
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                myEncoder = System.Drawing.Imaging.Encoder.ColorDepth;
                myEncoderParameter = new EncoderParameter(myEncoder, (byte)8);
                myEncoderParameters.Param[0] = myEncoderParameter;
                myBitmap.Save(fileName, ici, myEncoderParameters);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 保存原先格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="myBitmap"></param>
        public static void savePngRaw(string fileName, Bitmap myBitmap)
        {
            try
            {
                myBitmap.Save(fileName, myBitmap.RawFormat);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Saves through the PNG encoder with a ColorDepth parameter of 8; unlike saveGif, saveJpg
        /// and saveBmp it rethrows after logging.
        /// </summary>
        public static void savePng(string fileName, Bitmap myBitmap)
        {
            try
            {
                ImageCodecInfo ici = GetEncoderInfo("image/png");
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                myEncoder = System.Drawing.Imaging.Encoder.ColorDepth;
                myEncoderParameter = new EncoderParameter(myEncoder, (byte)8);
                myEncoderParameters.Param[0] = myEncoderParameter;
                myBitmap.Save(fileName, ici, myEncoderParameters);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                // Callers go on to hand out the file's name, so a failed save is not hidden.
                throw;
            }
        }

        /// <summary>
        /// 将bmp压缩后人进行字符切割，提高运算速度，保留必要精度
        /// </summary>
        /// <param name="bmp1"></param>
        public static string zipBitmapAndReturnFileName(Bitmap bmp1)
        {
            ImageCodecInfo ici = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
            System.Drawing.Imaging.Encoder myEncoder;
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            myEncoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 100L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            string fileName = DllGetPara.Para.debugDir + System.Guid.NewGuid().ToString() + ".jpg";
            bmp1.Save(fileName, ici, myEncoderParameters);
            return fileName;
        }

        /// <summary>
        /// 将bmp压缩后人进行字符切割，提高运算速度，保留必要精度
        /// </summary>
        /// <param name="bmp1"></param>
        public static void zipBitmap(Bitmap bmp1, string fileName, long compressLevel = 70)
        {
            ImageCodecInfo ici = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
            System.Drawing.Imaging.Encoder myEncoder;
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            myEncoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, compressLevel);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(fileName, ici, myEncoderParameters);
        }

        /// <summary>
        /// 压缩jpg，返回压缩后的图片路径
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string zipJpg(string fileName, int zipSize = 80)
        {
            string tempFileName = DllGetPara.Para.debugDir + System.Guid.NewGuid().ToString() + ".jpg";
            Bitmap bmp1 = null;
            int cc = 0;
            while (true)
            {
                cc++;
                Console.WriteLine("begin zip file");
                try
                {
                    Image img1 = FromFile(fileName);
                    bmp1 = (Bitmap)img1;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message + e.StackTrace);
                    Console.WriteLine("load file failed ,fileName=" + fileName);
                    System.Threading.Thread.Sleep(2000);
                    // cc is 1 to 4 on the retries; at cc 5 this test fails and the method returns
                    // null.
                    if (cc < 5)
                    {
                        Console.WriteLine("retry load file times:" + cc);
                        continue;
                    }
                    return null;
                }
                break;
            }

            Console.WriteLine("");
            ImageCodecInfo ici = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
            System.Drawing.Imaging.Encoder myEncoder;
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            myEncoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, (long)zipSize);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(tempFileName, ici, myEncoderParameters);
            return tempFileName;
        }

        /// <summary>
        /// Writes the loaded image six times as JPEG at qualities 50, 100, 0, 2, 10 and 20 to fixed
        /// file names, reusing one parameter set whose only entry is replaced before each save.
        /// </summary>
        public static void savejpg2(string fileName)
        {
            Bitmap bmp1 = (Bitmap)FromFile(fileName);
            ImageCodecInfo ici = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
            System.Drawing.Imaging.Encoder myEncoder;
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            myEncoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 50L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(@"d:\temp\Fifty.jpg", ici, myEncoderParameters);

            myEncoderParameter = new EncoderParameter(myEncoder, 100L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(@"d:\temp\Hundred.jpg", ici, myEncoderParameters);

            //Save the bitmap as a JPG file with zero quality level compression.
            myEncoderParameter = new EncoderParameter(myEncoder, 0L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(@"d:\temp\Zero.jpg", ici, myEncoderParameters);

            myEncoderParameter = new EncoderParameter(myEncoder, 2L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(@"d:\temp\two.jpg", ici, myEncoderParameters);

            myEncoderParameter = new EncoderParameter(myEncoder, 10L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(@"d:\temp\ten.jpg", ici, myEncoderParameters);

            myEncoderParameter = new EncoderParameter(myEncoder, 20L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp1.Save(@"d:\temp\twenty.jpg", ici, myEncoderParameters);
        }


        /// <summary>
        /// Finds a codec by format GUID, searching the installed decoders; ImageToBase64, zipJpg
        /// and others pass the result to Save as the encoder. null when no decoder has that GUID.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();


            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }

            return null;
        }

        /// <summary>
        /// 将图片保存成jpg格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="myBitmap"></param>
        public static void saveJpg(string fileName, Bitmap myBitmap, bool canChangeSize = false)
        {
            try
            {
                if (canChangeSize)
                {
                    myBitmap = changeImageSize(myBitmap, 2000);//分辨率，最好不要太大，否则存在图片无法访问的问题。
                }
                ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                myEncoder = System.Drawing.Imaging.Encoder.ColorDepth;
                myEncoderParameter = new EncoderParameter(myEncoder, (byte)2);
                myEncoderParameters.Param[0] = myEncoderParameter;
                myBitmap.Save(fileName, ici, myEncoderParameters);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }

        }

        /// <summary>
        /// 将图片保存为bmp格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="myBitmap"></param>
        public static void saveBmp(string fileName, Bitmap myBitmap)
        {
            try
            {
                ImageCodecInfo ici = GetEncoderInfo("image/bmp");
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                myEncoder = System.Drawing.Imaging.Encoder.ColorDepth;
                myEncoderParameter = new EncoderParameter(myEncoder, (byte)8);
                myEncoderParameters.Param[0] = myEncoderParameter;
                myBitmap.Save(fileName, ici, myEncoderParameters);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 将图片保存为bmp格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="myBitmap"></param>
        public static void saveBmp(string fileName, Bitmap myBitmap, int bit)
        {
            try
            {
                ImageCodecInfo ici = GetEncoderInfo("image/bmp");
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                myEncoder = System.Drawing.Imaging.Encoder.ColorDepth;
                myEncoderParameter = new EncoderParameter(myEncoder, (long)bit);
                myEncoderParameters.Param[0] = myEncoderParameter;
                myBitmap.Save(fileName, ici, myEncoderParameters);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);

            }
        }

        /// <summary>
        /// Formats that IsPixelFormatIndexed reports as indexed; transIndexPicFile converts bitmaps
        /// in them to 24-bit RGB, since Graphics.FromImage and SetPixel reject indexed bitmaps.
        /// </summary>
        private static System.Drawing.Imaging.PixelFormat[] indexedPixelFormats = { PixelFormat.Undefined, PixelFormat.Undefined,
        PixelFormat.Format16bppArgb1555, PixelFormat.Format1bppIndexed, PixelFormat.Format4bppIndexed,
         PixelFormat.Format8bppIndexed
        };

        /// <summary>
        /// Membership test against indexedPixelFormats by equality.
        /// </summary>
        static bool IsPixelFormatIndexed(System.Drawing.Imaging.PixelFormat imgPixelFormat)
        {
            foreach (System.Drawing.Imaging.PixelFormat pf in indexedPixelFormats)
            {
                if (pf.Equals(imgPixelFormat)) return true;
            }
            return false;
        }

        /// <summary>
        /// 判断图片的PixelFormat 是否在引索表内
        /// </summary>
        /// <param name="indexImg"></param>
        /// <returns></returns>
        public static Bitmap transIndexPicFile(Bitmap indexImg)
        {

            if (IsPixelFormatIndexed(indexImg.PixelFormat))
            {
                try
                {
                    Bitmap newImage = indexImg.Clone(new Rectangle(0, 0, indexImg.Width, indexImg.Height), PixelFormat.Format24bppRgb);

                    return newImage;
                }
                catch (Exception e)
                {

                    Console.WriteLine(e.Message + e.StackTrace);
                    return new Bitmap(100, 100);
                }
            }
            else
            {
                return indexImg;
            }

        }

        /// <summary>
        /// 判断图片的PixelFormat 是否在引索表内
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public static string transIndexPicFile(string Path)
        {
            Bitmap indexImg = (Bitmap)FromFile(Path);
            if (IsPixelFormatIndexed(indexImg.PixelFormat))
            {
                Bitmap newImage = indexImg.Clone(new Rectangle(0, 0, indexImg.Width, indexImg.Height), PixelFormat.Format24bppRgb);
                string newFileName = DllGetPara.GetPara.getTempDir();
                string newName = newFileName + Guid.NewGuid().ToString() + ".jpg";
                Console.WriteLine("转换索引格式图片，另存路径：" + newName);
                newImage.Save(newName);
                newImage.Dispose();
                return newName;
            }
            else
            {
                return Path;
            }

        }

        /// <summary>
        /// 画出bigImg图
        /// </summary>
        /// <param name="arrangedList"></param>
        /// <param name="bigImg"></param>
        /// <param name="stamp"></param>
        /// <returns></returns>
        public static Image genArrangedImage(List<List<Rectangle>> arrangedList, Image bigImg, string stamp, int col, int row, out Hashtable posRectList)
        {
            posRectList = new Hashtable();
            string tfServiceEnglishBaseDir = DllGetPara.GetPara.getTfServiceEnglishBaseDir();
            Bitmap newPng = new Bitmap(col * 64, row * 64);
            Graphics g = Graphics.FromImage(newPng);
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, col * 64, row * 64));
            for (int i = 0; i < arrangedList.Count; i++)
            {

                List<Rectangle> rowList = arrangedList[i];
                for (int j = 0; j < rowList.Count; j++)
                {
                    Rectangle r = rowList[j];
                    int index = col * i + j;
                    posRectList.Add(index, r);
                    Bitmap nowImg = ImageUtil.copyImage(bigImg, r);
                    nowImg = DllBinaryzation.Binaryzation.binaryzationImg(nowImg);
                    nowImg = ImageUtil.changeImageSize(nowImg, 64, 64);
                    // Margin 0, cell size 64 and rate 1 put cell (j, i) at (64 * j, 64 * i), and
                    // the 64x64 tile fills it exactly.
                    drawImage(0, 64, 1, g, newPng, nowImg, j, i, false);
                }
            }
            string filename = tfServiceEnglishBaseDir + "alotof/alotof_" + stamp + ".gif";
            newPng.Save(filename);
            return newPng;
        }

        /// <summary>
        /// Lays the regions out in reading order, ten cells per row whatever col is: region k goes
        /// to column k % 10 and row k / 10, so k = 23 lands in row 2, column 3. Each region is
        /// binarised and stretched to 64x64 as in genArrangedImage.
        /// </summary>
        public static Image genNoChineseTrainingImage(List<Rectangle> noChineseRectList, Image bigImg, string stamp, int col, int row)
        {
            string tfServiceEnglishBaseDir = DllGetPara.GetPara.getTfServiceEnglishBaseDir();
            Bitmap newPng = new Bitmap(col * 64, row * 64);
            Graphics g = Graphics.FromImage(newPng);
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, col * 64, row * 64));
            int j = -1;
            int i = 0;
            for (int k = 0; k < noChineseRectList.Count; k++)
            {
                j += 1;
                if (j == 10)
                {
                    j = 0;
                    i++;
                }

                Rectangle r = noChineseRectList[k];
                Bitmap nowImg = ImageUtil.copyImage(bigImg, r);
                nowImg = DllBinaryzation.Binaryzation.binaryzationImg(nowImg);
                nowImg = ImageUtil.changeImageSize(nowImg, 64, 64);
                drawImage(0, 64, 1, g, newPng, nowImg, j, i, false);
            }

            string filename = tfServiceEnglishBaseDir + "alotof/alotof_" + stamp + ".gif";
            newPng.Save(filename);
            return newPng;
        }

        /// <summary>
        /// Draws a character scaled relative to the average character size, capped at 32 pixels per
        /// side, in a grid of 32-pixel columns and 64-pixel rows, bottom-aligned in the upper 32
        /// pixels of its row. With averages 40x40, a 20x30 piece becomes 16x24; at row i = 1,
        /// column j = 2 with margin 0 it is drawn at (64, 72).
        /// </summary>
        public static void drawImageForRectify(int margine, Graphics g, Bitmap bigMap, Bitmap littleMap, int i, int j, int averageWidth, int averageHeight)
        {
            int newWidth = 32 * littleMap.Width / averageWidth;
            int newHeight = 32 * littleMap.Height / averageHeight;
            if (newWidth > 32)
            { newWidth = 32; }
            if (newHeight > 32)
            { newHeight = 32; }
            int gapX = margine + j * 32;
            int gapY = margine + i * 64 + (32 - newHeight);

            g.DrawImage(littleMap, gapX, gapY, newWidth, newHeight);
        }

        /// <summary>
        /// 百度识别后画出大图片
        /// </summary>
        /// <param name="margine"></param>
        /// <param name="g"></param>
        /// <param name="littleMap"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="isComma"></param>
        /// <param name="commaIsBottom"></param>
        public static void drawImageBaiduOcr(int margine, Graphics g, Bitmap littleMap, int i, int j, bool isComma, bool commaIsBottom)
        {
            int gapX = margine + j * 32;
            int gapY = margine + i * 32;
            if (!isComma)
            {
                float rate = (float)littleMap.Height / (float)littleMap.Width;
                if (rate > 0.5)
                {
                    g.DrawImage(littleMap, gapX, gapY, 28, 28);
                }
                else
                {
                    float newHeight = 28 * rate;
                    g.DrawImage(littleMap, (float)gapX, (float)gapY, 28, newHeight);
                }

            }
            else
            {
                if (commaIsBottom == false)
                { g.DrawImage(littleMap, gapX, gapY); }
                else
                {
                    gapY = gapY + 28 - littleMap.Height;
                    g.DrawImage(littleMap, gapX, gapY);
                }

            }
        }

        /// <summary>
        /// Draws (2 * rectHalfSize + 1) squared variants of one character across a single row of
        /// cells of width size. Without fillBlankArea each cell gets the same centred image; with
        /// it, each cell is cleared to white 64x64 and gets the 64x64-stretched character shifted
        /// by (rectIndexX, rectIndexY) times offsetUnit. With rectHalfSize 1 and offsetUnit 4 there
        /// are nine cells, with offsets (-4, -4), (-4, 0), (-4, 4), (0, -4) and so on.
        /// </summary>
        public static void drawImage9Times(int margine, int size, Graphics g, Bitmap tensorflowBmp, Bitmap littleMap1, int row, bool fillBlankArea, int offsetUnit, int rectHalfSize)
        {
            int littleMap1_Width = littleMap1.Width;
            int littleMap1_Height = littleMap1.Height;

            if (littleMap1_Width > size)
            {
                littleMap1_Width = size;
            }
            if (littleMap1_Height >= size)
            {
                littleMap1_Height = size;
            }
            int ii = -1;

            // Stretched to 64x64 once, before the loops; every shifted variant is pasted from this
            // one copy.
            Bitmap bmpSource = changeImageSize(littleMap1, 64, 64);
            for (int rectIndexX = -rectHalfSize; rectIndexX <= rectHalfSize; rectIndexX++)
            {
                for (int rectIndexY = -rectHalfSize; rectIndexY <= rectHalfSize; rectIndexY++)
                {
                    ii += 1;
                    // ii counts cells left to right across the whole row, so the row needs room
                    // for every variant up to margine + ii * size.
                    int gapX = margine + ii * size;
                    int gapY = margine + row * size;


                    if (!fillBlankArea)
                    {
                        gapX = gapX + (size - littleMap1_Width) / 2;
                        gapY = gapY + (size - littleMap1_Height) / 2;

                        g.DrawImage(littleMap1, gapX, gapY, littleMap1_Width, littleMap1_Height);

                    }
                    else
                    {
                        // pasteBmpIn64 moves the tile on a white 64x64 background, so parts pushed
                        // outside are clipped and the vacated strip shows white.
                        Bitmap bmp2 = pasteBmpIn64(bmpSource, rectIndexX * offsetUnit, rectIndexY * offsetUnit);
                        Brush b = new SolidBrush(Color.White);
                        g.FillRectangle(b, gapX, gapY, 64, 64);
                        g.DrawImage(bmp2, gapX, gapY, bmp2.Width, bmp2.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as drawImage9Times, but the shifted variants come from offsetBmp, which
        /// crops the tile instead of moving it, and each is drawn at its cropped size from the
        /// cell's corner on a white 64x64 square.
        /// </summary>
        public static void drawImage9Times_old(int margine, int size, Graphics g, Bitmap tensorflowBmp, Bitmap littleMap1, int row, bool fillBlankArea, int offsetUnit, int rectHalfSize)
        {
            int littleMap1_Width = littleMap1.Width;
            int littleMap1_Height = littleMap1.Height;

            if (littleMap1_Width > size)
            {
                littleMap1_Width = size;
            }
            if (littleMap1_Height >= size)
            {
                littleMap1_Height = size;
            }
            int ii = -1;

            Bitmap bmpSource = changeImageSize(littleMap1, 64, 64);
            for (int rectIndexX = -rectHalfSize; rectIndexX <= rectHalfSize; rectIndexX++)
            {
                for (int rectIndexY = -rectHalfSize; rectIndexY <= rectHalfSize; rectIndexY++)
                {
                    ii += 1;
                    int gapX = margine + ii * size;
                    int gapY = margine + row * size;


                    if (!fillBlankArea)
                    {
                        gapX = gapX + (size - littleMap1_Width) / 2;
                        gapY = gapY + (size - littleMap1_Height) / 2;

                        g.DrawImage(littleMap1, gapX, gapY, littleMap1_Width, littleMap1_Height);

                    }
                    else
                    {
                        Bitmap bmp2 = offsetBmp(bmpSource, rectIndexX * offsetUnit, rectIndexY * offsetUnit);
                        Brush b = new SolidBrush(Color.White);
                        g.FillRectangle(b, gapX, gapY, 64, 64);
                        g.DrawImage(bmp2, gapX, gapY, bmp2.Width, bmp2.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Draws littleMap with its top-left at pixel (col, row); these arguments are coordinates,
        /// not cell indices.
        /// </summary>
        public static void drawImage(Graphics g, Bitmap littleMap, int col, int row)
        {
            g.DrawImage(littleMap, new Point(col, row));//覆盖重写一部分区域
        }

        /// <summary>
        /// Places littleMap in cell (col, row) of a grid whose spacing is size * rate, offset by
        /// margine. Without fillBlankArea it is centred in a size-wide cell, each side capped at
        /// size: with margin 0, size 64, rate 1, col 2 and row 1, a 40x30 image goes to (140, 81).
        /// With it, a white 64x64 square is drawn and the image, stretched to 64x64, fills it.
        /// </summary>
        public static void drawImage(int margine, int size, float rate, Graphics g, Bitmap tensorflowBmp, Bitmap littleMap, int col, int row, bool fillBlankArea)
        {
            int littleMap_Width = littleMap.Width;
            int littleMap_Height = littleMap.Height;

            if (littleMap_Width > size)
            {
                littleMap_Width = size;
            }
            if (littleMap_Height >= size)
            {
                littleMap_Height = size;
            }

            int gapX = margine + (int)(col * size * rate);
            int gapY = margine + (int)(row * size * rate);


            if (!fillBlankArea)
            {
                gapX = gapX + (size - littleMap_Width) / 2;
                gapY = gapY + (size - littleMap_Height) / 2;

                g.DrawImage(littleMap, gapX, gapY, littleMap_Width, littleMap_Height);
            }
            else
            {
                Brush b = new SolidBrush(Color.White);
                // The white square is 64x64 whatever size is, matching the stretched tile rather
                // than the cell.
                g.FillRectangle(b, gapX, gapY, 64, 64);
                Bitmap newBmp = changeImgSize(littleMap, 64, 64);
                g.DrawImage(newBmp, gapX, gapY);//覆盖重写一部分区域


            }

        }


        /// <summary>
        /// Returns a width x height bitmap showing the 64x64 region of the file starting at (left,
        /// top), stretched to fit; width and height size only the result, not the region read.
        /// </summary>
        public static Image getImage(string fileName, int left, int top, int width, int height)
        {


            Image img1 = FromFile(fileName);

            Bitmap newPng = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectDes = new Rectangle(0, 0, width, height);
            Rectangle rectSource = new Rectangle(left, top, 64, 64);
            g.DrawImage(img1, rectDes, rectSource, GraphicsUnit.Pixel);

            return newPng;
        }

        /// <summary>
        /// Cuts the width x height region at (left, top) out of the file at one-to-one scale, saves
        /// it under a .jpg name in the debug directory and returns the path.
        /// </summary>
        public static string getImageAndReturnFileName(string fileName, int left, int top, int width, int height)
        {
            Image img1 = FromFile(fileName);
            Bitmap newPng = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectDes = new Rectangle(0, 0, width, height);
            Rectangle rectSource = new Rectangle(left, top, width, height);
            g.DrawImage(img1, rectDes, rectSource, GraphicsUnit.Pixel);
            string fileName1 = DllGetPara.Para.debugDir + System.Guid.NewGuid().ToString() + ".jpg";
            newPng.Save(fileName1);
            return fileName1;
        }

        /// <summary>
        /// Canny矫正后，跨度会变化，需要裁剪出返回图片
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="tfOcrBaseDir"></param>
        /// <returns></returns>
        public static Image getReturnImage(int width, int height, string tfOcrBaseDir)
        {
            tfOcrBaseDir = DllGetPara.GetPara.getTfOcrBaseDir();
            string fileName = tfOcrBaseDir + DllConst.Const_FileName.returnImgFileName;
            if (!DllFile.DllFile.checkFileExists(fileName))
            { return new Bitmap(64, 64); }
            Image img1 = FromFile(fileName);
            Bitmap newPng = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectDes = new Rectangle(0, 0, width, height);
            Rectangle rectSource = new Rectangle(512, 45824, 64, 64);
            g.DrawImage(img1, rectDes, rectSource, GraphicsUnit.Pixel);

            return newPng;
        }

        /// <summary>
        /// Scale that brings the larger of the average width and height to Para.charStandardSize:
        /// averages of 32x48 give charStandardSize / 48. A zero maximum is a float division by
        /// zero, which does not throw.
        /// </summary>
        public static float getNormalizationRate(float averageWidth, float averageHeight)
        {
            float maxValue = (averageWidth > averageHeight ? averageWidth : averageHeight);
            return DllGetPara.Para.charStandardSize / maxValue;

        }

        /// <summary>
        /// Scale that brings averageSize to Para.charStandardSize.
        /// </summary>
        public static float getNormalizationRate(float averageSize)
        {
            return DllGetPara.Para.charStandardSize / averageSize;
        }

        /// <summary>
        /// Scales both sides by rate with truncation: 101x51 at 0.5 becomes 50x25.
        /// </summary>
        public static Bitmap changeImgSize(Bitmap img, float rate)
        {
            int newWidth = (int)(img.Width * rate);
            int newHeight = (int)(img.Height * rate);
            return changeImageSize(img, newWidth, newHeight);
        }

        /// <summary>
        /// Stretches the whole image to exactly newWidth x newHeight; a null image gives null. A
        /// zero size makes the Bitmap constructor throw, unlike changeImageSize(Bitmap, int, int),
        /// which returns its input when the product is zero.
        /// </summary>
        public static Bitmap changeImgSize(Bitmap img, int newWidth, int newHeight)
        {
            if (img == null)
            { return null; }
            bool keepRate = true;
            int w = img.Width;
            int h = img.Height;
            float rate = w / (float)(h + 0.0001f);
            if (!keepRate)
            {
                if (rate > 0.333f && rate < 3)
                { }
                else if (rate <= 0.333f)
                {
                    float scale2 = newHeight / (float)(h + 0.001f);
                    newWidth = (int)(w * scale2);
                    if (newWidth == 0)
                    { newWidth = 1; }
                }
                if (rate >= 3)
                {
                    float scale2 = newWidth / (float)(w + 0.00001f);
                    newHeight = (int)(h * scale2);
                    if (newHeight == 0)
                    { newHeight = 1; }
                }
              
            }
            #region   
            Bitmap newBmp = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(newBmp);
            Rectangle srcRect = new Rectangle(0, 0, w, h);
            Rectangle dstRect = new Rectangle(0, 0, newWidth, newHeight);
            g.DrawImage(img, dstRect, srcRect, System.Drawing.GraphicsUnit.Pixel);

            return newBmp; 
            #endregion
        }

        /// <summary>
        /// 大小等比变化
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string changeImageSize(string fileName, float rate)
        {
            return normalizationPng(fileName, rate);
        }
        /// <summary>
        /// Rescales through changeImageSize(string, float) and loads the written file back through
        /// FromFile.
        /// </summary>
        public static Bitmap changeImageSizeAndReturnBmp(string fileName, float rate)
        {
            string fileName2 = changeImageSize(fileName, rate);
            return (Bitmap)FromFile(fileName2);
        }
        #region 二值图片缩放相关
        /// <summary>
        /// 修改图片大小
        /// 保证图片缩小时没事
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        /// <returns></returns> 
        public static string normalizationPng(string fileName, int newWidth, int newHeight)
        {
            string tempDir = DllGetPara.Para.debugDir;
            string ext = DllTools.DllPeonyString.getExtName(fileName);
            string normalizationFileName = tempDir + System.Guid.NewGuid().ToString() + ".jpg";
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap newPng = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectSource = new Rectangle(0, 0, width, height);
            Rectangle rectDes = new Rectangle(0, 0, newWidth, newHeight);
            g.DrawImage(img, rectDes, rectSource, GraphicsUnit.Pixel);
            saveJpg(normalizationFileName, newPng);
            img.Dispose();
            return normalizationFileName;
        }

        /// <summary>
        /// Same stretch, saved as PNG to the given name.
        /// </summary>
        public static string normalizationPng(string fileName, string normalizationFileName, int newWidth, int newHeight)
        {
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            Bitmap newPng = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectSource = new Rectangle(0, 0, width, height);
            Rectangle rectDes = new Rectangle(0, 0, newWidth, newHeight);
            g.DrawImage(img, rectDes, rectSource, GraphicsUnit.Pixel);
            newPng.Save(normalizationFileName, ImageFormat.Png);
            img.Dispose();
            return normalizationFileName;
        }

        /// <summary>
        /// Scales a bitmap by rate with truncation into a new bitmap; the input is only read.
        /// </summary>
        public static Bitmap normalizationPng(Bitmap img, float rate)
        {
            int width = img.Width;
            int height = img.Height;
            int newWidth = (int)(width * rate);
            int newHeight = (int)(height * rate);
            Bitmap newPng = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectSource = new Rectangle(0, 0, width, height);
            Rectangle rectDes = new Rectangle(0, 0, newWidth, newHeight);
            g.DrawImage(img, rectDes, rectSource, GraphicsUnit.Pixel);
            return newPng;
        }

        /// <summary>
        /// Scales an image file by rate, capped at 5, and writes it as PNG to the debug directory:
        /// a 600x400 image with rate 8 is limited to 3000x2000. The source, the Graphics and the
        /// new bitmap are all disposed before the path is returned.
        /// </summary>
        public static string normalizationPng(string fileName, float rate)
        {
            //防止比例过大导致图片过大
            if (rate > 5)
            { rate = 5f; }
            string tempDir = DllGetPara.GetPara.getDebugDir();
            string ext = DllTools.DllPeonyString.getExtName(fileName);
            string normalizationFileName = tempDir + System.Guid.NewGuid().ToString() + ".png";
            Image img = FromFile(fileName);
            int width = img.Width;
            int height = img.Height;
            int newWidth = (int)(width * rate);
            int newHeight = (int)(height * rate);
            Bitmap newPng = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectSource = new Rectangle(0, 0, width, height);
            Rectangle rectDes = new Rectangle(0, 0, newWidth, newHeight);
            g.DrawImage(img, rectDes, rectSource, GraphicsUnit.Pixel);
            savePng(normalizationFileName, newPng);
            img.Dispose();
            g.Dispose();
            newPng.Dispose();
            return normalizationFileName;
        }

        /// <summary>
        /// Adds 0.5 and rounds, so fractions go up, but Math.Round sends halves to the even
        /// neighbour: 10.2 becomes 11, 10.0 stays 10, and 11.0 becomes 12.
        /// </summary>
        private static int toInt(float x)
        {
            return (int)(Math.Round(x + 0.5f));
        }

        /// <summary>
        /// Stretches an image file to newWidth x newHeight and saves it as PNG under a name built
        /// from the current millisecond and a GUID in the debug directory's temp subfolder, which
        /// this method does not create. It draws through the shared g field.
        /// </summary>
        public static string changeImgSize(string fileName, int newWidth, int newHeight)
        {
            string debugDir = DllGetPara.GetPara.getDebugDir();
            string normalizationFileName = debugDir + "temp/" + "selection_" + DateTime.Now.Millisecond + "_"
                + System.Guid.NewGuid().ToString() + "_small" + ".png";
            Image img = FromFile(fileName);
            using (img)
            {
                Bitmap newPng = new Bitmap(newWidth, newHeight);
                using (newPng)
                {
                    g = Graphics.FromImage(newPng);
                    Rectangle rectSource = new Rectangle(0, 0, img.Width, img.Height);
                    Rectangle rectDes = new Rectangle(0, 0, newWidth, newHeight);
                    g.DrawImage(img, rectDes, rectSource, GraphicsUnit.Pixel);
                    savePng(normalizationFileName, newPng);
                    g.Dispose();
                }
                img.Dispose();
            }
            return normalizationFileName;
        }

        #endregion

        /// <summary>
        /// 限定最大的大小为size以内，计算比例
        /// </summary>
        /// <param name="img"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Bitmap normalizationImageSizePng(Bitmap img, float size, out float rate)
        {
            using (img)
            {


                int width = img.Width;
                int height = img.Height;
                if (width < size && height < size)
                {
                    rate = 1;
                    return (Bitmap)img.Clone();
                }
                int max = width > height ? width : height;
                rate = size / (float)max;
                float newWidth = width * rate;
                float newHeight = height * rate;
                int newWidthInt = toInt(newWidth);
                int newHeightInt = toInt(newHeight);
                Bitmap newPng = new Bitmap(newWidthInt, newHeightInt);
                g = Graphics.FromImage(newPng);
                Rectangle rectSource = new Rectangle(0, 0, width, height);
                Rectangle rectDes = new Rectangle(0, 0, newWidthInt, newHeightInt);
                g.DrawImage(img, rectDes, rectSource, GraphicsUnit.Pixel);
                return newPng;
            }

        }

        /// <summary>
        /// Loads a file, scales it so the longer side equals size, optionally keeps only the
        /// central 70 percent, and saves it with saveJpg under a .png name in the debug directory's
        /// temp subfolder, which is created first. There is no early return for small images, so
        /// 200x100 with size 500 is enlarged to 500x250. If the file cannot be read, rate is 0 and
        /// an empty string is returned.
        /// </summary>
        public static string normalizationImageSizePng(string fileName, float size, out float rate, bool onlyGetHalfSizeImg = false)
        {
            string debugDir = DllGetPara.GetPara.getDebugDir();
            string tempDir = debugDir + @"temp/";
            DllFile.DllFile.mkDir(tempDir);
            string normalizationFileName = tempDir + Guid.NewGuid().ToString() + ".png";
            Image img = null;
            try
            {
                Console.WriteLine("读取文件:" + fileName + "----");
                // An image reads from its stream for as long as it lives, so the file is read into
                // a memory stream that stays with the image, and the file itself is closed.
                System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                fs.CopyTo(ms);
                img = System.Drawing.Image.FromStream(ms);
                fs.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }

            if (img == null)
            {
                Console.WriteLine("创建图像对象失败");
                rate = 0;
                return "";
            }

            using (img)
            {


                int width = img.Width;
                int height = img.Height;
                Console.WriteLine("图像太大，调整到合适大小" + fileName);
                int max = width > height ? width : height;
                rate = size / (float)max;
                float newWidth = width * rate;
                float newHeight = height * rate;
                int newWidthInt = toInt(newWidth);
                int newHeightInt = toInt(newHeight);
                Bitmap newPng = new Bitmap(newWidthInt, newHeightInt);
                g = Graphics.FromImage(newPng);
                Rectangle rectSource = new Rectangle(0, 0, width, height);
                Rectangle rectDes = new Rectangle(0, 0, newWidthInt, newHeightInt);
                g.DrawImage(img, rectDes, rectSource, GraphicsUnit.Pixel);

                // The crop comes after scaling, so the saved image is 70 percent of the scaled
                // size: 500x250 becomes 350x175.
                if (onlyGetHalfSizeImg)
                {
                    newPng = getHalfSizeImg(newPng);
                }

                saveJpg(normalizationFileName, newPng);

                g.Dispose();
                img.Dispose();
            }
            return normalizationFileName;


        }

        // 截取图片的大半部分
        private static Bitmap getHalfSizeImg(Bitmap bmp)
        {
            int new_width = (int)(bmp.Width * 0.7);
            int new_height = (int)(bmp.Height * 0.7);

            int start_x = (int)(bmp.Width * 0.15);
            int start_y = (int)(bmp.Height * 0.15);
            Bitmap newPng = new Bitmap(new_width, new_height);

            Graphics g = Graphics.FromImage(newPng);
            Rectangle rectSource = new Rectangle(start_x, start_y, new_width, new_height);
            Rectangle rectDes = new Rectangle(0, 0, new_width, new_height);
            g.DrawImage(bmp, rectDes, rectSource, GraphicsUnit.Pixel);
            g.Dispose();
            return newPng;
        }

        /// <summary>
        /// 将图片等比例缩放到最大边为maxSize
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        public static Bitmap keepRateChangeImageSize(Bitmap bmp, float maxSize, int minSize = 100)
        {
            if (bmp.Height < minSize || bmp.Width < minSize)
            { return bmp; }
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetWrapMode(WrapMode.Clamp);
            int newWidth = 1;
            int newHeight = 1;
            if (bmp.Width > bmp.Height)
            {
                newWidth = (int)maxSize;
                newHeight = (int)(bmp.Height * maxSize / bmp.Width);
            }
            else
            {
                newHeight = (int)maxSize;
                newWidth = (int)(bmp.Width * maxSize / bmp.Height);
            }

            Bitmap newBitmap = new Bitmap(newWidth, newHeight);
            Rectangle destRect = new Rectangle(0, 0, newWidth, newHeight);
            Graphics graphics = Graphics.FromImage(newBitmap);
            graphics.DrawImage(bmp, destRect, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, imageAttributes);

            return newBitmap;

        }

        /// <summary>
        /// 将图片等比例缩放到最大边为maxSize
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        public static Bitmap keepRateChangeImageSize(Bitmap bmp, float maxSize)
        {
            if (bmp.Height < 100 || bmp.Width < 100)
            { return bmp; }
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetWrapMode(WrapMode.Clamp);
            int newWidth = 1;
            int newHeight = 1;
            if (bmp.Width > bmp.Height)
            {
                newWidth = (int)maxSize;
                newHeight = (int)(bmp.Height * maxSize / bmp.Width);
            }
            else
            {
                newHeight = (int)maxSize;
                newWidth = (int)(bmp.Width * maxSize / bmp.Height);
            }

            Bitmap newBitmap = new Bitmap(newWidth, newHeight);
            Rectangle destRect = new Rectangle(0, 0, newWidth, newHeight);
            Graphics graphics = Graphics.FromImage(newBitmap);
            graphics.DrawImage(bmp, destRect, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, imageAttributes);

            return newBitmap;

        }

        /// <summary>
        /// Stretches an image file to the given size and saves it under a .jpg name in a temp
        /// folder beside the application's startup path, creating that folder, and returns the
        /// path.
        /// </summary>
        public static string changeImageSize(string fileName, int newWidth, int newHeight)
        {
            Bitmap img = (Bitmap)FromFile(fileName);
            img = changeImageSize(img, newWidth, newHeight);
            string tempDir = System.Windows.Forms.Application.StartupPath + "/temp/";
            DllFile.DllFile.mkDir(tempDir);
            fileName = tempDir + System.Guid.NewGuid() + ".jpg";
            img.Save(fileName);
            return fileName;

        }

        /// <summary>
        /// Adds a 25-pixel white border, so a 200x100 image becomes 250x150, saved under a .jpg
        /// name in the temp folder beside the startup path.
        /// </summary>
        public static string addEmptyEdge(string fileName)//为图片添加25px的边界
        {
            Bitmap img = (Bitmap)FromFile(fileName);
            Bitmap backImg = new Bitmap(img.Width + 50, img.Height + 50);
            Brush b = new SolidBrush(Color.White);
            Graphics g = Graphics.FromImage(backImg);
            Rectangle r = new Rectangle(0, 0, img.Width + 50, img.Height + 50);
            g.FillRectangle(b, r);//使用背景色先填充
            g.DrawImage(img, new Point(25, 25));//使用原先图片覆盖，让原图向中心移动25px


            string tempDir = System.Windows.Forms.Application.StartupPath + "/temp/";
            DllFile.DllFile.mkDir(tempDir);
            fileName = tempDir + System.Guid.NewGuid().ToString() + ".jpg";
            backImg.Save(fileName);
            return fileName;

        }

        /// <summary>
        /// Loads with Image.FromFile rather than FromFile, downsamples by step and saves under a
        /// .jpg name in the debug directory.
        /// </summary>
        public static string changeImageSize_fast(string fileName, int step)
        {
            Bitmap img = (Bitmap)Image.FromFile(fileName);
            img = changeImageSize_fast(img, step);
            string newName = DllGetPara.Para.debugDir + System.Guid.NewGuid().ToString() + ".jpg";
            img.Save(newName);
            return newName;
        }

        /// <summary>
        /// Nearest-pixel downsampling: the result is Width / step by Height / step, and pixel (i1,
        /// j1) takes the source pixel at (2 + i1 * step, 2 + j1 * step). For width 100 and step 15
        /// the result is 6 wide; source columns 2, 17, ..., 77 fill it, and column 92, which maps
        /// to 6, is dropped by the bounds check. A step larger than either side gives a zero
        /// dimension, which the Bitmap constructor rejects.
        /// </summary>
        public static Bitmap changeImageSize_fast(Bitmap bmp, int step)
        {
            FastBitmap fb = new FastBitmap(bmp);
            fb.Lock();

            int newWidth = bmp.Width / step;
            int newHeight = bmp.Height / step;
            Bitmap newBmp = new Bitmap(newWidth, newHeight);
            FastBitmap fb_new = new FastBitmap(newBmp);
            fb_new.Lock();
            for (int i = 2; i < bmp.Width; i = i + step)
            {
                for (int j = 2; j < bmp.Height; j = j + step)
                {
                    Color c = fb.GetPixel(i, j);
                    int i1 = i / step;
                    int j1 = j / step;
                    if (i1 < newWidth && j1 < newHeight)
                    {
                        fb_new.SetPixel(i1, j1, c);
                    }
                }
            }
            fb.Unlock();
            fb_new.Unlock();
            return newBmp;
        }

        /// <summary>
        /// Stretches the whole bitmap into a new one of exactly the requested size with clamped
        /// edge sampling. When either requested side is 0 the product is 0 and the input itself
        /// comes back unscaled, so callers cannot count on a new object.
        /// </summary>
        public static Bitmap changeImageSize(Bitmap bmp, int newWidth, int newHeight)
        {
            if (newWidth * newHeight == 0)
            {
                return bmp;
            }
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetWrapMode(WrapMode.Clamp);
            Bitmap newBitmap = new Bitmap(newWidth, newHeight);
            Rectangle destRect = new Rectangle(0, 0, newWidth, newHeight);
            Graphics graphics = Graphics.FromImage(newBitmap);
            graphics.DrawImage(bmp, destRect, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, imageAttributes);

            return newBitmap;

        }

        /// <summary>
        /// New bitmap of the given size filled with c, the same as initImage.
        /// </summary>
        public static Bitmap genBackColorImg(int width, int height, Color c)
        {
            Bitmap bmp = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bmp);
            g.FillRectangle(new SolidBrush(c), new Rectangle(0, 0, width, height));
            return bmp;
        }

        /// <summary>
        /// 提取图片中有图片部分，采用最大外接矩形的方法
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public static Bitmap fillEmpytArea(Bitmap map)//填补空白
        {

            Rectangle r = new Rectangle(0, 0, map.Width, map.Height);


            Rectangle notEmptyRange = findNotEmptRange(map, r, 561);
            Bitmap newMap = copyImage(map, notEmptyRange);
            return newMap;
        }

        /// <summary>
        /// 按照原先矩形填充即可，目的是能形成一个较大的矩形
        /// </summary>
        /// <param name="g"></param>
        /// <param name="map"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static void fillEmpytArea(Graphics g, Bitmap map, Rectangle rect)//填补空白
        {

            Rectangle notEmptyRange = findNotEmptRange(map, rect, 561);
            Bitmap newMap = copyImage(map, notEmptyRange);

            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetWrapMode(WrapMode.Clamp);
            g.DrawImage(newMap, rect,
    0, 0, newMap.Width, newMap.Height, GraphicsUnit.Pixel, imageAttributes);
        }

        /// <summary>
        /// Thresholds in place through the ref bitmap: a channel sum of 700 or more becomes white
        /// and anything else black, so (234, 233, 233), summing to 700, turns white.
        /// </summary>
        public static void transNotWhitePointToBlack(ref Bitmap bmp)
        {
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    Color c = bmp.GetPixel(i, j);
                    if (c.R + c.B + c.G >= 700)
                    { bmp.SetPixel(i, j, Color.White); }
                    else
                    { bmp.SetPixel(i, j, Color.Black); }
                }
            }

        }
        /// <summary>
        /// Paints black in bmp, in place, every position where cannyImage has a channel sum above
        /// 300; bmp must be at least as large as cannyImage, whose size drives the loop.
        /// </summary>
        public static Bitmap combineCannyImg(Bitmap bmp, Bitmap cannyImage)
        {
            FastBitmap fb1 = new FastBitmap(bmp);
            FastBitmap fb2 = new FastBitmap(cannyImage);
            fb1.Lock();
            fb2.Lock();


            for (int i = 0; i < cannyImage.Width; i++)
            {
                for (int j = 0; j < cannyImage.Height; j++)
                {
                    Color c2 = fb2.GetPixel(i, j);
                    if (c2.R + c2.G + c2.B > 300)
                    {
                        fb1.SetPixel(i, j, Color.Black);
                    }


                }
            }

            fb1.Unlock();
            fb2.Unlock();

            return bmp;
        }

        /// <summary>
        /// 复制图片，并返回一个新的副本图
        /// </summary>
        /// <param name="SrcImage"></param>
        /// <returns></returns>
        public static Bitmap copyImage(Image SrcImage, Rectangle rect)
        {
            try
            {
                if (rect.Height <= 0 || rect.Width <= 0 || rect.X < 0 || rect.Y < 0)
                { return new Bitmap(1, 1); }
                Point po = new Point(rect.X, rect.Y);
                int width = rect.Width;//bmpDest的宽度
                int height = rect.Height;//bmpDest的高度

                Bitmap bmpDest = new Bitmap(width, height, PixelFormat.Format32bppRgb);
                Graphics g = Graphics.FromImage(bmpDest);
                Rectangle rectSource = new Rectangle(po.X, po.Y, width, height);
                Rectangle rectDes = new Rectangle(0, 0, width, height);
                g.DrawImage(SrcImage, rectDes, rectSource, GraphicsUnit.Pixel);
                g.Dispose();

                return bmpDest;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                return new Bitmap(1, 1);
            }
        }
        /// <summary>
        /// Output bitmap reused by copyImageWithStaticMemory. Its size is fixed by the first call's
        /// rectangle; later calls draw into the same object and return it again, so a result a
        /// caller still holds is overwritten by the next call.
        /// </summary>
        public static Bitmap bmpDest = null;
        /// <summary>
        /// Copies rect into the shared bmpDest without allocating after the first call; a later
        /// rectangle larger than the first is clipped to bmpDest's size.
        /// </summary>
        public static Bitmap copyImageWithStaticMemory(Image SrcImage, Rectangle rect)
        {
            Point po = new Point(rect.X, rect.Y);
            int width = rect.Width;//bmpDest的宽度
            int height = rect.Height;//bmpDest的高度
            if (bmpDest == null)
            {
                bmpDest = new Bitmap(width, height, PixelFormat.Format32bppRgb);
                g = Graphics.FromImage(bmpDest);
            }
            Rectangle rectSource = new Rectangle(po.X, po.Y, width, height);
            Rectangle rectDes = new Rectangle(0, 0, width, height);
            g.DrawImage(SrcImage, rectDes, rectSource, GraphicsUnit.Pixel);

            return bmpDest;
        }


        /// <summary>
        /// 根据阀值取得非空区域
        /// 所有的非空区域必然包含x,y,重建x,y,w,h
        /// </summary>
        /// <param name="Img"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Rectangle findNotEmptRange(Bitmap Img, Rectangle rect, int valve)
        {
            try
            {
                int startX = 0;
                int endX = 0;
                int startY = 0;
                int endY = 0;
                for (int i = rect.X; i <= rect.X + rect.Width - 1; i++)
                {
                    int j = rect.Y;
                    while (j <= rect.Y + rect.Height - 1)
                    {
                        // Only this first scan catches per-pixel exceptions and moves on; the
                        // other three scans let one through to the outer handler, which rethrows
                        // it.
                        try
                        {
                            Color c = Img.GetPixel(i, j);
                            int sum = c.R + c.G + c.B;
                            if (sum <= valve) { startX = i; goto l3; }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message + e.StackTrace);
                        }
                        j++;
                    }
                }
            l3:
                for (int i = rect.X + rect.Width - 1; i >= rect.X; i--)
                {
                    for (int j = rect.Y; j <= rect.Y + rect.Height - 1; j++)
                    {
                        Color c = Img.GetPixel(i, j);
                        int sum = c.R + c.G + c.B;
                        if (sum <= valve) { endX = i; goto l1; }
                    }
                }
            l1:

                for (int i = rect.Y; i <= rect.Y + rect.Height - 1; i++)
                {
                    for (int j = rect.X; j <= rect.X + rect.Width - 1; j++)
                    {
                        Color c = Img.GetPixel(j, i);
                        int sum = c.R + c.G + c.B;
                        if (sum <= valve) { startY = i; goto l4; }
                    }
                }
            l4:
                for (int i = rect.Y + rect.Height - 1; i >= rect.Y; i--)
                {
                    for (int j = rect.X; j <= rect.X + rect.Width - 1; j++)
                    {
                        Color c = Img.GetPixel(j, i);
                        int sum = c.R + c.G + c.B;
                        if (sum <= valve) { endY = i; goto l2; }
                    }
                }
            l2:
                Rectangle result = new Rectangle(startX, startY, endX - startX + 1, endY - startY + 1);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



    }
}
