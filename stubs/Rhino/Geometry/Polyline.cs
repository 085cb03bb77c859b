// Stand-in for the CAD host's API: the polyline, an ordered list of points.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    /// <summary>
    /// This stub gives only enumeration, an indexer, Count, Add, IsClosed, ToNurbsCurve and
    /// ReduceSegments. RhinoCommon's Polyline is a Point3dList, which adds the full list members
    /// and geometric properties such as Length.
    /// </summary>
    public class Polyline : IEnumerable<Point3d>
    {
        private readonly List<Point3d> points;

        public Polyline()
        {
            points = new List<Point3d>();
        }

        public Polyline(IEnumerable<Point3d> collection)
        {
            points = new List<Point3d>(collection);
        }

        public Point3d this[int index]
        {
            get { return points[index]; }
            set { points[index] = value; }
        }

        public int Count { get { return points.Count; } }

        public bool IsClosed
        {
            get { return points.Count > 3 && points[0].DistanceTo(points[points.Count - 1]) <= 1e-9; }
        }

        public void Add(Point3d item)
        {
            points.Add(item);
        }

        public NurbsCurve ToNurbsCurve()
        {
            return new NurbsCurve(points);
        }

        /// <summary>Drops the points that lie within tolerance of the polyline without them; the
        /// ends stay. Returns how many points went.</summary>
        public int ReduceSegments(double tolerance)
        {
            var kept = Reduce(points, tolerance);
            int removed = points.Count - kept.Count;
            points.Clear();
            points.AddRange(kept);
            return removed;
        }

        /// <summary>Douglas-Peucker: the point farthest from the chord is kept while it lies
        /// beyond the tolerance, and each side is reduced in turn.</summary>
        internal static List<Point3d> Reduce(List<Point3d> source, double tolerance)
        {
            if (source.Count < 3)
                return new List<Point3d>(source);
            var keep = new bool[source.Count];
            keep[0] = keep[source.Count - 1] = true;
            var spans = new Stack<Tuple<int, int>>();
            spans.Push(Tuple.Create(0, source.Count - 1));
            while (spans.Count > 0)
            {
                var span = spans.Pop();
                int farthest = -1;
                double distance = tolerance;
                for (int i = span.Item1 + 1; i < span.Item2; i++)
                {
                    double d = Curve.PointSegmentDistance(source[i], source[span.Item1], source[span.Item2]);
                    if (d > distance)
                    {
                        distance = d;
                        farthest = i;
                    }
                }
                if (farthest < 0)
                    continue;
                keep[farthest] = true;
                spans.Push(Tuple.Create(span.Item1, farthest));
                spans.Push(Tuple.Create(farthest, span.Item2));
            }
            var result = new List<Point3d>();
            for (int i = 0; i < source.Count; i++)
                if (keep[i])
                    result.Add(source[i]);
            return result;
        }

        public IEnumerator<Point3d> GetEnumerator()
        {
            return points.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
