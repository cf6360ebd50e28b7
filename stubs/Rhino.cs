// Stand-in for RhinoCommon (Rhino.Geometry and Rhino.Display), which can't be had here: a plain
// replacement for the members that VoxelPrint and its host call, written from those callers.
// It is not Rhino: curves are polylines, a Brep is an outline extruded straight up, and the
// display pipeline records what is drawn into it instead of rendering.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>
    /// A point in space.
    /// </summary>
    public struct Point3d
    {
        /// <summary>Creates a point from its coordinates.</summary>
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>Copies a point.</summary>
        public Point3d(Point3d point) : this(point.X, point.Y, point.Z)
        {
        }

        /// <summary>X coordinate.</summary>
        public double X { get; set; }

        /// <summary>Y coordinate.</summary>
        public double Y { get; set; }

        /// <summary>Z coordinate.</summary>
        public double Z { get; set; }

        /// <summary>Euclidean distance to another point.</summary>
        public double DistanceTo(Point3d other)
        {
            return new Vector3d(X - other.X, Y - other.Y, Z - other.Z).Length;
        }

        /// <summary>
        /// Drops each point that lies within tolerance of a point kept before it; the rest keep
        /// their input order.
        /// </summary>
        public static Point3d[] CullDuplicates(IEnumerable<Point3d> points, double tolerance)
        {
            List<Point3d> kept = new List<Point3d>();
            foreach (Point3d point in points)
            {
                if (!kept.Any(k => k.DistanceTo(point) <= tolerance))
                    kept.Add(point);
            }
            return kept.ToArray();
        }

        /// <summary>Moves a point by a vector.</summary>
        public static Point3d operator +(Point3d point, Vector3d vector)
        {
            return new Point3d(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
        }

        /// <summary>Moves a point back by a vector.</summary>
        public static Point3d operator -(Point3d point, Vector3d vector)
        {
            return new Point3d(point.X - vector.X, point.Y - vector.Y, point.Z - vector.Z);
        }

        /// <summary>The coordinates as "x,y,z".</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
        }
    }

    /// <summary>
    /// A direction and length in space.
    /// </summary>
    public struct Vector3d
    {
        /// <summary>Creates a vector from its components.</summary>
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>The vector from the origin to a point.</summary>
        public Vector3d(Point3d point) : this(point.X, point.Y, point.Z)
        {
        }

        /// <summary>X component.</summary>
        public double X { get; set; }

        /// <summary>Y component.</summary>
        public double Y { get; set; }

        /// <summary>Z component.</summary>
        public double Z { get; set; }

        /// <summary>Length of the vector.</summary>
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>Scales a vector.</summary>
        public static Vector3d operator *(Vector3d vector, double factor)
        {
            return new Vector3d(vector.X * factor, vector.Y * factor, vector.Z * factor);
        }

        /// <summary>The cross product of two vectors.</summary>
        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
    }

    /// <summary>
    /// An axis-aligned box; Empty holds nothing and grows to whatever is united with it.
    /// </summary>
    public struct BoundingBox
    {
        /// <summary>Creates a box from its corners.</summary>
        public BoundingBox(Point3d min, Point3d max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>The smallest box around the points.</summary>
        public BoundingBox(IEnumerable<Point3d> points) : this(Empty.Min, Empty.Max)
        {
            foreach (Point3d point in points)
                Union(new BoundingBox(point, point));
        }

        /// <summary>A box that holds nothing.</summary>
        public static BoundingBox Empty => new BoundingBox(
            new Point3d(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity),
            new Point3d(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity));

        /// <summary>Lowest corner.</summary>
        public Point3d Min { get; set; }

        /// <summary>Highest corner.</summary>
        public Point3d Max { get; set; }

        /// <summary>Whether the box holds anything.</summary>
        public bool IsValid => Min.X <= Max.X;

        /// <summary>Centre of the box.</summary>
        public Point3d Center => new Point3d((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);

        /// <summary>Grows this box to hold another one too.</summary>
        public void Union(BoundingBox other)
        {
            Min = new Point3d(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z));
            Max = new Point3d(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z));
        }

        /// <summary>The corners as "min - max".</summary>
        public override string ToString()
        {
            return IsValid ? Min + " - " + Max : "empty";
        }
    }

    /// <summary>
    /// A range of numbers.
    /// </summary>
    public struct Interval
    {
        /// <summary>Creates an interval from its ends.</summary>
        public Interval(double t0, double t1)
        {
            T0 = t0;
            T1 = t1;
        }

        /// <summary>First end.</summary>
        public double T0 { get; }

        /// <summary>Second end.</summary>
        public double T1 { get; }
    }

    /// <summary>
    /// A plane with an origin and three unit axes.
    /// </summary>
    public struct Plane
    {
        /// <summary>The plane through origin at right angles to normal; its X axis lies level.</summary>
        public Plane(Point3d origin, Vector3d normal)
        {
            Origin = origin;
            ZAxis = normal * (1 / normal.Length);
            Vector3d x = Vector3d.CrossProduct(new Vector3d(0, 0, 1), ZAxis);
            XAxis = x.Length < 1e-12 ? new Vector3d(1, 0, 0) : x * (1 / x.Length);
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
        }

        /// <summary>Origin.</summary>
        public Point3d Origin { get; }

        /// <summary>X axis.</summary>
        public Vector3d XAxis { get; }

        /// <summary>Y axis.</summary>
        public Vector3d YAxis { get; }

        /// <summary>Normal.</summary>
        public Vector3d ZAxis { get; }
    }

    /// <summary>
    /// A box given by a plane and a range along each of its axes.
    /// </summary>
    public struct Box
    {
        /// <summary>Creates a box.</summary>
        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            Plane = basePlane;
            X = xSize;
            Y = ySize;
            Z = zSize;
        }

        /// <summary>Base plane.</summary>
        public Plane Plane { get; }

        /// <summary>Range along the X axis.</summary>
        public Interval X { get; }

        /// <summary>Range along the Y axis.</summary>
        public Interval Y { get; }

        /// <summary>Range along the Z axis.</summary>
        public Interval Z { get; }

        /// <summary>The axis-aligned box around the eight corners.</summary>
        public BoundingBox BoundingBox
        {
            get
            {
                Box box = this;
                return new BoundingBox(
                    from x in new[] { box.X.T0, box.X.T1 }
                    from y in new[] { box.Y.T0, box.Y.T1 }
                    from z in new[] { box.Z.T0, box.Z.T1 }
                    select box.Plane.Origin + box.Plane.XAxis * x + box.Plane.YAxis * y + box.Plane.ZAxis * z);
            }
        }
    }

    /// <summary>
    /// A curve; here every curve is a polyline.
    /// </summary>
    public abstract class Curve
    {
        /// <summary>The box around the curve.</summary>
        public abstract BoundingBox GetBoundingBox(bool accurate);

        /// <summary>Length of the curve.</summary>
        public abstract double GetLength();

        /// <summary>The parameter t of the curve point closest to testPoint, at any distance.</summary>
        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            return ClosestPoint(testPoint, out t, 0);
        }

        /// <summary>
        /// The parameter t of the curve point closest to testPoint; false when that point is
        /// farther than maximumDistance (no limit when it is 0 or less).
        /// </summary>
        public abstract bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance);
    }

    /// <summary>
    /// A curve through a list of points, joined by straight segments; a parameter is the
    /// segment's index plus the fraction along it.
    /// </summary>
    public class PolylineCurve : Curve
    {
        private readonly List<Point3d> points;

        /// <summary>Creates the polyline through the points.</summary>
        public PolylineCurve(IEnumerable<Point3d> points)
        {
            this.points = points.ToList();
        }

        /// <summary>The points the polyline runs through.</summary>
        public IReadOnlyList<Point3d> Points => points;

        /// <inheritdoc/>
        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(points);
        }

        /// <inheritdoc/>
        public override double GetLength()
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++)
                length += points[i - 1].DistanceTo(points[i]);
            return length;
        }

        /// <inheritdoc/>
        public override bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            t = 0;
            double best = points.Count == 1 ? points[0].DistanceTo(testPoint) : double.PositiveInfinity;
            for (int i = 1; i < points.Count; i++)
            {
                Point3d a = points[i - 1];
                Vector3d segment = new Vector3d(points[i].X - a.X, points[i].Y - a.Y, points[i].Z - a.Z);
                double squared = segment.X * segment.X + segment.Y * segment.Y + segment.Z * segment.Z;
                double s = squared == 0 ? 0 : ((testPoint.X - a.X) * segment.X + (testPoint.Y - a.Y) * segment.Y + (testPoint.Z - a.Z) * segment.Z) / squared;
                s = Math.Max(0, Math.Min(1, s));
                double distance = (a + segment * s).DistanceTo(testPoint);
                if (distance < best)
                {
                    best = distance;
                    t = i - 1 + s;
                }
            }
            return maximumDistance <= 0 || best <= maximumDistance;
        }
    }

    /// <summary>
    /// A solid: here always a closed planar outline extruded straight up by a height.
    /// </summary>
    public class Brep
    {
        internal Brep(PolylineCurve outline, double height)
        {
            Outline = outline;
            Height = height;
        }

        internal PolylineCurve Outline { get; }

        internal double Height { get; }

        /// <summary>
        /// Cuts the solid with planes every interval from contourStart towards contourEnd (along Z
        /// only); each plane from the bottom to the top, both included, gives the outline there.
        /// </summary>
        public static Curve[] CreateContourCurves(Brep brepToContour, Point3d contourStart, Point3d contourEnd, double interval)
        {
            List<Curve> contours = new List<Curve>();
            double bottom = brepToContour.Outline.GetBoundingBox(true).Min.Z;
            for (double z = contourStart.Z; z <= contourEnd.Z; z += interval)
            {
                if (z >= bottom - 1e-9 && z <= bottom + brepToContour.Height + 1e-9)
                    contours.Add(new PolylineCurve(brepToContour.Outline.Points.Select(p => new Point3d(p.X, p.Y, z))));
            }
            return contours.ToArray();
        }
    }

    /// <summary>
    /// A planar curve extruded straight up.
    /// </summary>
    public class Extrusion
    {
        private readonly PolylineCurve profile;
        private readonly double height;

        private Extrusion(PolylineCurve profile, double height)
        {
            this.profile = profile;
            this.height = height;
        }

        /// <summary>Extrudes a closed planar polyline by height; capped is all there is here.</summary>
        public static Extrusion Create(Curve planarCurve, double height, bool cap)
        {
            return new Extrusion((PolylineCurve)planarCurve, height);
        }

        /// <summary>The extrusion as a Brep.</summary>
        public Brep ToBrep()
        {
            return new Brep(profile, height);
        }
    }

    /// <summary>
    /// Settings for meshing; nothing is meshed here.
    /// </summary>
    public class MeshingParameters
    {
    }
}

