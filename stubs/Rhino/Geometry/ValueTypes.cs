// Stand-in for the CAD host's API: the geometry value types (points, vectors, intervals, lines,
// planes, boxes and 4x4 transforms), computed for real.
using System;
using System.Collections.Generic;

namespace Rhino
{
    public static class RhinoMath
    {
        public const double UnsetValue = -1.23432101234321E+308;

        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}

namespace Rhino.Geometry
{
    public struct Point3d : IEquatable<Point3d>
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3d(Point3d point) : this(point.X, point.Y, point.Z) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Point3d Origin { get { return new Point3d(0, 0, 0); } }

        public static Point3d Unset { get { return new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue); } }

        public bool IsValid
        {
            get
            {
                return X != RhinoMath.UnsetValue && Y != RhinoMath.UnsetValue && Z != RhinoMath.UnsetValue
                    && !double.IsNaN(X) && !double.IsNaN(Y) && !double.IsNaN(Z)
                    && !double.IsInfinity(X) && !double.IsInfinity(Y) && !double.IsInfinity(Z);
            }
        }

        public double DistanceTo(Point3d other)
        {
            return (this - other).Length;
        }

        public void Transform(Transform xform)
        {
            this = xform * this;
        }

        public static Point3d operator +(Point3d a, Point3d b) { return new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Point3d operator +(Point3d a, Vector3d b) { return new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Point3d operator -(Point3d a, Vector3d b) { return new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Point3d operator -(Point3d a) { return new Point3d(-a.X, -a.Y, -a.Z); }
        public static Point3d operator *(Point3d a, double t) { return new Point3d(a.X * t, a.Y * t, a.Z * t); }
        public static Point3d operator /(Point3d a, double t) { return new Point3d(a.X / t, a.Y / t, a.Z / t); }
        public static bool operator ==(Point3d a, Point3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }

        public bool Equals(Point3d other) { return this == other; }
        public override bool Equals(object obj) { return obj is Point3d && this == (Point3d)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z); }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3d(Point3d point) : this(point.X, point.Y, point.Z) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }
        public static Vector3d YAxis { get { return new Vector3d(0, 1, 0); } }
        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }

        public double SquareLength { get { return X * X + Y * Y + Z * Z; } }
        public double Length { get { return Math.Sqrt(SquareLength); } }

