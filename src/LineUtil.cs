/*
 * Static helpers over DllBasicStruct lines. Each filter walks the input list once and returns a
 * new list. A line is kept when its midpoint X, length, SlopeRate or DownSlopeRate lies strictly
 * between two bounds, or when its SlopeRate equals a given value. The input list is not changed,
 * and an empty input gives an empty result. genPointList rasterises a segment: the Line overload
 * wraps both endpoints as POS values and hands them to the list overload. That overload steps one
 * pixel at a time along the longer axis and computes the other coordinate from the slope.
 */
using System;
using System.Collections.Generic;
using DllBasicStruct;
using DllMath;

namespace DllImageUtil
{
    public class LineUtil
    {
        /// <summary>
        /// Keeps a line when the average of its two endpoint X values is strictly between min and
        /// max. Example: endpoints at X 10 and 30 average to 20. That line is kept for bounds (15,
        /// 25) but dropped for (20, 25), because both bounds are exclusive.
        /// </summary>
        public static List<Line> filterLineByMiddleX(List<Line> lineList, float min, float max)
        {
            List<Line>  result = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                Line l = lineList[i];
                float x = (l.p1.X + l.p2.X) / 2;
                if (x < max && x > min)
                {
                    result.Add(l);
                }
            }

            return result;
        }

        public static List<Line> filterLineByLength(List<Line> lineList, float min, float max)
        {
            List<Line> result = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                Line l = lineList[i];
                // Both bounds are exclusive, so a line whose length equals min or max is dropped;
                // with min >= max nothing is kept.
                if ( l.length < max && l.length> min)
                {
                    result.Add(l);
                }
            }
            return result;
        }

        //filter slop rate between slopeRateMin and slopeRateMax ,替代filterLineBySlopeRateGreater,可以过滤小到0的斜率
        public static List<Line> filterLineBySlopeRate(List<Line> lineList, float slopeRateMin, float slopeRateMax)
        {
            List<Line> result = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                Line l = lineList[i];
                // Strict comparisons: a line whose SlopeRate equals either bound is left out.
                if (l.SlopeRate < slopeRateMax && l.SlopeRate > slopeRateMin)
                {
                    result.Add(l);
                }
            }
            return result;
        }

        //filter slop rate between slopeRateMin and slopeRateMax ,替代filterLineBySlopeRateGreaterDown,可以过滤小到0的斜率
        public static List<Line> filterLineByDownSlopeRate(List<Line> lineList, float slopeRateMin, float slopeRateMax)
        {
            List<Line> result = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                Line l = lineList[i];
                // Same exclusive test, applied to DownSlopeRate instead of SlopeRate.
                if (l.DownSlopeRate < slopeRateMax && l.DownSlopeRate > slopeRateMin)
                {
                    result.Add(l);
                }
            }
            return result;
        }


        public static List<Line> filterLine(List<Line> lineList, float slopeRate)
        {

            List<Line> result = new List<Line>();
            for (int i = 0; i < lineList.Count; i++)
            {
                Line l = lineList[i];
                // Exact float equality: only lines whose SlopeRate is exactly equal to slopeRate
                // pass, so a rate that differs in its last digit is dropped, and a NaN slopeRate
                // matches nothing.
                if (l.SlopeRate == slopeRate)
                {
                    result.Add(l);
                }
            }
            return result;
        }

        //得到两个端点之间的所有点
        public static List<POS> genPointList(Line l, int maxValue = 1000000)
        {
            List<POS> result = new List<POS>();
            // Only the first two entries are read by the list overload, so these two endpoint POS
            // values carry the whole segment.
            result.Add(new POS(l.p1.X,l.p1.Y,-1,-1,-10000000, 10000000));
            result.Add(new POS(l.p2.X, l.p2.Y, -1, -1, -10000000, 10000000));
            // maxValue is passed on unchanged and ends up as the last constructor argument of
            // every generated POS.
            return genPointList(result,maxValue);
        }
        //得到odponent中两个端点之间的所有点
        public static List<POS> genPointList(List<POS> endPointList,int maxValue = 1000000)
        {
            POS p1 = null;
            POS p2 = null;
            List<POS> result = new List<POS>();

            // Only entries 0 and 1 are read; with fewer than two entries the List indexer throws
            // ArgumentOutOfRangeException, and extra entries are ignored.
            p1 = endPointList[0];
            p2 = endPointList[1];

            // x and y are p1 minus p2, so rate is dy/dx whichever way the segment points, since
            // the sign cancels in the division.
            float x = p1.posX - p2.posX;
            float y = p1.posY - p2.posY;

            // A vertical segment would make the division below divide by zero. Nudging x by -0.001
            // keeps rate finite, and its sign keeps the generated X just above the line's own X in
            // either direction, so truncation does not move the points one pixel left.
            if (x == 0)
            {
                x = x - 0.001f;
            }
            float rate = (float)y / x;



            if (Math.Abs(y) + Math.Abs(x) > 0)//防止为0
            {
                // Steps along whichever axis changes more, so consecutive points differ by at most
                // one pixel on the other axis and the run has no gaps. Example: p1 (0,0) and p2
                // (4,2) give x -4, y -2 and rate 0.5. X then runs from 1 to 3 with Y = (int)(i *
                // 0.5), giving (1,0), (2,1) and (3,1).
                if (Math.Abs(x) > Math.Abs(y))
                {
                    //we nead to update y
                    if (p1.posX < p2.posX)
                    {
                        // The bounds stop one short of each end, so the endpoints themselves are
                        // never in the result; identical endpoints, or ones a single pixel apart,
                        // give an empty list.
                        for (int i = (int)p1.posX + 1; i <= p2.posX - 1; i++)
                        {
                            int tempX = i;
                            // The int cast truncates toward zero, so Y is floored for positive
                            // coordinates rather than rounded.
                            int tempy = (int)(p1.posY + (i - p1.posX) * rate);
                            POS tempPos = new POS(tempX, tempy, -1, -1, 0, maxValue);
                            result.Add(tempPos);
                        }
                    }
                    else
                    {
                        // Same walk with X decreasing when p1 lies right of p2, so points are
                        // listed from p1 towards p2.
                        for (int i = (int)p1.posX - 1; i >= p2.posX + 1; i--)
                        {
                            int tempX = i;
                            int tempy = (int)(p1.posY + (i - p1.posX) * rate);
                            POS tempPos = new POS(tempX, tempy, -1, -1, 0, maxValue);
                            result.Add(tempPos);
                        }
                    }
                }
                else
                {
                    //to update x
                    if (p1.posY < p2.posY)
                    {
                        // Steep case: Y advances by one per step and X comes from dividing by
                        // rate. Here |y| >= |x| and x is never zero after the nudge above, so rate
                        // is never zero and the division is defined.
                        for (int i = (int)p1.posY + 1; i <= p2.posY - 1; i++)
                        {
                            int tempY = i;
                            int tempX = (int)(p1.posX + (i - p1.posY) / rate);
                            POS tempPos = new POS(tempX, tempY, -1, -1, 0, maxValue);
                            result.Add(tempPos);
                        }
                    }
                    else
                    {
                        for (int i = (int)p1.posY - 1; i >= p2.posY + 1; i--)
                        {
                            int tempY = i;
                            int tempX = (int)(p1.posX + (i - p1.posY) / rate);
                            POS tempPos = new POS(tempX, tempY, -1, -1, 0, maxValue);
                            result.Add(tempPos);
                        }
                    }
                }

                return result;
            }
            else
            {
                return new List<POS>();
            }
        }



    }
}
