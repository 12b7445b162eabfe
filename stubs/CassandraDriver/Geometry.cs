// Stand-in for the Cassandra C# driver, which no registry here serves: only the members the code calls.
// Each shape's ToString is its WKT text, e.g. POINT (1 2).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cassandra.Geometry
{
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        internal string Coordinates => X.ToString(CultureInfo.InvariantCulture) + " " + Y.ToString(CultureInfo.InvariantCulture);

        public override string ToString() => "POINT (" + Coordinates + ")";
    }

    public class LineString
    {
        public LineString(params Point[] points)
        {
            Points = points;
        }

        public IList<Point> Points { get; }

        internal static string Join(IEnumerable<Point> points) => "(" + string.Join(", ", points.Select(p => p.Coordinates)) + ")";

        public override string ToString() => "LINESTRING " + Join(Points);
    }

    public class Polygon
    {
        public Polygon(params IList<Point>[] rings)
        {
            Rings = rings;
        }

        public IList<IList<Point>> Rings { get; }

        public override string ToString() => "POLYGON (" + string.Join(", ", Rings.Select(LineString.Join)) + ")";
    }
}
