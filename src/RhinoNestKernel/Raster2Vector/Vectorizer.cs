using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace RhinoNestKernel.Raster2Vector
{
    /// <summary>
    /// Traces a picture into closed outlines. Cleaning splits the picture into dark and light
    /// pixels; GetContour follows the borders of the dark regions along the pixel edges, turns
    /// each staircase into a polygon and, with UseCurveFitting, fits cubic Béziers to its smooth
    /// runs. Grids are indexed [x, y] (column, row) and outlines are in the same pixel units,
    /// with pixel (x, y) covering the square from (x, y) to (x + 1, y + 1).
    /// </summary>
    internal static class Vectorizer
    {
        public enum SegmentKind
        {
            Line,
            Cubic,
        }

        // Half a pixel, the uncertainty of a staircase: how far a polygon edge may pass from the
        // midpoints of the pixel-edge runs it replaces.
        private const double PolygonTolerance = 0.5;

        /// <summary>
        /// Dark regions of fewer pixels than this are removed by Cleaning.
        /// </summary>
        public static int CleaningPixel { get; set; }

        /// <summary>
        /// Turn, in radians, above which a polygon vertex stays a corner when fitting curves.
        /// </summary>
        public static double CornerTolerance { get; set; }

        /// <summary>
        /// Greatest distance, in pixels, of a fitted cubic from the outline it replaces.
        /// </summary>
        public static double Tolerance { get; set; }

        public static bool UseCurveFitting { get; set; }

        /// <summary>
        /// Set to stop a run; the caller checks it between Cleaning and GetContour and resets it.
        /// </summary>
        public static bool CancelRequested { get; set; }

        /// <summary>
        /// The picture as a grid of dark (true) pixels, without the dark specks of fewer than
        /// CleaningPixel pixels. A pixel is dark when its grey level, laid over white, is below
        /// smoothFactor percent of white (50: mid grey, on the half-covered pixels of an
        /// anti-aliased edge). It only sets the threshold: the grid keeps the picture's pixels.
        /// </summary>
        public static bool[,] Cleaning(Bitmap bitmap, int smoothFactor)
        {
            int w = bitmap.Width, h = bitmap.Height;
            var argb = new int[w * h];
            var data = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, argb, y * w, w);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            var grid = new bool[w, h];
            double level = 255.0 * smoothFactor / 100;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    var c = Color.FromArgb(argb[y * w + x]);
                    double alpha = c.A / 255.0;
                    double grey = (0.299 * c.R + 0.587 * c.G + 0.114 * c.B) * alpha + 255 * (1 - alpha);
                    grid[x, y] = grey < level;
                }
            }
            var sizes = new List<int>();
            var regions = Label(grid, true, true, new List<Point>(), sizes);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    if (grid[x, y] && sizes[regions[x, y]] < CleaningPixel)
                    {
                        grid[x, y] = false;
                    }
                }
            }
            return grid;
        }

        /// <summary>
        /// Adds to pathGroups one ArrayList per dark region (regions touching at a corner are
        /// one): its outer path first, then the paths of its holes. Each path is a closed
        /// PathSegment[] that keeps the dark side on its right in the grid's y-down coordinates.
        /// </summary>
        public static void GetContour(bool[,] pixelGrid, ArrayList pathGroups)
        {
            int w = pixelGrid.GetLength(0), h = pixelGrid.GetLength(1);
            var darkFirst = new List<Point>();
            var lightFirst = new List<Point>();
            var dark = Label(pixelGrid, true, true, darkFirst, new List<int>());
            var light = Label(pixelGrid, false, false, lightFirst, new List<int>());
            var groups = new ArrayList[darkFirst.Count];
            for (int i = 0; i < groups.Length; i++)
            {
                // The first pixel in reading order has light above and to the left: its top edge
                // is on the outer border.
                groups[i] = new ArrayList { ToSegments(Trace(pixelGrid, darkFirst[i].X, darkFirst[i].Y, 1, 0)) };
            }
            // Light regions that reach the picture's edge are background; the others are holes,
            // owned by the dark region left of their first pixel, with their top edge on the border.
            var background = new bool[lightFirst.Count];
            for (int x = 0; x < w; x++)
            {
                MarkBackground(light, x, 0, background);
                MarkBackground(light, x, h - 1, background);
            }
            for (int y = 0; y < h; y++)
            {
                MarkBackground(light, 0, y, background);
                MarkBackground(light, w - 1, y, background);
            }
            for (int j = 0; j < lightFirst.Count; j++)
            {
                if (background[j]) continue;
                Point p = lightFirst[j];
                groups[dark[p.X - 1, p.Y]].Add(ToSegments(Trace(pixelGrid, p.X + 1, p.Y, -1, 0)));
            }
            pathGroups.AddRange(groups);
        }

        private static void MarkBackground(int[,] light, int x, int y, bool[] background)
        {
            if (light[x, y] >= 0) background[light[x, y]] = true;
        }

        private static bool Dark(bool[,] grid, int x, int y)
        {
            return x >= 0 && y >= 0 && x < grid.GetLength(0) && y < grid.GetLength(1) && grid[x, y];
        }

        /// <summary>
        /// Numbers the connected regions of the pixels equal to colour (8-connected when eight is
        /// set, else 4-connected) in reading order; other pixels get -1. Fills each region's first
        /// pixel and size.
        /// </summary>
        private static int[,] Label(bool[,] grid, bool colour, bool eight, List<Point> firsts, List<int> sizes)
        {
            int w = grid.GetLength(0), h = grid.GetLength(1);
            var labels = new int[w, h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    labels[x, y] = grid[x, y] == colour ? int.MaxValue : -1;
                }
            }
            var stack = new Stack<Point>();
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    if (labels[x, y] != int.MaxValue) continue;
                    int region = firsts.Count, size = 0;
                    firsts.Add(new Point(x, y));
                    labels[x, y] = region;
                    stack.Push(new Point(x, y));
                    while (stack.Count > 0)
                    {
                        Point p = stack.Pop();
                        size++;
                        for (int dy = -1; dy <= 1; dy++)
                        {
                            for (int dx = -1; dx <= 1; dx++)
                            {
                                int nx = p.X + dx, ny = p.Y + dy;
                                if ((dx != 0 && dy != 0 && !eight) || nx < 0 || ny < 0 || nx >= w || ny >= h) continue;
                                if (labels[nx, ny] != int.MaxValue) continue;
                                labels[nx, ny] = region;
                                stack.Push(new Point(nx, ny));
                            }
                        }
                    }
                    sizes.Add(size);
                }
            }
            return labels;
        }

        /// <summary>
        /// Follows the pixel edges from corner (x, y) in direction (dx, dy), dark pixels on the
        /// right, until back at the start; returns the corners where the direction changes. Dark
        /// pixels touching at a corner are kept together, as in Label's 8-connected regions.
        /// </summary>
        private static List<Point> Trace(bool[,] grid, int x, int y, int dx, int dy)
        {
            var corners = new List<Point>();
            int sx = x, sy = y, sdx = dx, sdy = dy;
            do
            {
                x += dx;
                y += dy;
                int ndx = dx, ndy = dy;
                if (Dark(grid, x + (dx + dy - 1) / 2, y + (dy - dx - 1) / 2))
                {
                    // The pixel ahead on the left is dark: turn left.
                    ndx = dy;
                    ndy = -dx;
                }
                else if (!Dark(grid, x + (dx - dy - 1) / 2, y + (dy + dx - 1) / 2))
                {
                    // Both pixels ahead are light: turn right.
                    ndx = -dy;
                    ndy = dx;
                }
                if (ndx != dx || ndy != dy) corners.Add(new Point(x, y));
                dx = ndx;
                dy = ndy;
            }
            while (x != sx || y != sy || dx != sdx || dy != sdy);
            return corners;
        }

        /// <summary>
        /// Turns a traced staircase into segments. The outline is first taken through the
        /// midpoints of its straight runs, which lie on the edge the staircase stands for. True
        /// corners are kept where they are: between two runs of two pixels or more, one of them
        /// longer (a two-by-two step is a staircase), or turning the same way as a corner at most
        /// two pixels away (the end of a thin stroke; along a staircase the turns alternate).
        /// That outline is simplified into a polygon; with UseCurveFitting, the polygon's vertices
        /// that turn by more than CornerTolerance split it into runs fitted with cubics.
        /// </summary>
        private static PathSegment[] ToSegments(List<Point> corners)
        {
            int n = corners.Count;
            var outline = new List<Vec>();
            var kept = new List<int>();
            for (int i = n; i < 2 * n; i++)
            {
                int before = Run(corners, i - 1), after = Run(corners, i), turn = Turn(corners, i);
                if (Math.Min(before, after) >= 2 && Math.Max(before, after) >= 3
                    || before <= 2 && Turn(corners, i - 1) == turn || after <= 2 && Turn(corners, i + 1) == turn)
                {
                    kept.Add(outline.Count);
                    outline.Add(new Vec(corners[i % n].X, corners[i % n].Y));
                }
                outline.Add(new Vec((corners[i % n].X + corners[(i + 1) % n].X) / 2.0, (corners[i % n].Y + corners[(i + 1) % n].Y) / 2.0));
            }
            var polygon = Simplify(outline, kept);
            var segments = new List<PathSegment>();
            int m = polygon.Count;
            if (!UseCurveFitting)
            {
                for (int k = 0; k < m; k++)
                {
                    segments.Add(Line(outline[polygon[k]], outline[polygon[(k + 1) % m]]));
                }
                return segments.ToArray();
            }
            var sharp = new List<int>();
            for (int k = 0; k < m; k++)
            {
                Vec u = outline[polygon[k]] - outline[polygon[(k + m - 1) % m]];
                Vec v = outline[polygon[(k + 1) % m]] - outline[polygon[k]];
                if (Math.Abs(Math.Atan2(u.X * v.Y - u.Y * v.X, u * v)) > CornerTolerance) sharp.Add(polygon[k]);
            }
            if (sharp.Count == 0)
            {
                FitRun(outline, polygon[0], polygon[0], true, segments);
            }
            for (int k = 0; k < sharp.Count; k++)
            {
                FitRun(outline, sharp[k], sharp[(k + 1) % sharp.Count], false, segments);
            }
            return segments.ToArray();
        }

        // Length of the run from corner i to the next one.
        private static int Run(List<Point> corners, int i)
        {
            Point a = corners[i % corners.Count], b = corners[(i + 1) % corners.Count];
            return Math.Abs(b.X - a.X) + Math.Abs(b.Y - a.Y);
        }

        // Sense of the turn at corner i: 1 or -1.
        private static int Turn(List<Point> corners, int i)
        {
            int n = corners.Count;
            Point a = corners[(i + n - 1) % n], b = corners[i % n], c = corners[(i + 1) % n];
            return Math.Sign((b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X));
        }

        /// <summary>
        /// Indices of the outline's points kept as polygon vertices, in order: the kept corners,
        /// and the points farther than PolygonTolerance from the chords between them
        /// (Douglas-Peucker).
        /// </summary>
        private static List<int> Simplify(List<Vec> outline, List<int> kept)
        {
            int n = outline.Count;
            var anchors = new List<int>(kept);
            if (anchors.Count < 2)
            {
                int a = anchors.Count == 1 ? anchors[0] : 0, far = a;
                for (int i = 0; i < n; i++)
                {
                    if ((outline[i] - outline[a]).Length > (outline[far] - outline[a]).Length) far = i;
                }
                anchors = new List<int> { Math.Min(a, far), Math.Max(a, far) };
            }
            var polygon = new List<int>();
            for (int k = 0; k < anchors.Count; k++)
            {
                polygon.Add(anchors[k]);
                Reduce(outline, anchors[k], anchors[(k + 1) % anchors.Count], polygon);
            }
            if (polygon.Count >= 3) return polygon;
            polygon.Clear();
            for (int i = 0; i < n; i++) polygon.Add(i);
            return polygon;
        }

        private static void Reduce(List<Vec> outline, int from, int to, List<int> polygon)
        {
            int n = outline.Count, worst = -1;
            double most = PolygonTolerance;
            for (int i = (from + 1) % n; i != to; i = (i + 1) % n)
            {
                double d = Distance(outline[i], outline[from], outline[to]);
                if (d > most)
                {
                    most = d;
                    worst = i;
                }
            }
            if (worst < 0) return;
            Reduce(outline, from, worst, polygon);
            polygon.Add(worst);
            Reduce(outline, worst, to, polygon);
        }

        /// <summary>
        /// Fits the outline from point first to point last (all the way round when they are the
        /// same): a smooth loop with cubics, else from corner to corner with one line when every
        /// point is within Tolerance of the chord, or with cubics.
        /// </summary>
        private static void FitRun(List<Vec> outline, int first, int last, bool smooth, List<PathSegment> segments)
        {
            int n = outline.Count, i = first;
            var points = new List<Vec>();
            do
            {
                // Points at most a pixel apart, so that long edges weigh and are checked as such.
                Vec a = outline[i], b = outline[(i + 1) % n];
                int steps = (int)Math.Ceiling((b - a).Length);
                for (int k = 0; k < steps; k++)
                {
                    points.Add(a + (double)k / steps * (b - a));
                }
                i = (i + 1) % n;
            }
            while (i != last);
            points.Add(outline[last]);
            int end = points.Count - 1;
            if (smooth)
            {
                Vec t = (outline[(first + 1) % n] - outline[(first + n - 1) % n]).Unit;
                FitCubic(points, 0, end, t, -1 * t, segments);
                return;
            }
            bool straight = true;
            for (int k = 1; k < end; k++)
            {
                straight &= Distance(points[k], points[0], points[end]) <= Tolerance;
            }
            if (straight) segments.Add(Line(points[0], points[end]));
            else FitCubic(points, 0, end, (points[1] - points[0]).Unit, (points[end - 1] - points[end]).Unit, segments);
        }

        /// <summary>
        /// Least-squares cubic from points[first] to points[last] leaving along tangent t1 and
        /// arriving against tangent t2, with the points placed by chord length and refined by
        /// Newton steps; split at the worst point while it is farther than Tolerance.
        /// </summary>
        private static void FitCubic(List<Vec> points, int first, int last, Vec t1, Vec t2, List<PathSegment> segments)
        {
            Vec p0 = points[first], p3 = points[last];
            double length = (p3 - p0).Length;
            var u = new double[last - first + 1];
            for (int i = 1; i < u.Length; i++)
            {
                u[i] = u[i - 1] + (points[first + i] - points[first + i - 1]).Length;
            }
            for (int i = 1; i < u.Length; i++)
            {
                u[i] /= u[u.Length - 1];
            }
            var c = new[] { p0, p0 + length / 3 * t1, p3 + length / 3 * t2, p3 };
            int split = (first + last) / 2;
            for (int pass = 0; pass < 4 && last - first > 1; pass++)
            {
                double c11 = 0, c12 = 0, c22 = 0, x1 = 0, x2 = 0;
                for (int i = 0; i < u.Length; i++)
                {
                    double s = u[i], b0 = (1 - s) * (1 - s) * (1 - s), b1 = 3 * s * (1 - s) * (1 - s);
                    double b2 = 3 * s * s * (1 - s), b3 = s * s * s;
                    Vec a1 = b1 * t1, a2 = b2 * t2, rest = points[first + i] - ((b0 + b1) * p0 + (b2 + b3) * p3);
                    c11 += a1 * a1;
                    c12 += a1 * a2;
                    c22 += a2 * a2;
                    x1 += a1 * rest;
                    x2 += a2 * rest;
                }
                double det = c11 * c22 - c12 * c12;
                double alpha1 = det == 0 ? 0 : (x1 * c22 - x2 * c12) / det;
                double alpha2 = det == 0 ? 0 : (c11 * x2 - c12 * x1) / det;
                if (alpha1 <= 1e-6 * length || alpha2 <= 1e-6 * length) alpha1 = alpha2 = length / 3;
                c = new[] { p0, p0 + alpha1 * t1, p3 + alpha2 * t2, p3 };
                double worst = 0;
                for (int i = 1; i < u.Length - 1; i++)
                {
                    double e = (Bezier(c, u[i]) - points[first + i]).Length;
                    if (e > worst)
                    {
                        worst = e;
                        split = first + i;
                    }
                }
                if (worst <= Tolerance) break;
                if (pass == 3)
                {
                    Vec t = (points[split - 1] - points[split + 1]).Unit;
                    FitCubic(points, first, split, t1, t, segments);
                    FitCubic(points, split, last, -1 * t, t2, segments);
                    return;
                }
                for (int i = 1; i < u.Length - 1; i++)
                {
                    // Newton step towards the curve point nearest to the data point.
                    double s = u[i];
                    Vec d1 = 3 * ((1 - s) * (1 - s) * (c[1] - c[0]) + 2 * s * (1 - s) * (c[2] - c[1]) + s * s * (c[3] - c[2]));
                    Vec d2 = 6 * ((1 - s) * (c[2] - 2 * c[1] + c[0]) + s * (c[3] - 2 * c[2] + c[1]));
                    Vec off = Bezier(c, s) - points[first + i];
                    double slope = d1 * d1 + off * d2;
                    if (slope != 0) u[i] = Math.Min(1, Math.Max(0, s - off * d1 / slope));
                }
            }
            segments.Add(new PathSegment(SegmentKind.Cubic, c[0].ToPointF(), c[1].ToPointF(), c[2].ToPointF(), c[3].ToPointF()));
        }

        private static Vec Bezier(Vec[] c, double s)
        {
            double r = 1 - s;
            return r * r * r * c[0] + 3 * s * r * r * c[1] + 3 * s * s * r * c[2] + s * s * s * c[3];
        }

        private static PathSegment Line(Vec a, Vec b)
        {
            // The control points sit at the thirds, so the segment is also a true cubic.
            return new PathSegment(SegmentKind.Line, a.ToPointF(), (a + 1.0 / 3 * (b - a)).ToPointF(), (b + 1.0 / 3 * (a - b)).ToPointF(), b.ToPointF());
        }

        private static double Distance(Vec p, Vec a, Vec b)
        {
            Vec ab = b - a;
            double t = ab * ab == 0 ? 0 : Math.Min(1, Math.Max(0, (p - a) * ab / (ab * ab)));
            return (p - (a + t * ab)).Length;
        }

        private struct Vec
        {
            public readonly double X, Y;

            public Vec(double x, double y)
            {
                X = x;
                Y = y;
            }

            public double Length { get { return Math.Sqrt(X * X + Y * Y); } }

            public Vec Unit { get { double l = Length; return l == 0 ? this : new Vec(X / l, Y / l); } }

            public PointF ToPointF()
            {
                return new PointF((float)X, (float)Y);
            }

            public static Vec operator +(Vec a, Vec b) { return new Vec(a.X + b.X, a.Y + b.Y); }

            public static Vec operator -(Vec a, Vec b) { return new Vec(a.X - b.X, a.Y - b.Y); }

            public static Vec operator *(double k, Vec a) { return new Vec(k * a.X, k * a.Y); }

            public static double operator *(Vec a, Vec b) { return a.X * b.X + a.Y * b.Y; }
        }
    }
}
