/*
 * Maps a quadrilateral region of a source image onto an upright objWidth by objHeight bitmap. For
 * output pixel (x, y), getPoint takes the column-x points on h_up and h_down and the row-y points
 * on v_Left and v_Right. It joins each pair into a line and returns the intersection of the two
 * lines as the source position. transformImg copies the source pixel there by truncating that
 * position to int. The constructor's length ratios scale how far along each side a column or row
 * lands.
 */
using System;
using DllBasicStruct;
using System.Drawing;
using DllFastBitmap;
using DllMath;
using DllConst;

namespace DllImageUtil
{
    public class TransformNormalImgToWarpImg
    {
        /// <summary>
        /// Sides walked by output column x, each from its p1.
        /// </summary>
        private Line1 h_up;
        private Line1 h_down;
        /// <summary>
        /// Sides walked by output row y, each from its p1.
        /// </summary>
        private Line1 v_Left;
        private Line1 v_Right;
        /// <summary>
        /// Output size in pixels, also the divisors of the length ratios below; a zero gives an
        /// infinite double ratio.
        /// </summary>
        private int objWidth;
        private int objHeight;

        private Bitmap debugImg;

        /// <summary>
        /// Side length per output pixel. Example: h_up 300 long with objWidth 100 gives 3.0, so
        /// column x lies 3x times h_up's xRate and yRate away from h_up.p1.
        /// </summary>
        private double lengthRate_h1 ;
        private double lengthRate_h2 ;
        private double lengthRate_v1 ;
        private double lengthRate_v2 ;


        public TransformNormalImgToWarpImg(Line1 h_up, Line1 h_down, Line1 v_Left, Line1 v_Right, int objWidth, int objHeight)
        {
            
            this.h_up = h_up;
            this.h_down = h_down;
            this.v_Left = v_Left;
            this.v_Right = v_Right;
            this.objWidth = objWidth;
            this.objHeight = objHeight;
            lengthRate_h1 = ((double)h_up.length) / ((double)objWidth);
            lengthRate_h2 = ((double)h_down.length) / ((double)objWidth);
            lengthRate_v1 = ((double)v_Left.length) / ((double)objHeight);
            lengthRate_v2 = ((double)v_Right.length) / ((double)objHeight);
        }

        /// <summary>
        /// Inverse mapping: each output pixel pulls its colour from the source, so the result has
        /// no holes between mapped pixels. Pixels whose source position is outside the image keep
        /// the new bitmap's initial value. Returns a new bitmap owned by the caller and does not
        /// dispose srcImg.
        /// </summary>
        public Image transformImg(Bitmap srcImg)
        {
            debugImg = (Bitmap)srcImg.Clone();


            Bitmap tmpBtm = new Bitmap(objWidth,objHeight);
            FastBitmap srcBtm = new FastBitmap(srcImg);
            FastBitmap tmpFastBtm = new FastBitmap(tmpBtm);
            srcBtm.Lock();
            tmpFastBtm.Lock();
            for (int i = 0; i < objWidth; i++)
            {
                // Progress is printed to the console every 10 columns.
                if (i % 10 == 0)
                {
                    Console.WriteLine("total:" + objWidth + " cur:" + i);
                }
                for (int j = 0; j < objHeight; j++)
                {
                    PointF desPoint = this.getPoint(i, j);
                    // Skips points outside the source image.
                    if(desPoint.X < 0 || desPoint.Y < 0)
                    {
                        continue;
                    }

                    // The check runs on the float coordinates before truncation, so 99.7 on a
                    // 100-pixel-wide image passes and is read at column 99.
                    if (desPoint.X < srcImg.Width && desPoint.Y < srcImg.Height)
                    {
                        Color tmpColor = srcBtm.GetPixel((int)desPoint.X, (int)desPoint.Y);
                        tmpFastBtm.SetPixel(i, j, tmpColor);
                    }
                }
            }
            srcBtm.Unlock();
            tmpFastBtm.Unlock();

            // A copy of the source goes to the debug folder, which DllGetPara makes.
            debugImg.Save(DllGetPara.Para.debugDir + "debugTransform.jpg");
            debugImg.Dispose();
            return tmpBtm;
        }

