using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace IQLogger.UserInterface.StereographicProjection
{
    /// <summary>
    /// The marker shapes that are neither circle nor square: a triangle for a reading, a star for
    /// the drillhole.
    /// </summary>
    public partial class StereonetCanvas
    {
        private static Geometry Triangle(Point center)
        {
            return Polygon(center, 4, 3, -90);
        }

        /// <summary>
        /// A five-pointed star whose first point faces down for a downward hole, up otherwise.
        /// </summary>
        private static Geometry Star(Point center, bool downward)
        {
            return Polygon(center, 6, 10, downward ? 90 : -90, 2.5);
        }

        /// <summary>
        /// A closed polygon of count corners on a circle of the given radius, starting at the given
        /// angle; with an inner radius, every second corner lies on that instead.
        /// </summary>
        private static Geometry Polygon(Point center, double radius, int count, double startDegrees, double? innerRadius = null)
        {
            var points = Enumerable.Range(0, count).Select(i =>
            {
                var r = innerRadius.HasValue && i % 2 == 1 ? innerRadius.Value : radius;
                var angle = (startDegrees + i * 360.0 / count) * Math.PI / 180;
                return new Point(center.X + r * Math.Cos(angle), center.Y + r * Math.Sin(angle));
            }).ToList();

            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                context.BeginFigure(points[0], true, true);
                context.PolyLineTo(points.Skip(1).ToList(), true, false);
            }
            geometry.Freeze();
            return geometry;
        }
    }
}
