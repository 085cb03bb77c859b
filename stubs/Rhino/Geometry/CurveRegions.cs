// Stand-in for the CAD host's API: the curve operations on planar regions (offset, boolean
// union), handed on to the Clipper2 library in the curves' plane.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace Rhino.Geometry
{
    public partial class Curve
    {
        /// <summary>A positive distance moves the curve to the right of its direction seen from the
        /// plane's normal, which is outward for a counter-clockwise closed curve.</summary>
        public Curve[] Offset(Plane plane, double distance, double tolerance, CurveOffsetCornerStyle cornerStyle)
        {
            if (!IsValid)
                return null;
            var local = LocalPoints(plane);
            if (!IsClosed)
                return new[] { FromPoints(OffsetOpen(local, distance).Select(p => plane.PointAt(p.X, p.Y)), smooth) };
            double area = SignedArea(local);
            if (area == 0)
                return null;
            JoinType join = cornerStyle == CurveOffsetCornerStyle.Round || cornerStyle == CurveOffsetCornerStyle.Smooth
                ? JoinType.Round
                : cornerStyle == CurveOffsetCornerStyle.Chamfer ? JoinType.Bevel : JoinType.Miter;
            var path = new PathD(local.Take(local.Count - 1).Select(p => new PointD(p.X, p.Y)));
            var grown = Clipper.InflatePaths(new PathsD { path }, area > 0 ? distance : -distance, join, EndType.Polygon,
                4.0, Precision(tolerance), Math.Max(tolerance, 1e-6));
            var result = ToCurves(grown, plane, smooth, area > 0);
            return result.Length > 0 ? result : null;
        }

        /// <summary>Each segment moved sideways; neighbours meet where their moved lines cross.</summary>
        private static List<Point3d> OffsetOpen(List<Point3d> local, double distance)
        {
            var moved = new List<Point3d>();
            Vector3d previous = new Vector3d();
            for (int i = 0; i < local.Count; i++)
            {
                Vector3d direction = i + 1 < local.Count ? local[i + 1] - local[i] : previous;
                direction.Z = 0;
                if (!direction.Unitize())
                    direction = previous;
                Vector3d side = new Vector3d(direction.Y, -direction.X, 0) * distance;
                Vector3d before = i > 0 ? new Vector3d(previous.Y, -previous.X, 0) * distance : side;
                // The corner moves along the bisector far enough for both sides to be at the distance.
                Vector3d bisector = before + side;
                double scale = bisector.SquareLength > 1e-12 ? 2 * distance * distance / bisector.SquareLength : 1;
                Point3d p = local[i] + (bisector.SquareLength > 1e-12 ? bisector * scale : side);
                moved.Add(new Point3d(p.X, p.Y, local[i].Z));
                previous = direction;
            }
            return moved;
        }

        /// <summary>The union of closed curves in the first curve's plane: outer outlines and holes,
        /// largest first. Empty when a curve is open or lies off that plane.</summary>
        public static Curve[] CreateBooleanUnion(IEnumerable<Curve> curves)
        {
            var input = curves.Where(c => c != null).ToList();
            Plane plane;
            if (input.Count == 0 || !input[0].TryGetPlane(out plane))
                return new Curve[0];
            double tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            var paths = new PathsD();
            foreach (var curve in input)
            {
                if (!curve.IsClosed || !curve.IsInPlane(plane, tolerance))
                    return new Curve[0];
                var local = curve.LocalPoints(plane);
                var path = new PathD(local.Take(local.Count - 1).Select(p => new PointD(p.X, p.Y)));
                // All outlines run counter-clockwise so that overlaps add up under the non-zero rule.
                if (SignedArea(local) < 0)
                    path.Reverse();
                paths.Add(path);
            }
            var union = Clipper.Union(paths, new PathsD(), FillRule.NonZero, Precision(tolerance));
            return ToCurves(union, plane, input.Any(c => c.smooth), null)
                .OrderByDescending(c => Math.Abs(SignedArea(c.LocalPoints(plane))))
                .ToArray();
        }

        /// <summary>Decimal places Clipper2 keeps: two below the tolerance, at most eight.</summary>
        private static int Precision(double tolerance)
        {
            int digits = tolerance > 0 ? (int)Math.Ceiling(-Math.Log10(tolerance)) + 2 : 8;
            return Math.Max(2, Math.Min(8, digits));
        }

        /// <summary>Closed curves from Clipper2 paths; a set orientation turns each path to run
        /// counter-clockwise (true) or clockwise (false).</summary>
        private static Curve[] ToCurves(PathsD paths, Plane plane, bool isSmooth, bool? counterClockwise)
        {
            var result = new List<Curve>();
            foreach (var path in paths.Where(p => p.Count >= 3))
            {
                var outline = path.Select(p => new Point3d(p.x, p.y, 0)).ToList();
                if (counterClockwise.HasValue && (SignedArea(outline) > 0) != counterClockwise.Value)
                    outline.Reverse();
                outline.Add(outline[0]);
                result.Add(FromPoints(outline.Select(p => plane.PointAt(p.X, p.Y)), isSmooth));
            }
            return result.ToArray();
        }
    }
}