        /// <summary>
        /// The line through the column-x points uses PointF values, while the line through the
        /// row-y points uses the integer Points from getPointInLine3 and getPointInLine4; both are
        /// built before the crossing is taken.
        /// </summary>
        public PointF getPoint(int x, int y)
        {
            PointF pointInLine1 = this.getPointInLine1(x);
            PointF pointInLine2 = this.getPointInLine2(x);

            PointF pointInLine3 = this.getPointInLine3(y);
            Point pointInLine4 = this.getPointInLine4(y);

            Line1 templ1 = new Line1(pointInLine1, pointInLine2);
            Line1 templ2 = new Line1(pointInLine3, pointInLine4);

            PointF result = this.getCrossPoint(templ1, templ2);
            return result;
        }

        /// <summary>
        /// h_up.p1 plus (xRate, yRate) scaled by x * lengthRate_h1, with each coordinate truncated
        /// to int although a PointF is returned.
        /// </summary>
        public PointF getPointInLine1(int x)
        {
            double xRate =  h_up.xRate*x*lengthRate_h1;
            double yRate = h_up.yRate * x * lengthRate_h1;
            float xPos = (int)(h_up.p1.X + xRate);
            float yPos = (int)(h_up.p1.Y + yRate);

            return new PointF(xPos,yPos);

        }

        /// <summary>
        /// Same as getPointInLine1, for h_down with lengthRate_h2.
        /// </summary>
        public PointF getPointInLine2(int x)
        {
            double xRate = h_down.xRate * x * lengthRate_h2;
            double yRate = h_down.yRate * x * lengthRate_h2;
            float xPos = (int)(h_down.p1.X + xRate);
            float yPos = (int)(h_down.p1.Y + yRate);
            return new PointF(xPos, yPos);
        }

        /// <summary>
        /// Row-y counterpart on v_Left, scaled by lengthRate_v1 and returned as an integer Point.
        /// </summary>
        public System.Drawing.Point getPointInLine3(int y)
        {
            double xRate = v_Left.xRate * y * lengthRate_v1;
            double yRate = v_Left.yRate * y * lengthRate_v1;
            int xPos =(int)(( v_Left.p1.X + xRate));
            int yPos = (int)((v_Left.p1.Y + yRate));

            return new System.Drawing.Point(xPos, yPos);
        }

        /// <summary>
        /// Same as getPointInLine3, for v_Right with lengthRate_v2.
        /// </summary>
        public System.Drawing.Point getPointInLine4(int y)
        {
                double xRate = v_Right.xRate * y * lengthRate_v2;
                double yRate = v_Right.yRate * y * lengthRate_v2;
                
            int xPos = (int)( (v_Right.p1.X + xRate));
            int yPos = (int)( (v_Right.p1.Y + yRate));

            return new System.Drawing.Point(xPos, yPos);
        }

        public PointF getCrossPoint(Line1 line1 ,Line1 line2)
        {
            // QtMath.GetIntersection works on POS values, so both lines are rebuilt from their
            // endpoints with the same extra arguments that LineUtil.genPointList gives its
            // endpoints.
            POS p1 = new POS(line1.p1.X,line1.p1.Y,-1,-1,-10000000,10000000);
            POS p2 = new POS(line1.p2.X, line1.p2.Y, -1, -1, -10000000, 10000000);

            POS p3 = new POS(line2.p1.X, line2.p1.Y, -1, -1, -10000000, 10000000);
            POS p4 = new POS(line2.p2.X, line2.p2.Y, -1, -1, -10000000, 10000000);

            POS r = QtMath.GetIntersection(p1, p2, p3, p4);

            return r.toPoint();
        }
    }
}
