/*
 * Point helpers for the diagrams: a rectangle as four corner points, and shifted copies of points.
 */
using System.Windows;
using System.Windows.Media;

namespace Interface.Extensions
{
    public static class PointExtensions
    {
        /// <summary>
        /// Adds the four corners of the rectangle spanned by the two opposite corners, clockwise
        /// from the first, and returns the collection.
        /// </summary>
        public static PointCollection RectangleFromPoints(this PointCollection points, Point corner, Point oppositeCorner)
        {
            points.Add(corner);
            points.Add(new Point(oppositeCorner.X, corner.Y));
            points.Add(oppositeCorner);
            points.Add(new Point(corner.X, oppositeCorner.Y));
            return points;
        }

        /// <summary>
        /// A new collection with every point moved by the offsets; the original is unchanged.
        /// </summary>
        public static PointCollection WithOffset(this PointCollection points, double offsetX, double offsetY)
        {
            var result = new PointCollection(points.Count);
            foreach (var point in points)
            {
                result.Add(point.WithOffset(offsetX, offsetY));
            }
            return result;
        }

        /// <summary>
        /// The point moved by the offsets.
        /// </summary>
        public static Point WithOffset(this Point point, double offsetX, double offsetY)
        {
            return new Point(point.X + offsetX, point.Y + offsetY);
        }
    }
}