namespace Rhino.Display
{
    using Rhino.Geometry;

    /// <summary>
    /// Colours of a shaded surface.
    /// </summary>
    public class DisplayMaterial
    {
        /// <summary>Creates a material of one diffuse colour.</summary>
        public DisplayMaterial(Color diffuse)
        {
            Diffuse = diffuse;
        }

        /// <summary>Diffuse colour.</summary>
        public Color Diffuse { get; set; }

        /// <summary>Emission colour.</summary>
        public Color Emission { get; set; }
    }

    /// <summary>
    /// A viewport; nothing is shown here.
    /// </summary>
    public class RhinoViewport
    {
    }

    /// <summary>
    /// Records what is drawn into it, so that a host can read what the viewport would show.
    /// </summary>
    public class DisplayPipeline
    {
        /// <summary>Each box drawn, with the colour it shows: the wire colour or, for a shaded
        /// box, its material's emission colour.</summary>
        public List<KeyValuePair<Box, Color>> DrawnBoxes { get; } = new List<KeyValuePair<Box, Color>>();

        /// <summary>Draws the edges of a box.</summary>
        public void DrawBox(Box box, Color color, int thickness)
        {
            DrawnBoxes.Add(new KeyValuePair<Box, Color>(box, color));
        }

        /// <summary>Draws a shaded box.</summary>
        public void DrawBoxShaded(Box box, DisplayMaterial material)
        {
            DrawnBoxes.Add(new KeyValuePair<Box, Color>(box, material.Emission));
        }
    }
}
