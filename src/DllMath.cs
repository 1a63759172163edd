using DllBasicStruct;

namespace DllMath
{
    public class QtMath
    {
        /// <summary>
        /// Where the line through p1 and p2 meets the line through p3 and p4, both taken as
        /// infinite lines. Parallel lines give a point far outside any image, on the negative side.
        /// </summary>
        public static POS GetIntersection(POS p1, POS p2, POS p3, POS p4)
        {
            double dx1 = p2.posX - p1.posX;
            double dy1 = p2.posY - p1.posY;
            double dx2 = p4.posX - p3.posX;
            double dy2 = p4.posY - p3.posY;
            double denominator = dx1 * dy2 - dy1 * dx2;
            if (denominator == 0)
            {
                return new POS(-1000000, -1000000, -1, -1, -10000000, 10000000);
            }
            double t = ((p3.posX - p1.posX) * dy2 - (p3.posY - p1.posY) * dx2) / denominator;
            return new POS((float)(p1.posX + t * dx1), (float)(p1.posY + t * dy1), -1, -1, -10000000, 10000000);
        }
    }
}