        public bool Unitize()
        {
            double length = Length;
            if (length <= 0 || double.IsNaN(length))
                return false;
            X /= length;
            Y /= length;
            Z /= length;
            return true;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        internal static double Dot(Vector3d a, Vector3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            if (!a.Unitize() || !b.Unitize())
                return RhinoMath.UnsetValue;
            double d = Math.Max(-1.0, Math.Min(1.0, Dot(a, b)));
            return Math.Acos(d);
        }

        /// <summary>The angle from a to b measured counter-clockwise around the plane's normal, in [0, 2π).</summary>
        public static double VectorAngle(Vector3d a, Vector3d b, Plane plane)
        {
            double ax = Dot(a, plane.XAxis), ay = Dot(a, plane.YAxis);
            double bx = Dot(b, plane.XAxis), by = Dot(b, plane.YAxis);
            if ((ax == 0 && ay == 0) || (bx == 0 && by == 0))
                return RhinoMath.UnsetValue;
            double angle = Math.Atan2(by, bx) - Math.Atan2(ay, ax);
            while (angle < 0) angle += 2 * Math.PI;
            while (angle >= 2 * Math.PI) angle -= 2 * Math.PI;
            return angle;
        }

        public static Vector3d operator *(Vector3d v, double t) { return new Vector3d(v.X * t, v.Y * t, v.Z * t); }
        public static Vector3d operator *(double t, Vector3d v) { return v * t; }
        public static Vector3d operator /(Vector3d v, double t) { return new Vector3d(v.X / t, v.Y / t, v.Z / t); }
        public static Vector3d operator -(Vector3d v) { return new Vector3d(-v.X, -v.Y, -v.Z); }
        public static Vector3d operator +(Vector3d a, Vector3d b) { return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3d operator -(Vector3d a, Vector3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
    }

    public struct Interval
    {
        public Interval(double t0, double t1)
        {
            T0 = t0;
            T1 = t1;
        }

        public double T0 { get; }
        public double T1 { get; }
        public double Min { get { return Math.Min(T0, T1); } }
        public double Max { get { return Math.Max(T0, T1); } }
        public double Mid { get { return (T0 + T1) / 2.0; } }
        public double Length { get { return T1 - T0; } }

        public double ParameterAt(double normalizedParameter)
        {
            return T0 + normalizedParameter * (T1 - T0);
        }

        public double NormalizedParameterAt(double intervalParameter)
        {
            double length = T1 - T0;
            return length == 0 ? 0 : (intervalParameter - T0) / length;
        }
    }

    public struct Line
    {
        public Line(Point3d from, Point3d to)
        {
            From = from;
            To = to;
        }

        public Point3d From { get; set; }
        public Point3d To { get; set; }
        public double Length { get { return From.DistanceTo(To); } }
    }

    public struct Plane
    {
        public Plane(Plane other)
        {
            Origin = other.Origin;
            XAxis = other.XAxis;
            YAxis = other.YAxis;
            ZAxis = other.ZAxis;
        }

        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            Vector3d x = xDirection;
            x.Unitize();
            Vector3d y = yDirection - x * Vector3d.Dot(yDirection, x);
            y.Unitize();
            XAxis = x;
            YAxis = y;
            ZAxis = Vector3d.CrossProduct(x, y);
        }

        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint)
            : this(origin, xPoint - origin, yPoint - origin)
        {
        }

        public Plane(Point3d origin, Vector3d normal)
        {
            Vector3d z = normal;
            z.Unitize();
            Vector3d helper = Math.Abs(z.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis;
            Vector3d x = Vector3d.CrossProduct(helper, z);
            x.Unitize();
            Origin = origin;
            XAxis = x;
            YAxis = Vector3d.CrossProduct(z, x);
            ZAxis = z;
        }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }
        public Vector3d Normal { get { return ZAxis; } }

        /// <summary>
        /// Only the origin and the length of the normal are checked in this stub; the host's plane
        /// also requires the X, Y and Z axes to form an orthonormal frame, so a plane with skewed
        /// or non-unit X and Y axes passes here but is invalid in the host.
        /// </summary>
        public bool IsValid
        {
            get { return Origin.IsValid && Math.Abs(ZAxis.Length - 1) < 1e-6; }
        }

        public static Plane WorldXY { get { return new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis); } }

        public static Plane Unset
        {
            get
            {
                var unset = new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
                return new Plane { Origin = Point3d.Unset, XAxis = unset, YAxis = unset, ZAxis = unset };
            }
        }

        /// <summary>The point at plane coordinates (u, v).</summary>
        public Point3d PointAt(double u, double v)
        {
            return Origin + XAxis * u + YAxis * v;
        }

        /// <summary>Coordinates of a point in this plane's frame; z is the signed distance along the normal.</summary>
        internal Point3d ToLocal(Point3d point)
        {
            Vector3d d = point - Origin;
            return new Point3d(Vector3d.Dot(d, XAxis), Vector3d.Dot(d, YAxis), Vector3d.Dot(d, ZAxis));
        }

        public bool Transform(Transform xform)
        {
            Point3d o = xform * Origin;
            Vector3d x = (xform * (Origin + XAxis)) - o;
            Vector3d y = (xform * (Origin + YAxis)) - o;
            this = new Plane(o, x, y);
            return true;
        }

