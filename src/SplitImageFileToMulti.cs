/*
 * Cuts images into pieces. Two helpers split a Bitmap in memory, into a 4 by 4 grid or four
 * vertical strips, and return new bitmaps. cutImage works on a file: it loads and straightens the
 * image and picks a band count from the file size. Each horizontal band is saved as a JPEG with a
 * GUID name in the debug directory, and the paths are returned. Small files come back as their own
 * path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DllImageLoad;
using DllFile;
using DllTools;
using DllBinaryzation;
using DllGetPara;

namespace DllImageUtil
{
    public class SplitImageFileToMulti
    {
          static public List<Bitmap> simplelySplitImage2Sixteen(Bitmap bmp)
        {
            List<Bitmap> result = new List<Bitmap>();
            // Tiles are Width / 4 by Height / 4 with integer division, so up to three columns on
            // the right and three rows at the bottom are left out. The outer loop walks columns:
            // tile (column i, row j) sits at index i * 4 + j.
            int stepw = bmp.Width / 4;
            int steph = bmp.Height / 4;
            int w = 0, h = 0;
            for (int i = 0; i <= 3; i++)
            {
                w = i * stepw;
                h = 0;
                for (int j = 0; j <= 3; j++)
                {
                    h = j * steph;
                    Rectangle r = new Rectangle(w, h, stepw, steph);
                    Bitmap obt = ImageUtil.copyImage(bmp, r);
                    result.Add(obt);
                }
            }

            return result;
        }

        //返回文件需要被割的次数。
        private static int getSplitCountByFileSize(string fileName)
        {
            // The length is in KB: one piece per full MB plus one, so any file under 1024 KB gives
            // 1. Example: 3000 KB gives 2 + 1 = 3.
            int len = DllFile.DllFile.getFileLength(fileName);
            int slen = (len / 1024) + 1;
            return slen;
        }

        static public List<Bitmap> simplelySplitImage2Four(Bitmap bmp)
        {
            // The first three strips are Width / 4 wide and the last takes the rest; a Width of 10
            // gives 2, 2, 2 and 4.
            int stepw = bmp.Width / 4;
            List<Bitmap> result = new List<Bitmap>();

            Rectangle r1 = new Rectangle(0, 0, stepw, bmp.Height);
            Bitmap obt1 = ImageUtil.copyImage(bmp, r1);
            result.Add(obt1);

            Rectangle r2 = new Rectangle(stepw, 0, stepw, bmp.Height);
            Bitmap obt2 = ImageUtil.copyImage(bmp, r2);
            result.Add(obt2);

            Rectangle r3 = new Rectangle(2 * stepw, 0, stepw, bmp.Height);
            Bitmap obt3 = ImageUtil.copyImage(bmp, r3);
            result.Add(obt3);


            Rectangle r4 = new Rectangle(3 * stepw, 0, bmp.Width - 3 * stepw, bmp.Height);
            Bitmap obt4 = ImageUtil.copyImage(bmp, r4);
            result.Add(obt4);

            return result;
        }

        public static List<string> cutImage(string fileName, int charSize)
        {
            List<string> result = new List<string>();
            Bitmap bmp = (Bitmap)ImageUtil.FromFile(fileName);
            bmp = ImageUtil.autoRectifyPictureDegree(bmp);
            // The band count depends on the file size on disk, not on the pixel size.
            int pieces = getSplitCountByFileSize(fileName);
            if (pieces == 1)
            {
                // The original path is returned, so the straightened image is not written for this
                // case.
                result.Add(fileName);//切一次：说明文件较小，不需要切。
                bmp.Dispose();
                return result;
            }

            string dir = GetPara.getDebugDir();
            // Band height is (Height / pieces) + 1; Height 1000 with 3 pieces gives h 334 and
            // bands starting at 0, 334 and 668.
            int h = bmp.Height / pieces+1;
            for (int i = 0; i < bmp.Height;i +=h)
            {
                Rectangle r;
                if (i > 0)
                {
                     // Every band after the first starts charSize rows higher and is charSize rows
                     // taller, so it overlaps the band above. Anything up to charSize tall that
                     // crosses a boundary therefore appears whole in the lower band.
                     r= new Rectangle(0, i - charSize, bmp.Width, h+charSize);
                }
                else
                {
                     r = new Rectangle(0, 0, bmp.Width, h);
                }
                Image img = ImageUtil.copyImage(bmp, r);
                // A fresh GUID per band keeps the saved file names from clashing.
                string tmpfilename = Guid.NewGuid().ToString() + ".jpg";
                ImageUtil.saveJpg(dir + tmpfilename, (Bitmap)img, false);
                result.Add(dir + tmpfilename);
                img.Dispose();
            }
            bmp.Dispose();

            return result;
        }
    }
}
