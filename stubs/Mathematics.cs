// Stand-in for the maths library: plane geometry, the nearest-neighbour index, colours and legends,
// and geographic to UTM conversion (handed on to the ProjNET package).
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Mathematics.Model.Drawing
{
    public readonly record struct Color(int Red, int Green, int Blue, int Alpha = 255)
    {
        public static Color FromArgb(int alpha, int red, int green, int blue) => new(red, green, blue, alpha);

        public static Color FromArgb(int red, int green, int blue) => new(red, green, blue);
    }

    public sealed record Paint(float StrokeWidth, Color Color, bool Fill);

    public sealed record ColorRange(Color Color, Paint Paint, float StartRange, float EndRange);

    /// <summary>Maps a value to its colour and paint, and lists its classes.</summary>
    public interface LegendWithPaint
    {
        Color GetColor(float value);

        Paint GetPaint(float value);

        IEnumerable<ColorRange> GetRanges();
    }
}

namespace Solribex.Mathematics.Model.Geometry.DoublePrecision
{
    public readonly record struct Point2D(double X, double Y);

    /// <summary>The points of a line; Min and Max give the corners of their bounding box.</summary>
    public sealed class PointList2D(IEnumerable<Point2D> points) : List<Point2D>(points)
    {
        public Point2D Min() => new(this.Min(p => p.X), this.Min(p => p.Y));

        public Point2D Max() => new(this.Max(p => p.X), this.Max(p => p.Y));
    }

    public sealed class PolyLine2D(IEnumerable<Point2D> points)
    {
        public PointList2D Points { get; } = new(points);
    }

    /// <summary>A closed outline; the last point joins the first.</summary>
    public sealed class Polygon2D(IEnumerable<Point2D> points)
    {
        public PolyLine2D PolyLine2D { get; } = new(points);

        /// <summary>The area centroid, or the mean of the points for an outline with no area.</summary>
        public Point2D Centroid()
        {
            var p = PolyLine2D.Points;
            double area = 0, x = 0, y = 0;
            for (int i = 0; i < p.Count; i++)
            {
                var a = p[i];
                var b = p[(i + 1) % p.Count];
                var cross = a.X * b.Y - b.X * a.Y;
                area += cross;
                x += (a.X + b.X) * cross;
                y += (a.Y + b.Y) * cross;
            }
            if (Math.Abs(area) < 1e-12)
                return new(p.Average(q => q.X), p.Average(q => q.Y));
            return new(x / (3 * area), y / (3 * area));
        }

        /// <summary>Whether the point lies inside the outline (even-odd rule).</summary>
        public bool IsAt(Point2D point)
        {
            var p = PolyLine2D.Points;
            var inside = false;
            for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
            {
                if ((p[i].Y > point.Y) != (p[j].Y > point.Y) &&
                    point.X < (p[j].X - p[i].X) * (point.Y - p[i].Y) / (p[j].Y - p[i].Y) + p[i].X)
                    inside = !inside;
            }
            return inside;
        }
    }

    /// <summary>An axis-aligned box; Zero is the empty box.</summary>
    public readonly struct Rectangle2D
    {
        public static readonly Rectangle2D Zero;

        private readonly bool set;

        public Rectangle2D(ref Point2D min, ref Point2D max)
        {
            Min = min;
            Max = max;
            set = true;
        }

        private Rectangle2D(Point2D min, Point2D max) : this(ref min, ref max) { }

        public Point2D Min { get; }

        public Point2D Max { get; }

        public bool IsEmpty => !set;

        public Rectangle2D ExtendToInclude(Rectangle2D other)
        {
            if (other.IsEmpty)
                return this;
            if (IsEmpty)
                return other;
            return new(new Point2D(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y)),
                new Point2D(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y)));
        }
    }

    /// <summary>An element that the nearest-neighbour index places at Position.</summary>
    public interface Point2DIndexable
    {
        Point2D Position { get; }
    }
}

namespace Solribex.Mathematics.Model.Geometry.Types
{
    internal static class Namespace;
}

namespace Solribex.Mathematics.Infraestrutura.KDTree
{
    public sealed record Neighbour<T>(double Distance, T Value);
}

namespace Solribex.Mathematics.Infraestrutura.KDTree.Constrained.DoublePrecision
{
    using Solribex.Mathematics.Infraestrutura.KDTree;

    /// <summary>
    /// Nearest-neighbour index over the elements' positions. A plain scan stands in for the tree; it
    /// gives the same neighbours.
    /// </summary>
    public sealed class TreeNode2D<T>(int bucketSize) : IDisposable where T : Point2DIndexable
    {
        private readonly List<T> elements = new(bucketSize);

        public void AddPoint(T element) => elements.Add(element);

        /// <summary>The k nearest elements, closest first; a negative maxDistance means no limit.</summary>
        public IEnumerable<Neighbour<T>> NearestNeighbours(Point2D point, int k, double maxDistance) =>
            elements
                .Select(e => new Neighbour<T>(Math.Sqrt(Math.Pow(e.Position.X - point.X, 2) + Math.Pow(e.Position.Y - point.Y, 2)), e))
                .Where(n => maxDistance < 0 || n.Distance <= maxDistance)
                .OrderBy(n => n.Distance)
                .Take(k)
                .ToList();

        public void Dispose() => elements.Clear();
    }
}

namespace Solribex.Mathematics.Model.Geographic
{
    public readonly record struct GeoPoint(double Latitude, double Longitude);

    /// <summary>A point in metres, relative to the origin of a UtmZoneRelative.</summary>
    public readonly record struct UtmPoint(double East, double North);

    /// <summary>The UTM zone of a point, with that point's position as origin.</summary>
    public sealed class UtmZoneRelative
    {
        private readonly MathTransform transform;
        private readonly (double East, double North) origin;

        public UtmZoneRelative(GeoPoint origem)
        {
            var zone = (int)Math.Floor((origem.Longitude + 180) / 6) + 1;
            var utm = ProjectedCoordinateSystem.WGS84_UTM(zone, origem.Latitude >= 0);
            transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, utm).MathTransform;
            origin = transform.Transform(origem.Longitude, origem.Latitude);
        }

        internal UtmPoint ToUtm(GeoPoint point)
        {
            var (east, north) = transform.Transform(point.Longitude, point.Latitude);
            return new(east - origin.East, north - origin.North);
        }
    }

    public static class GeographicExtensions
    {
        public static UtmPoint[] ToUtm(this GeoPoint[] points, UtmZoneRelative zone) => [.. points.Select(zone.ToUtm)];

        public static Polygon2D ToMetrePolygon(this UtmPoint[] points) => new(points.Select(p => new Point2D(p.East, p.North)));
    }
}