        public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation)
        {
            return Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));
        }

        public bool Translate(Vector3d delta)
        {
            Origin = Origin + delta;
            return true;
        }
    }

    public struct BoundingBox
    {
        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
        {
            Min = new Point3d(minX, minY, minZ);
            Max = new Point3d(maxX, maxY, maxZ);
        }

        public BoundingBox(Point3d min, Point3d max)
        {
            Min = min;
            Max = max;
        }

        public BoundingBox(IEnumerable<Point3d> points)
        {
            this = Empty;
            foreach (var p in points)
                Union(p);
        }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }
        public Point3d Center { get { return (Min + Max) / 2.0; } }
        public Vector3d Diagonal { get { return Max - Min; } }

        public bool IsValid
        {
            get { return Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z; }
        }

        /// <summary>The box that holds nothing: Min above Max, so that any union replaces it.</summary>
        public static BoundingBox Empty
        {
            get { return new BoundingBox(1, 0, 0, -1, 0, 0); }
        }

        public static BoundingBox Unset
        {
            get { return new BoundingBox(Point3d.Unset, Point3d.Unset); }
        }

        public void Union(Point3d point)
        {
            if (!IsValid)
            {
                Min = point;
                Max = point;
                return;
            }
            Min = new Point3d(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y), Math.Min(Min.Z, point.Z));
            Max = new Point3d(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y), Math.Max(Max.Z, point.Z));
        }

        public void Union(BoundingBox other)
        {
            if (!other.IsValid)
                return;
            if (!IsValid)
            {
                this = other;
                return;
            }
            Union(other.Min);
            Union(other.Max);
        }

        /// <summary>
        /// The corners come in binary order here: bit 0 picks Max.X, bit 1 picks Max.Y and bit 2
        /// picks Max.Z. So corner 2 is (Min.X, Max.Y, Min.Z) and corner 3 is (Max.X, Max.Y, Min.Z),
        /// and corners 6 and 7 follow the same pattern. The host lists each face counter-clockwise
        /// instead: Min, (Max.X, Min.Y), (Max.X, Max.Y), (Min.X, Max.Y) on the bottom, then the
        /// same on the top. As a result, corners 2 and 3, and 6 and 7, are swapped compared with
        /// the host.
        /// </summary>
        public Point3d[] GetCorners()
        {
            var corners = new Point3d[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Point3d((i & 1) == 0 ? Min.X : Max.X, (i & 2) == 0 ? Min.Y : Max.Y, (i & 4) == 0 ? Min.Z : Max.Z);
            return corners;
        }

        public bool Transform(Transform xform)
        {
            if (!IsValid)
                return false;
            var corners = GetCorners();
            this = Empty;
            foreach (var c in corners)
                Union(xform * c);
            return true;
        }
    }

    /// <summary>A 4x4 matrix acting on column vectors: (a * b) applies b first, then a.</summary>
    public struct Transform
    {
        public double M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33;

        public double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00;
                    case 1: return M01;
                    case 2: return M02;
                    case 3: return M03;
                    case 4: return M10;
                    case 5: return M11;
                    case 6: return M12;
                    case 7: return M13;
                    case 8: return M20;
                    case 9: return M21;
                    case 10: return M22;
                    case 11: return M23;
                    case 12: return M30;
                    case 13: return M31;
                    case 14: return M32;
                    case 15: return M33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break;
                    case 1: M01 = value; break;
                    case 2: M02 = value; break;
                    case 3: M03 = value; break;
                    case 4: M10 = value; break;
                    case 5: M11 = value; break;
                    case 6: M12 = value; break;
                    case 7: M13 = value; break;
                    case 8: M20 = value; break;
                    case 9: M21 = value; break;
                    case 10: M22 = value; break;
                    case 11: M23 = value; break;
                    case 12: M30 = value; break;
                    case 13: M31 = value; break;
                    case 14: M32 = value; break;
                    case 15: M33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        public static Transform Identity
        {
            get
            {
                var t = new Transform();
                t[0, 0] = t[1, 1] = t[2, 2] = t[3, 3] = 1;
                return t;
            }
        }

        public static Transform Translation(Vector3d motion)
        {
            var t = Identity;
            t[0, 3] = motion.X;
            t[1, 3] = motion.Y;
            t[2, 3] = motion.Z;
            return t;
        }

        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            Vector3d a = rotationAxis;
            if (!a.Unitize())
                return Identity;
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians), k = 1 - c;
            var r = Identity;
            r[0, 0] = c + a.X * a.X * k; r[0, 1] = a.X * a.Y * k - a.Z * s; r[0, 2] = a.X * a.Z * k + a.Y * s;
            r[1, 0] = a.Y * a.X * k + a.Z * s; r[1, 1] = c + a.Y * a.Y * k; r[1, 2] = a.Y * a.Z * k - a.X * s;
            r[2, 0] = a.Z * a.X * k - a.Y * s; r[2, 1] = a.Z * a.Y * k + a.X * s; r[2, 2] = c + a.Z * a.Z * k;
            var toCenter = new Vector3d(rotationCenter);
            return Translation(toCenter) * r * Translation(-toCenter);
        }

        public static Transform Scale(Point3d anchor, double scaleFactor)
        {
            return Scale(new Plane(anchor, Vector3d.XAxis, Vector3d.YAxis), scaleFactor, scaleFactor, scaleFactor);
        }

        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
        {
            var s = Identity;
            s[0, 0] = xScaleFactor;
            s[1, 1] = yScaleFactor;
            s[2, 2] = zScaleFactor;
            return PlaneToPlane(Plane.WorldXY, plane) * s * PlaneToPlane(plane, Plane.WorldXY);
        }

        public static Transform Mirror(Point3d pointOnMirrorPlane, Vector3d normalToMirrorPlane)
        {
            Vector3d n = normalToMirrorPlane;
            if (!n.Unitize())
                return Identity;
            var t = Identity;
            double[] v = { n.X, n.Y, n.Z };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    t[r, c] = (r == c ? 1 : 0) - 2 * v[r] * v[c];
            var toPoint = new Vector3d(pointOnMirrorPlane);
            return Translation(toPoint) * t * Translation(-toPoint);
        }

        public static Transform PlanarProjection(Plane plane)
        {
            Vector3d n = plane.Normal;
            var t = Identity;
            double[] v = { n.X, n.Y, n.Z };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    t[r, c] = (r == c ? 1 : 0) - v[r] * v[c];
            var toOrigin = new Vector3d(plane.Origin);
            return Translation(toOrigin) * t * Translation(-toOrigin);
        }

        /// <summary>Maps plane0's frame onto plane1's: each point keeps its plane coordinates.</summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            // toLocal: world -> plane0 coordinates; fromLocal: plane1 coordinates -> world.
            var toLocal = Identity;
            Vector3d[] a = { plane0.XAxis, plane0.YAxis, plane0.ZAxis };
            for (int r = 0; r < 3; r++)
            {
                toLocal[r, 0] = a[r].X;
                toLocal[r, 1] = a[r].Y;
                toLocal[r, 2] = a[r].Z;
            }
            var fromLocal = Identity;
            Vector3d[] b = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            for (int c = 0; c < 3; c++)
            {
                fromLocal[0, c] = b[c].X;
                fromLocal[1, c] = b[c].Y;
                fromLocal[2, c] = b[c].Z;
            }
            return Translation(new Vector3d(plane1.Origin)) * fromLocal * toLocal * Translation(-new Vector3d(plane0.Origin));
        }

        /// <summary>Transforms each of the points in place.</summary>
        internal void Apply(IList<Point3d> points)
        {
            for (int i = 0; i < points.Count; i++)
                points[i] = this * points[i];
        }

        public static Transform operator *(Transform a, Transform b)
        {
            var r = new Transform();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                        sum += a[i, k] * b[k, j];
                    r[i, j] = sum;
                }
            return r;
        }

        public static Point3d operator *(Transform t, Point3d p)
        {
            double x = t[0, 0] * p.X + t[0, 1] * p.Y + t[0, 2] * p.Z + t[0, 3];
            double y = t[1, 0] * p.X + t[1, 1] * p.Y + t[1, 2] * p.Z + t[1, 3];
            double z = t[2, 0] * p.X + t[2, 1] * p.Y + t[2, 2] * p.Z + t[2, 3];
            double w = t[3, 0] * p.X + t[3, 1] * p.Y + t[3, 2] * p.Z + t[3, 3];
            if (w != 1 && w != 0)
            {
                x /= w;
                y /= w;
                z /= w;
            }
            return new Point3d(x, y, z);
        }
    }
}
