using System;
using System.Drawing;

namespace DllBasicStruct
{
    /// <summary>
    /// A segment from p1 to p2, walked by its unit direction (xRate, yRate).
    /// </summary>
    public class Line1
    {
        public PointF p1;
        public PointF p2;
        public float length;
        public float xRate;
        public float yRate;

        public Line1(PointF p1, PointF p2)
        {
            this.p1 = p1;
            this.p2 = p2;
            length = (float)Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            xRate = (p2.X - p1.X) / length;
            yRate = (p2.Y - p1.Y) / length;
        }
    }

    /// <summary>
    /// A detected line segment with its slopes.
    /// </summary>
    public class Line
    {
        public PointF p1;
        public PointF p2;

        public Line(PointF p1, PointF p2)
        {
            this.p1 = p1;
            this.p2 = p2;
        }

        public float length
        {
            get { return (float)Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y)); }
        }

        /// <summary>
        /// dy / dx, the same whichever end is p1.
        /// </summary>
        public float SlopeRate
        {
            get { return (p2.Y - p1.Y) / (p2.X - p1.X); }
        }

        /// <summary>
        /// dx / dy, the slope measured from the vertical, for lines running down the page.
        /// </summary>
        public float DownSlopeRate
        {
            get { return (p2.X - p1.X) / (p2.Y - p1.Y); }
        }
    }

    /// <summary>
    /// A point whose coordinates are held within min..max.
    /// </summary>
    public class POS
    {
        public float posX;
        public float posY;

        /// <summary>
        /// a and b are the callers' own tags; every caller passes -1 for both.
        /// </summary>
        public POS(float x, float y, int a, int b, int min, int max)
        {
            posX = Math.Min(Math.Max(x, min), max);
            posY = Math.Min(Math.Max(y, min), max);
        }

        public Point toPoint()
        {
            return new Point((int)Math.Round(posX), (int)Math.Round(posY));
        }
    }
}
