// Stand-in for the CAD host's API: curve/curve intersection, computed segment by segment on the
// curves' points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
    public class IntersectionEvent
    {
        public Point3d PointA { get; internal set; }
        public Point3d PointB { get; internal set; }
        public double ParameterA { get; internal set; }
        public double ParameterB { get; internal set; }
    }

    public class CurveIntersections : IEnumerable<IntersectionEvent>
    {
        private readonly List<IntersectionEvent> events;

        internal CurveIntersections(IEnumerable<IntersectionEvent> events)
        {
            this.events = new List<IntersectionEvent>(events);
        }

        public int Count { get { return events.Count; } }

        public IntersectionEvent this[int index] { get { return events[index]; } }

        public IEnumerator<IntersectionEvent> GetEnumerator()
        {
            return events.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class Intersection
    {
        /// <summary>One event per place where the curves come within tolerance: the touches of
        /// one contact (a crossing at a corner, a stretch of overlap) make one event, at its closest
        /// pair of points. Events run along curve A.</summary>
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            // overlapTolerance is never read here, and a stretch of overlap comes out as one point
            // event at its closest pair, unlike Rhino, which reports an overlap as its own kind of
            // event with an interval on each curve.
            if (curveA == null || curveB == null)
                return null;
            tolerance = Math.Max(tolerance, Curve.ZeroTolerance);
            var a = curveA.points;
            var b = curveB.points;
            double[] lengthsA = Cumulative(a), lengthsB = Cumulative(b);
            var hits = new List<Hit>();
            var boxB = new BoundingBox(b);
            boxB = new BoundingBox(boxB.Min - new Vector3d(tolerance, tolerance, tolerance), boxB.Max + new Vector3d(tolerance, tolerance, tolerance));
            for (int i = 1; i < a.Count; i++)
            {
                var segmentA = new BoundingBox(new[] { a[i - 1], a[i] });
                if (!Curve.Overlaps(segmentA, boxB))
                    continue;
                for (int j = 1; j < b.Count; j++)
                {
                    double s, t;
                    double distance = SegmentClosest(a[i - 1], a[i], b[j - 1], b[j], out s, out t);
                    if (distance <= tolerance)
                    {
                        hits.Add(new Hit
                        {
                            Distance = distance,
                            LengthA = lengthsA[i - 1] + s * (lengthsA[i] - lengthsA[i - 1]),
                            LengthB = lengthsB[j - 1] + t * (lengthsB[j] - lengthsB[j - 1]),
                            PointA = a[i - 1] + (a[i] - a[i - 1]) * s,
                            PointB = b[j - 1] + (b[j] - b[j - 1]) * t,
                        });
                    }
                }
            }
            hits = hits.OrderBy(h => h.LengthA).ToList();
            var cluster = Enumerable.Range(0, hits.Count).ToArray();
            for (int m = 1; m < hits.Count; m++)
                if (OneContact(curveA, b, hits[m - 1], hits[m], tolerance))
                    Join(cluster, m - 1, m);
            if (curveA.IsClosed && hits.Count > 1 && OneContact(curveA, b, hits[hits.Count - 1], hits[0], tolerance))
                Join(cluster, hits.Count - 1, 0);
            var events = hits.Select((hit, index) => new { hit, root = Root(cluster, index) })
                .GroupBy(x => x.root)
                .Select(g => g.Select(x => x.hit).OrderBy(h => h.Distance).First())
                .OrderBy(h => h.LengthA)
                .Select(h => new IntersectionEvent
                {
                    PointA = h.PointA,
                    PointB = h.PointB,
                    ParameterA = curveA.ParameterAtLength(h.LengthA),
                    ParameterB = curveB.ParameterAtLength(h.LengthB),
                });
            return new CurveIntersections(events);
        }

        private class Hit
        {
            public double Distance, LengthA, LengthB;
            public Point3d PointA, PointB;
        }

        private static double[] Cumulative(List<Point3d> points)
        {
            var lengths = new double[points.Count];
            for (int i = 1; i < points.Count; i++)
                lengths[i] = lengths[i - 1] + points[i - 1].DistanceTo(points[i]);
            return lengths;
        }

        /// <summary>Two touches along curve A are one contact when A stays within tolerance of B
        /// from one to the other (through the seam of a closed A when the first comes later).</summary>
        private static bool OneContact(Curve curveA, List<Point3d> b, Hit first, Hit second, double tolerance)
        {
            if (first.PointA.DistanceTo(second.PointA) <= tolerance)
                return true;
            double total = curveA.GetLength();
            List<Point3d> between;
            double middle;
            if (first.LengthA <= second.LengthA)
            {
                between = curveA.PointsBetween(first.LengthA, second.LengthA);
                middle = (first.LengthA + second.LengthA) / 2;
            }
            else
            {
                between = curveA.PointsBetween(first.LengthA, total);
                between.AddRange(curveA.PointsBetween(0, second.LengthA));
                middle = (first.LengthA + second.LengthA + total) / 2 % total;
            }
            between.Add(curveA.PointAtLength(middle));
            return between.All(p => DistanceTo(b, p) <= tolerance);
        }

        private static double DistanceTo(List<Point3d> polyline, Point3d p)
        {
            double best = double.MaxValue;
            for (int i = 1; i < polyline.Count; i++)
                best = Math.Min(best, Curve.PointSegmentDistance(p, polyline[i - 1], polyline[i]));
            return best;
        }

        private static int Root(int[] cluster, int i)
        {
            while (cluster[i] != i)
                i = cluster[i] = cluster[cluster[i]];
            return i;
        }

        private static void Join(int[] cluster, int i, int j)
        {
            cluster[Root(cluster, i)] = Root(cluster, j);
        }

        /// <summary>The closest points of two segments, as fractions s along the first and t
        /// along the second; returns their distance.</summary>
        private static double SegmentClosest(Point3d p1, Point3d q1, Point3d p2, Point3d q2, out double s, out double t)
        {
            Vector3d d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            double a = Vector3d.Dot(d1, d1), e = Vector3d.Dot(d2, d2), f = Vector3d.Dot(d2, r);
            s = t = 0;
            if (a <= 0 && e <= 0)
                return p1.DistanceTo(p2);
            if (a <= 0)
            {
                t = Clamp(f / e);
            }
            else
            {
                double c = Vector3d.Dot(d1, r);
                if (e <= 0)
                {
                    s = Clamp(-c / a);
                }
                else
                {
                    double bb = Vector3d.Dot(d1, d2), denominator = a * e - bb * bb;
                    s = denominator > 1e-14 * a * e ? Clamp((bb * f - c * e) / denominator) : 0;
                    t = (bb * s + f) / e;
                    if (t < 0)
                    {
                        t = 0;
                        s = Clamp(-c / a);
                    }
                    else if (t > 1)
                    {
                        t = 1;
                        s = Clamp((bb - c) / a);
                    }
                }
            }
            return (p1 + d1 * s).DistanceTo(p2 + d2 * t);
        }

        private static double Clamp(double x)
        {
            return Math.Max(0, Math.Min(1, x));
        }
    }
}
