/*
 * Unwarps a curved region of a bitmap into one flat image. transformImg treats each neighbouring
 * pair of Line1 cross-lines as the sides of a quadrilateral. TransformNormalImgToWarpImg resamples
 * it into a strip lineDistance wide and as tall as the tallest single line. The strip is widened
 * by how much the two lines differ in length, and genBmp pastes the strips left to right.
 * Intermediate bitmaps are disposed once consumed; the source bitmap is only read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DllImageLoad;
using DllBasicStruct;

namespace DllImageUtil
{
    public class MultiTransformCurveImage
    {
        /// <summary>
        /// Ordered cross-lines; n lines give n - 1 strips, so at least two are needed for any strip
        /// to be made.
        /// </summary>
        private List<Line1> lineList;
        /// <summary>
        /// Source image, read by every warp and never disposed here.
        /// </summary>
        private Bitmap bmp;
        /// <summary>
        /// Width in pixels of each warped strip before widening.
        /// </summary>
        private int lineDistance;
        public MultiTransformCurveImage(Bitmap bmp, List<Line1> lineList ,int lineDistance)
        {
            this.bmp = bmp;
            this.lineList = lineList;
            this.lineDistance = lineDistance;
        }

        /// <summary>
        /// Widens a strip by 1 / ratio, where ratio = W / sqrt(W*W + 7*d*d), clamped to at least
        /// 0.3 so the width grows at most about 3.33 times. It then trims about a quarter of the
        /// added width from each side. Example: W 100 and d 10 give sqrt(10700) ≈ 103.4, a new
        /// width of 103, and a trim of (int)(3.4 / 4 + 0.5) = 1 per side, leaving 101. With d 0 the
        /// width stays the same. Disposing the input is left to the caller.
        /// </summary>
        private static Bitmap adjustBmpWidthByHeightDValue(Bitmap bmp, int dValue)
        {
             float ratio = (float)bmp.Width /(float)Math.Sqrt(bmp.Width*bmp.Width+dValue*dValue*7);
             if (ratio < 0.3)
             {
                 ratio = 0.3f;
             }
             float newWidth = bmp.Width / ratio;
            Bitmap newBmp = ImageUtil.changeImageSize(bmp, (int)newWidth, bmp.Height);
            if (newWidth > bmp.Width)
            {
                int x = (int)((newWidth - bmp.Width) / 4+0.5);
                Bitmap resized = newBmp;
                // The crop is newBmp.Width - 2x wide, so roughly half of the added width is kept;
                // the uncropped intermediate is disposed once the crop exists.
                newBmp = ImageUtil.copyImage(newBmp, new Rectangle(x, 0, newBmp.Width - x * 2, newBmp.Height));
                resized.Dispose();
            }
            return newBmp;
        }




        /// <summary>
        /// Makes one strip per neighbouring pair of lines. The segment joining their p1 ends and
        /// the one joining their p2 ends become the sides walked per output column. The two lines
        /// themselves become the sides walked per output row. Each warped strip is widened and the
        /// unwidened one disposed.
        /// </summary>
        public Bitmap transformImg()
        {
            List<Bitmap> bmpList = new List<Bitmap>();
            int maxheight = this.getMaxHeight();
            for (int i = 0; i < lineList.Count - 1; i++)
            {
                Line1 frmPreLine = lineList[i];
                Line1 frmLineNext = lineList[i + 1];
                Line1 tmpV_Left = new Line1(frmPreLine.p1, frmLineNext.p1);
                Line1 tmpV_Right = new Line1(frmPreLine.p2, frmLineNext.p2);
                TransformNormalImgToWarpImg tmpTransformClass = new TransformNormalImgToWarpImg(tmpV_Left, tmpV_Right, frmPreLine, frmLineNext, lineDistance, maxheight);
                Bitmap img =(Bitmap)tmpTransformClass.transformImg(bmp);
                // The truncated length difference of the two lines drives the widening; lines of
                // equal length leave the strip width as it is.
                int newDistance = (int)(Math.Abs(frmPreLine.length - frmLineNext.length));
                Bitmap warped = img;
                img = adjustBmpWidthByHeightDValue(img, newDistance);
                warped.Dispose();

                bmpList.Add(img);
            }

            Bitmap resultBmp = this.genBmp(bmpList, maxheight);
            return resultBmp;
        }

        /// <summary>
        /// Places the strips left to right in list order. x is the running horizontal offset.
        /// Strips taller than lheight are clipped.
        /// </summary>
        private Bitmap genBmp(List<Bitmap> bmpList,int lheight)
        {
            int x = 0;
            int width = this.getTotalWidth(bmpList);
            Bitmap bmp = new Bitmap(width, lheight);
            Graphics gr = Graphics.FromImage(bmp);
            for (int i = 0; i < bmpList.Count; i++)
            {
                Point posLT = new Point(x, 0);
                gr.DrawImage(bmpList[i], posLT);
                x += bmpList[i].Width;
                // Each strip is disposed right after it is drawn, so the list holds only disposed
                // bitmaps once this returns.
                bmpList[i].Dispose();
            }
            gr.Dispose();

            return bmp;
        }

        /// <summary>
        /// The canvas width is the plain sum because genBmp places strips edge to edge with no
        /// gaps.
        /// </summary>
        private int getTotalWidth(List<Bitmap> bmpList)
        {
            int result = 0;
            for (int i = 0; i < bmpList.Count; i++)
            {
                result += bmpList[i].Width;
            }

            return result;
        }

        /// <summary>
        /// Largest |p2.Y - p1.Y| over all lines, truncated to int; 0 for an empty list.
        /// </summary>
        private int getMaxHeight()
        {
            int height = 0;
            for (int i = 0; i < lineList.Count; i++)
            {
                Line1 leftLine = lineList[i];
                int tmpHeight = (int)Math.Abs(leftLine.p2.Y - leftLine.p1.Y);
                if (height < tmpHeight)
                {
                    height = tmpHeight;
                }
            }
            return height;
        }

        /// <summary>
        /// Mean horizontal gap between the p2 ends of consecutive lines, using integer division;
        /// the divisor lineList.Count - 1 needs at least two lines.
        /// </summary>
        private int getAvgWidth()
        {
            int width = 0;
            for (int i = 1; i < lineList.Count; i++)
            {
                Line1 prevLeftLine = lineList[i - 1];
                Line1 leftLine = lineList[i];

                int tmpwidth = (int)Math.Abs(leftLine.p2.X - prevLeftLine.p2.X);
                width += tmpwidth;
            }
            return width / (lineList.Count - 1);
        }
    }
}
