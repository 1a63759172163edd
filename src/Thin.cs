/*
 * Binary morphology on bitmaps that reads only the red channel and counts a pixel as dark when R
 * is at or below dgGrayValue. ErosionPic builds a new image in which a pixel stays black only if
 * every pixel under its structuring element is dark. Dark shapes thus shrink horizontally,
 * vertically or by a custom 3 by 3 mask. The ThiningPic overloads thin dark strokes in place by
 * repeatedly whitening dark pixels that four neighbourhood tests mark as removable. They stop when
 * nothing changes or after a fixed number of passes, and return the Bitmap they were given.
 */
using System.Drawing;
using DllConst;
using DllTools;

namespace DllImageUtil
{
    public class Thin
    {
        //图像腐蚀 nMode为0时对水平方向进行腐蚀 nMode为1时对垂直方向进行腐蚀 nMode为2时用自定义结构元素进行腐蚀
        public static Bitmap ErosionPic(Bitmap bmpobj, int dgGrayValue, int nMode, bool[,] structure)
        {
            int pix, piy; //pix,piy的作用是利用结构元素腐蚀时的循环变量
            int widthbmp = bmpobj.Width;//原图片的宽度
            int heightbmp = bmpobj.Height;//原图片的高度
            // Results go to a separate bitmap and bmpobj is only read, so each pixel's test sees
            // the original image whatever the scan order.
            Bitmap bt = new Bitmap(widthbmp, heightbmp); //定义一个与原图片完全相同大小的新图片
            // The border pixels that the structure does not reach are left as background.
            using (Graphics g = Graphics.FromImage(bt)) g.Clear(Color.White);

            if (nMode == 0)//用结构线元素({1,1,1})进行水平方向的腐蚀
            {
                for (int j = 0; j < heightbmp; j++)//每行
                {
                    // Starting at 1 and stopping before width - 1 keeps k - 1 and k + 1 inside the
                    // image.
                    for (int k = 1; k < widthbmp - 1; k++)//每列
                    {
                        bt.SetPixel(k, j, Color.Black);//将新图像的点先统一设置为全黑
                        // Example with threshold 128: R values 0, 0 and 200 at k - 1, k and k + 1
                        // make the pixel white, so a dark run loses one pixel at each end.
                        if (bmpobj.GetPixel(k - 1, j).R > dgGrayValue || bmpobj.GetPixel(k, j).R > dgGrayValue ||
                            bmpobj.GetPixel(k + 1, j).R > dgGrayValue)
                        {
                            bt.SetPixel(k, j, Color.White); //若原图像的点或它前后点有一个为白则将新图像的点置为白 否则为黑
                        }
                    }
                }
            }
            else if (nMode == 1)//用结构元素排({1 1 1}‘)进行垂直方向的腐蚀
            {
                // Vertical counterpart of mode 0: rows 0 and height - 1 are skipped so j - 1 and j
                // + 1 stay inside the image.
                for (int j = 1; j < heightbmp - 1; j++)//每行
                {
                    for (int k = 0; k < widthbmp; k++)//每列
                    {
                        bt.SetPixel(k, j, Color.Black);

                        if (bmpobj.GetPixel(k, j - 1).R > dgGrayValue || bmpobj.GetPixel(k, j).R > dgGrayValue ||
                            bmpobj.GetPixel(k, j + 1).R > dgGrayValue)
                        {
                            bt.SetPixel(k, j, Color.White);
                        }
                    }
                }
            }
            else//用自定义结构元素对图像进行腐蚀
            {
                // structure is read only in this branch, so modes 0 and 1 accept null; Length
                // counts all elements, so only the total of 9 is checked.
                if (structure.Length != 9)//结构元素必须为3*3矩阵
                    return null;
                for (int j = 1; j < heightbmp - 1; j++)//每行
                {
                    for (int k = 1; k < widthbmp - 1; k++)//每列
                    {
                        bt.SetPixel(k, j, Color.Black);

                        // structure[pix, piy] covers offset (pix - 1, piy - 1) in x and y. False
                        // cells are ignored, so an all-false mask leaves every interior pixel
                        // black.
                        for (pix = 0; pix < 3; pix++)
                        {
                            for (piy = 0; piy < 3; piy++)
                            {
                                if (!structure[pix, piy])
                                    continue;
                                if (bmpobj.GetPixel(k + pix - 1, j + piy - 1).R > dgGrayValue)
                                {
                                    bt.SetPixel(k, j, Color.White);
                                    // break leaves only the piy loop. The pix loop keeps reading,
                                    // but the pixel is already white and nothing here sets it back
                                    // to black.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return bt;
        }

        /// <summary>
        ///图片细化
        /// </summary>
        /// <param name="bmpobj"></param>
        /// <param name="dgGrayValue"></param>
        /// <returns></returns>
        public static Bitmap ThiningPic(Bitmap bmpobj, int dgGrayValue)
        {
            int widthbmp = bmpobj.Width;//原图片的宽度
            int heightbmp = bmpobj.Height;//原图片的高度
            // bDone is set true at the start of each pass and false whenever a pixel is whitened,
            // so the loop ends after the first pass that removes nothing. The loop must end: a
            // pixel only goes from dark to white, or is repainted within its own class. Each pass
            // that continues has therefore removed at least one dark pixel.
            bool bDone = false;//定义图像细化终止的条件变量
            int i, j, pix, piy;
            int nCount;
            bool b1, b2, b3, b4;
            // 0/1 window covering offsets -2 to +2 around the current pixel; it is reused for
            // every pixel and fully rewritten before use.
            int[,] detectPoint = new int[5, 5];//检测矩阵

            while (!bDone)
            {

                //细化过程迭代先假设循环迭代终止
                bDone = true;
                ////从第二行开始遍历图像 行
                for (j = 2; j < heightbmp - 2; j++)
                {
                    // The scan keeps two pixels clear of every edge because the 5 by 5 window
                    // reaches two pixels out; images under 5 pixels in either direction are
                    // returned unchanged.
                    for (i = 2; i < widthbmp - 2; i++) //列
                    {
                        //对图像进行初始化
                        b1 = false;
                        b2 = false;
                        b3 = false;
                        b4 = false;
                        if (bmpobj.GetPixel(i, j).R > dgGrayValue)//若灰度大于指定阈值，将该点置白，同时该点可保持不变
                        {
                            // An R of exactly 255 is left alone, so only grey background pixels
                            // are rewritten, and none of them is ever considered for removal.
                            if (bmpobj.GetPixel(i, j).R < 255)
                                bmpobj.SetPixel(i, j, Color.White);
                            continue;
                        }

                        //求得邻域像素值
                        for (pix = 0; pix < 5; pix++)
                        {
                            for (piy = 0; piy < 5; piy++)
                            {
                                // detectPoint[x + 2, y + 2] is 1 for black, meaning at or below the
                                // threshold as above, and [2,2] is the centre.
                                detectPoint[pix, piy] = (bmpobj.GetPixel(i + pix - 2, j + piy - 2).R <= dgGrayValue) ? 1 : 0;
                            }

                        }

                        // Condition 1 counts the dark pixels among the 8 neighbours. Requiring 2
                        // to 6 keeps stroke ends, which have 1, and pixels fully inside a shape,
                        // which have 7 or 8.
                        nCount = detectPoint[1, 1] + detectPoint[1, 2] + detectPoint[1, 3] + detectPoint[2, 1] +
                                 detectPoint[2, 3] + detectPoint[3, 1] + detectPoint[3, 2] + detectPoint[3, 3];

                        //条件1 周围点中黑点的个数在2到6之间则将该点保留
                        if (nCount >= 2 && nCount <= 6)
                        {
                            b1 = true;
                        }
                        // Condition 2 walks the 8 neighbours as a ring: left, top-left, top,
                        // top-right, right, bottom-right, bottom, bottom-left and back to left. It
                        // counts the steps from white to dark, and removal needs exactly one, so a
                        // pixel joining two separate parts stays. Example: mid-way along a
                        // one-pixel horizontal line only left and right are dark, giving two
                        // steps, so the pixel is kept.
                        nCount = 0;

                        //条件2 该点到相邻的8个点。有且只有8个相邻的点中，所有0和1间的跳变次数为1 等于1则保留
                        if (detectPoint[1, 2] == 0 && detectPoint[1, 1] == 1) nCount++;
                        if (detectPoint[1, 1] == 0 && detectPoint[2, 1] == 1) nCount++;
                        if (detectPoint[2, 1] == 0 && detectPoint[3, 1] == 1) nCount++;
                        if (detectPoint[3, 1] == 0 && detectPoint[3, 2] == 1) nCount++;
                        if (detectPoint[3, 2] == 0 && detectPoint[3, 3] == 1) nCount++;
                        if (detectPoint[3, 3] == 0 && detectPoint[2, 3] == 1) nCount++;
                        if (detectPoint[2, 3] == 0 && detectPoint[1, 3] == 1) nCount++;
                        if (detectPoint[1, 3] == 0 && detectPoint[1, 2] == 1) nCount++;
                        if (nCount == 1) b2 = true;


                        //条件3  '上'，'左'或'下'，'右'方向的相邻点至少有一个为空白像素 执行复合条件语句为真
                        if (detectPoint[1, 2] * detectPoint[2, 1] * detectPoint[2, 3] == 0)
                        {
                            b3 = true;
                        }
                        else
                        {
                            // Condition 3, taken only when left, top and bottom are all dark: the
                            // same ring count is made around the left neighbour at offset (-1, 0),
                            // and removal is allowed unless that count is exactly 1.
                            nCount = 0;
                            if (detectPoint[0, 2] == 0 && detectPoint[0, 1] == 1) nCount++;
                            if (detectPoint[0, 1] == 0 && detectPoint[1, 1] == 1) nCount++;
                            if (detectPoint[1, 1] == 0 && detectPoint[2, 1] == 1) nCount++;
                            if (detectPoint[2, 1] == 0 && detectPoint[2, 2] == 1) nCount++;
                            if (detectPoint[2, 2] == 0 && detectPoint[2, 3] == 1) nCount++;
                            if (detectPoint[2, 3] == 0 && detectPoint[1, 3] == 1) nCount++;
                            if (detectPoint[1, 3] == 0 && detectPoint[0, 3] == 1) nCount++;
                            if (detectPoint[0, 3] == 0 && detectPoint[0, 2] == 1) nCount++;
                            if (nCount != 1) b3 = true;
                        }

                        //条件4 '右'，'上'或'下'，'左'方向的相邻点至少有一个为空白像素 执行复合条件语句为真
                        if (detectPoint[1, 2] * detectPoint[2, 1] * detectPoint[3, 2] == 0)
                        {
                            b4 = true;
                        }
                        else
                        {
                            // Condition 4 does the same around the top neighbour at offset (0,
                            // -1), and is taken only when left, top and right are all dark.
                            nCount = 0;
                            if (detectPoint[1, 1] == 0 && detectPoint[1, 0] == 1) nCount++;
                            if (detectPoint[1, 0] == 0 && detectPoint[2, 0] == 1) nCount++;
                            if (detectPoint[2, 0] == 0 && detectPoint[3, 0] == 1) nCount++;
                            if (detectPoint[3, 0] == 0 && detectPoint[3, 1] == 1) nCount++;
                            if (detectPoint[3, 1] == 0 && detectPoint[3, 2] == 1) nCount++;
                            if (detectPoint[3, 2] == 0 && detectPoint[2, 2] == 1) nCount++;
                            if (detectPoint[2, 2] == 0 && detectPoint[1, 2] == 1) nCount++;
                            if (detectPoint[1, 2] == 0 && detectPoint[1, 1] == 1) nCount++;
                            if (nCount != 1) b4 = true;
                        }
                        if (b1 && b2 && b3 && b4)//检测3*3矩阵是否都满足细化条件。同时满足则将该点设为0,并且将此轮循环迭代结束条件置为假
                        {
                            // The change is written at once, so pixels later in the same pass
                            // already see this one as white; the outcome depends on the
                            // top-to-bottom, left-to-right scan order.
                            bmpobj.SetPixel(i, j, Color.White);
                            bDone = false;
                        }
                        else//检测3*3矩阵是否不满足细化条件。同时不满足则将该点设为1
                        {
                            // A kept dark pixel is repainted pure black, so grey strokes come out
                            // black.
                            bmpobj.SetPixel(i, j, Color.Black);
                        }


                    }
                }
            }
            // Returns the same object that was passed in, with the caller's bitmap changed in
            // place.
            return bmpobj;
        }


        /// <summary>
        ///图片细化
        /// </summary>
        /// <param name="bmpobj"></param>
        /// <param name="dgGrayValue"></param>
        /// <returns></returns>
        public static Bitmap ThiningPic(Bitmap bmpobj, int dgGrayValue,int times)
        {
            int widthbmp = bmpobj.Width;//原图片的宽度
            int heightbmp = bmpobj.Height;//原图片的高度
            int i, j, pix, piy;
            int nCount;
            bool b1, b2, b3, b4;
            int[,] detectPoint = new int[5, 5];//检测矩阵

            // Runs exactly times passes of the same test as the overload above, without stopping
            // early; a times of 0 or less returns the image unchanged.
            for (int k = 0; k < times; k++)
            {
                ////从第二行开始遍历图像 行
                for (j = 2; j < heightbmp - 2; j++)
                {
                    for (i = 2; i < widthbmp - 2; i++) //列
                    {
                        //对图像进行初始化
                        b1 = false;
                        b2 = false;
                        b3 = false;
                        b4 = false;
                        if (bmpobj.GetPixel(i, j).R > dgGrayValue)//若灰度大于指定阈值，将该点置白，同时该点可保持不变
                        {
                            if (bmpobj.GetPixel(i, j).R < 255)
                                bmpobj.SetPixel(i, j, Color.White);
                            continue;
                        }

                        //求得邻域像素值
                        for (pix = 0; pix < 5; pix++)
                        {
                            for (piy = 0; piy < 5; piy++)
                            {
                                // The window is reread from the bitmap as it stands, so pixels
                                // whitened earlier in this pass count as white here.
                                detectPoint[pix, piy] = (bmpobj.GetPixel(i + pix - 2, j + piy - 2).R <= dgGrayValue) ? 1 : 0;
                            }

                        }

                        // Same four conditions as the other overload. They require 2 to 6 dark
                        // neighbours and exactly one white-to-dark step around the ring. The ring
                        // tests around the left and top neighbours must also pass.
                        nCount = detectPoint[1, 1] + detectPoint[1, 2] + detectPoint[1, 3] + detectPoint[2, 1] +
                                 detectPoint[2, 3] + detectPoint[3, 1] + detectPoint[3, 2] + detectPoint[3, 3];

                        //条件1 周围点中黑点的个数在2到6之间则将该点保留
                        if (nCount >= 2 && nCount <= 6)
                        {
                            b1 = true;
                        }
                        nCount = 0;

                        //条件2 该点到相邻的8个点。有且只有8个相邻的点中，所有0和1间的跳变次数为1 等于1则保留
                        if (detectPoint[1, 2] == 0 && detectPoint[1, 1] == 1) nCount++;
                        if (detectPoint[1, 1] == 0 && detectPoint[2, 1] == 1) nCount++;
                        if (detectPoint[2, 1] == 0 && detectPoint[3, 1] == 1) nCount++;
                        if (detectPoint[3, 1] == 0 && detectPoint[3, 2] == 1) nCount++;
                        if (detectPoint[3, 2] == 0 && detectPoint[3, 3] == 1) nCount++;
                        if (detectPoint[3, 3] == 0 && detectPoint[2, 3] == 1) nCount++;
                        if (detectPoint[2, 3] == 0 && detectPoint[1, 3] == 1) nCount++;
                        if (detectPoint[1, 3] == 0 && detectPoint[1, 2] == 1) nCount++;
                        if (nCount == 1) b2 = true;


                        //条件3  '上'，'左'或'下'，'右'方向的相邻点至少有一个为空白像素 执行复合条件语句为真
                        if (detectPoint[1, 2] * detectPoint[2, 1] * detectPoint[2, 3] == 0)
                        {
                            b3 = true;
                        }
                        else
                        {
                            nCount = 0;
                            if (detectPoint[0, 2] == 0 && detectPoint[0, 1] == 1) nCount++;
                            if (detectPoint[0, 1] == 0 && detectPoint[1, 1] == 1) nCount++;
                            if (detectPoint[1, 1] == 0 && detectPoint[2, 1] == 1) nCount++;
                            if (detectPoint[2, 1] == 0 && detectPoint[2, 2] == 1) nCount++;
                            if (detectPoint[2, 2] == 0 && detectPoint[2, 3] == 1) nCount++;
                            if (detectPoint[2, 3] == 0 && detectPoint[1, 3] == 1) nCount++;
                            if (detectPoint[1, 3] == 0 && detectPoint[0, 3] == 1) nCount++;
                            if (detectPoint[0, 3] == 0 && detectPoint[0, 2] == 1) nCount++;
                            if (nCount != 1) b3 = true;
                        }

                        //条件4 '右'，'上'或'下'，'左'方向的相邻点至少有一个为空白像素 执行复合条件语句为真
                        if (detectPoint[1, 2] * detectPoint[2, 1] * detectPoint[3, 2] == 0)
                        {
                            b4 = true;
                        }
                        else
                        {
                            nCount = 0;
                            if (detectPoint[1, 1] == 0 && detectPoint[1, 0] == 1) nCount++;
                            if (detectPoint[1, 0] == 0 && detectPoint[2, 0] == 1) nCount++;
                            if (detectPoint[2, 0] == 0 && detectPoint[3, 0] == 1) nCount++;
                            if (detectPoint[3, 0] == 0 && detectPoint[3, 1] == 1) nCount++;
                            if (detectPoint[3, 1] == 0 && detectPoint[3, 2] == 1) nCount++;
                            if (detectPoint[3, 2] == 0 && detectPoint[2, 2] == 1) nCount++;
                            if (detectPoint[2, 2] == 0 && detectPoint[1, 2] == 1) nCount++;
                            if (detectPoint[1, 2] == 0 && detectPoint[1, 1] == 1) nCount++;
                            if (nCount != 1) b4 = true;
                        }
                        if (b1 && b2 && b3 && b4)//检测3*3矩阵是否都满足细化条件。同时满足则将该点设为0
                        {
                            // No change flag is kept, so later passes still run once the image has
                            // settled; they then only repaint pixels with the colours they already
                            // have.
                            bmpobj.SetPixel(i, j, Color.White);
                        }
                        else//检测3*3矩阵是否不满足细化条件。同时不满足则将该点设为1
                        {
                            bmpobj.SetPixel(i, j, Color.Black);
                        }


                    }
                }
            }
            // Returns bmpobj itself, modified in place.
            return bmpobj;
        }
    }
}
