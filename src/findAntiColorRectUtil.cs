/*
 * Measures how dark each rectangle of an image file is and keeps the dark ones.
 * `getBlackPointRate(list, file)` loads the image once and computes, for each rectangle, the share
 * of pixels darker than that rectangle's own mean grey. `findRectByBlackRate` then pairs those
 * rates with the rectangles by index and keeps those above a threshold.
 */
using System.Collections.Generic;
using Rectangle = System.Drawing.Rectangle;
using Bitmap = System.Drawing.Bitmap;

namespace DllImageUtil
{
    /// <summary>
    /// 在白色的图中寻找黑色的矩形
    /// </summary>
    public class findAntiColorRectUtil
    {


        /// <summary>
        /// 在图中寻找是黑色的矩形
        /// </summary>
        public static List<System.Drawing.Rectangle> findRectByBlackRate(List<System.Drawing.Rectangle> rectList, List<float> rateList, float rateValve)
        {
            List<System.Drawing.Rectangle> result = new List<Rectangle>();
            // The rates are matched to `rectList` by index, so `rectList` must have at least as
            // many entries as `rateList`. A rate equal to the threshold is not kept.
            for (int i = 0; i < rateList.Count; i++)
            {
                float rate = rateList[i];
                if (rate > rateValve)
                {
                    result.Add(rectList[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取所有矩形的黑点率
        /// </summary>
        public static List<float> getBlackPointRate(List<System.Drawing.Rectangle> rectList, string fileName)
        {
            System.Drawing.Image loaded = ImageUtil.FromFile(fileName);
            // Copying into a new Bitmap lets the loaded image be disposed at once. The copy is
            // disposed after all the rates are computed.
            Bitmap image = new Bitmap(loaded);
            loaded.Dispose();
            List<float> blackRateList = new List<float>();
            // One rate is produced per rectangle, in the same order, which keeps the index pairing
            // for `findRectByBlackRate`.
            for (int i = 0; i < rectList.Count; i++)
            {
                Rectangle rect = rectList[i];
                float rate = getBlackPointRate(rect, image);
                blackRateList.Add(rate);
            }
            image.Dispose();
            return blackRateList;
        }

        /// <summary>
        /// 获取黑点率
        /// </summary>
        private static float getBlackPointRate(Rectangle rect, System.Drawing.Bitmap img)
        {
            // The threshold is this rectangle's own mean grey, so the rate is relative: a
            // uniformly dark rectangle still scores 0.
            float average = getAverageColor(rect, img);
            int x = rect.X;
            int y = rect.Y;
            if (rect.Width == 0 || rect.Height == 0)
            {
                return 0;
            }
            int num = 0;
            // Every rectangle must lie inside the bitmap, because `GetPixel` throws for
            // coordinates outside it.
            for (int i = x; i < x + rect.Width; i++)
            {
                for (int j = y; j < y + rect.Height; j++)
                {
                    System.Drawing.Color color = img.GetPixel(i, j);
                    float value = color.R + color.B + color.G;
                    value /= 3;
                    if (value < average)
                    {
                        num++;
                    }
                }
            }
            // For a 2x2 rectangle with greys 10, 10, 10 and 250, the average is 70 and three
            // pixels are below it, so the rate is 0.75.
            float rate = (float)num / rect.Width / rect.Height;
            return rate;
        }

        /// <summary>
        /// 获取矩形的平均灰度值
        /// </summary>
        private static float getAverageColor(Rectangle rect, System.Drawing.Bitmap img)
        {
            if (rect.Width == 0 || rect.Height == 0)
            {
                return 0;
            }
            int x = rect.X;
            int y = rect.Y;
            float average = 0;
            for (int i = x; i < x + rect.Width; i++)
            {
                for (int j = y; j < y + rect.Height; j++)
                {
                    System.Drawing.Color color = img.GetPixel(i, j);
                    average += (color.R + color.B + color.G);
                }
            }
            // Dividing the R+G+B total by 3 and then by the area gives the mean grey.
            average /= 3;
            average /= rect.Width;
            average /= rect.Height;
            return average;
        }

    }
}
