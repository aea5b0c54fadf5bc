using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;

namespace VDrawHelper
{
    public class GeometryHelper
    {
        /// <summary>
        /// Rotate Line The Angle from Start Point
        /// </summary>
        /// <param name="line">Selected Line</param>
        /// <param name="AngleR">Angle in Radian</param>
        public static void RotateLine(vdLine line, double AngleR)
        {
            // Works on the direction vector so the rotation pivots on StartPoint; only EndPoint
            // moves and the length is kept.
            gPoint u = line.EndPoint - line.StartPoint;
            double sinA = System.Math.Sin(AngleR);
            double cosA = System.Math.Cos(AngleR);
            double newX = (u.x * cosA) - (u.y * sinA);
            double newY = (u.x * sinA) + (u.y * cosA);

            // Shift back from origin-relative to drawing coordinates, e.g. start (1,1), end (2,1),
            // 90° gives end (1,2).
            newX += line.StartPoint.x;
            newY += line.StartPoint.y;

            line.EndPoint = new gPoint(newX, newY);
        }
    }
}
