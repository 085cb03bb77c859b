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
        /// <summary>
        /// The shape of a PathSegment.
        /// </summary>
        public enum SegmentKind
        {
            /// <summary>
            /// A straight line, its control points at the thirds.
            /// </summary>
            Line,

            /// <summary>
            /// A cubic Bézier.
            /// </summary>
            Cubic,
        }

        /// <summary>
        /// Half a pixel, the uncertainty of a staircase: how far a polygon edge may pass from the
        /// midpoints of the pixel-edge runs it replaces.
        /// </summary>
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

        /// <summary>
        /// Fit cubics to the smooth runs of each polygon; when false, the polygon's edges are lines.
        /// </summary>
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
            int width = bitmap.Width;
            int height = bitmap.Height;
            var argb = new int[width * height];
            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(bitmapData.Scan0 + y * bitmapData.Stride, argb, y * width, width);
                }
            }
            finally
            {
                bitmap.UnlockBits(bitmapData);
            }
            var grid = new bool[width, height];
            double level = 255.0 * smoothFactor / 100;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var colour = Color.FromArgb(argb[y * width + x]);
                    double alpha = colour.A / 255.0;
                    double grey = (0.299 * colour.R + 0.587 * colour.G + 0.114 * colour.B) * alpha + 255 * (1 - alpha);
                    grid[x, y] = grey < level;
                }
            }
            var sizes = new List<int>();
            var regions = Label(grid, true, true, new List<Point>(), sizes);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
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
            int width = pixelGrid.GetLength(0);
            int height = pixelGrid.GetLength(1);
            var darkFirstPixels = new List<Point>();
            var lightFirstPixels = new List<Point>();
            var darkRegions = Label(pixelGrid, true, true, darkFirstPixels, new List<int>());
            var lightRegions = Label(pixelGrid, false, false, lightFirstPixels, new List<int>());
            var groups = new ArrayList[darkFirstPixels.Count];
            for (int i = 0; i < groups.Length; i++)
            {
                // The first pixel in reading order has light above and to the left: its top edge
                // is on the outer border.
                groups[i] = new ArrayList { ToSegments(Trace(pixelGrid, darkFirstPixels[i].X, darkFirstPixels[i].Y, 1, 0)) };
            }
            // Light regions that reach the picture's edge are background; the others are holes,
            // owned by the dark region left of their first pixel, with their top edge on the border.
            var background = new bool[lightFirstPixels.Count];
            for (int x = 0; x < width; x++)
            {
                MarkBackground(lightRegions, x, 0, background);
                MarkBackground(lightRegions, x, height - 1, background);
            }
            for (int y = 0; y < height; y++)
            {
                MarkBackground(lightRegions, 0, y, background);
                MarkBackground(lightRegions, width - 1, y, background);
            }
            for (int j = 0; j < lightFirstPixels.Count; j++)
            {
                if (background[j]) continue;
                Point holePixel = lightFirstPixels[j];
                groups[darkRegions[holePixel.X - 1, holePixel.Y]].Add(ToSegments(Trace(pixelGrid, holePixel.X + 1, holePixel.Y, -1, 0)));
            }
            pathGroups.AddRange(groups);
        }

        /// <summary>
        /// Marks as background the light region that holds pixel (x, y), if the pixel is light.
        /// </summary>
        private static void MarkBackground(int[,] lightRegions, int x, int y, bool[] background)
        {
            if (lightRegions[x, y] >= 0) background[lightRegions[x, y]] = true;
        }

        /// <summary>
        /// Whether pixel (x, y) is inside the grid and dark.
        /// </summary>
        private static bool Dark(bool[,] grid, int x, int y)
        {
            return x >= 0 && y >= 0 && x < grid.GetLength(0) && y < grid.GetLength(1) && grid[x, y];
        }

        /// <summary>
        /// Numbers the connected regions of the pixels equal to colour (8-connected when
        /// eightConnected, else 4-connected) in reading order; other pixels get -1. Fills each
        /// region's first pixel and size.
        /// </summary>
        private static int[,] Label(bool[,] grid, bool colour, bool eightConnected, List<Point> firstPixels, List<int> sizes)
        {
            int width = grid.GetLength(0);
            int height = grid.GetLength(1);
            var labels = new int[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    labels[x, y] = grid[x, y] == colour ? int.MaxValue : -1;
                }
            }
            var stack = new Stack<Point>();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (labels[x, y] != int.MaxValue) continue;
                    int region = firstPixels.Count;
                    int size = 0;
                    firstPixels.Add(new Point(x, y));
                    labels[x, y] = region;
                    stack.Push(new Point(x, y));
                    while (stack.Count > 0)
                    {
                        Point pixel = stack.Pop();
                        size++;
                        for (int offsetY = -1; offsetY <= 1; offsetY++)
                        {
                            for (int offsetX = -1; offsetX <= 1; offsetX++)
                            {
                                int neighbourX = pixel.X + offsetX;
                                int neighbourY = pixel.Y + offsetY;
                                if ((offsetX != 0 && offsetY != 0 && !eightConnected) || neighbourX < 0 || neighbourY < 0 || neighbourX >= width || neighbourY >= height) continue;
                                if (labels[neighbourX, neighbourY] != int.MaxValue) continue;
                                labels[neighbourX, neighbourY] = region;
                                stack.Push(new Point(neighbourX, neighbourY));
                            }
                        }
                    }
                    sizes.Add(size);
                }
            }
            return labels;
        }

        /// <summary>
        /// Follows the pixel edges from corner (x, y) in direction (directionX, directionY), dark
        /// pixels on the right, until back at the start; returns the corners where the direction
        /// changes. Dark pixels touching at a corner are kept together, as in Label's 8-connected
        /// regions.
        /// </summary>
        private static List<Point> Trace(bool[,] grid, int x, int y, int directionX, int directionY)
        {
            var corners = new List<Point>();
            int startX = x;
            int startY = y;
            int startDirectionX = directionX;
            int startDirectionY = directionY;
            do
            {
                x += directionX;
                y += directionY;
                int nextDirectionX = directionX;
                int nextDirectionY = directionY;
                if (Dark(grid, x + (directionX + directionY - 1) / 2, y + (directionY - directionX - 1) / 2))
                {
                    // The pixel ahead on the left is dark: turn left.
                    nextDirectionX = directionY;
                    nextDirectionY = -directionX;
                }
                else if (!Dark(grid, x + (directionX - directionY - 1) / 2, y + (directionY + directionX - 1) / 2))
                {
                    // Both pixels ahead are light: turn right.
                    nextDirectionX = -directionY;
                    nextDirectionY = directionX;
                }
                if (nextDirectionX != directionX || nextDirectionY != directionY) corners.Add(new Point(x, y));
                directionX = nextDirectionX;
                directionY = nextDirectionY;
            }
            while (x != startX || y != startY || directionX != startDirectionX || directionY != startDirectionY);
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
            int cornerCount = corners.Count;
            var outline = new List<Vec>();
            var kept = new List<int>();
            for (int i = cornerCount; i < 2 * cornerCount; i++)
            {
                int before = Run(corners, i - 1);
                int after = Run(corners, i);
                int turn = Turn(corners, i);
                if ((Math.Min(before, after) >= 2 && Math.Max(before, after) >= 3)
                    || (before <= 2 && Turn(corners, i - 1) == turn) || (after <= 2 && Turn(corners, i + 1) == turn))
                {
                    kept.Add(outline.Count);
                    outline.Add(new Vec(corners[i % cornerCount].X, corners[i % cornerCount].Y));
                }
                outline.Add(new Vec((corners[i % cornerCount].X + corners[(i + 1) % cornerCount].X) / 2.0, (corners[i % cornerCount].Y + corners[(i + 1) % cornerCount].Y) / 2.0));
            }
            var polygon = Simplify(outline, kept);
            var segments = new List<PathSegment>();
            int vertexCount = polygon.Count;
            if (!UseCurveFitting)
            {
                for (int k = 0; k < vertexCount; k++)
                {
                    segments.Add(Line(outline[polygon[k]], outline[polygon[(k + 1) % vertexCount]]));
                }
                return segments.ToArray();
            }
            var sharp = new List<int>();
            for (int k = 0; k < vertexCount; k++)
            {
                Vec incoming = outline[polygon[k]] - outline[polygon[(k + vertexCount - 1) % vertexCount]];
                Vec outgoing = outline[polygon[(k + 1) % vertexCount]] - outline[polygon[k]];
                if (Math.Abs(Math.Atan2(incoming.X * outgoing.Y - incoming.Y * outgoing.X, incoming * outgoing)) > CornerTolerance) sharp.Add(polygon[k]);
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

        /// <summary>
        /// Length of the run from the given corner to the next one.
        /// </summary>
        private static int Run(List<Point> corners, int corner)
        {
            Point start = corners[corner % corners.Count];
            Point end = corners[(corner + 1) % corners.Count];
            return Math.Abs(end.X - start.X) + Math.Abs(end.Y - start.Y);
        }

        /// <summary>
        /// Sense of the turn at the given corner: 1 or -1.
        /// </summary>
        private static int Turn(List<Point> corners, int corner)
        {
            int cornerCount = corners.Count;
            Point previous = corners[(corner + cornerCount - 1) % cornerCount];
            Point current = corners[corner % cornerCount];
            Point next = corners[(corner + 1) % cornerCount];
            return Math.Sign((current.X - previous.X) * (next.Y - current.Y) - (current.Y - previous.Y) * (next.X - current.X));
        }

        /// <summary>
        /// Indices of the outline's points kept as polygon vertices, in order: the kept corners,
        /// and the points farther than PolygonTolerance from the chords between them
        /// (Douglas-Peucker).
        /// </summary>
        private static List<int> Simplify(List<Vec> outline, List<int> kept)
        {
            int pointCount = outline.Count;
            var anchors = new List<int>(kept);
            if (anchors.Count < 2)
            {
                int start = anchors.Count == 1 ? anchors[0] : 0;
                int farthest = start;
                for (int i = 0; i < pointCount; i++)
                {
                    if ((outline[i] - outline[start]).Length > (outline[farthest] - outline[start]).Length) farthest = i;
                }
                anchors = new List<int> { Math.Min(start, farthest), Math.Max(start, farthest) };
            }
            var polygon = new List<int>();
            for (int k = 0; k < anchors.Count; k++)
            {
                polygon.Add(anchors[k]);
                Reduce(outline, anchors[k], anchors[(k + 1) % anchors.Count], polygon);
            }
            if (polygon.Count >= 3) return polygon;
            polygon.Clear();
            for (int i = 0; i < pointCount; i++) polygon.Add(i);
            return polygon;
        }

        /// <summary>
        /// Adds to polygon, in order, the points strictly between from and to that lie farther
        /// than PolygonTolerance from the chord, splitting at the farthest one.
        /// </summary>
        private static void Reduce(List<Vec> outline, int from, int to, List<int> polygon)
        {
            int pointCount = outline.Count;
            int worst = -1;
            double worstDistance = PolygonTolerance;
            for (int i = (from + 1) % pointCount; i != to; i = (i + 1) % pointCount)
            {
                double distance = Distance(outline[i], outline[from], outline[to]);
                if (distance > worstDistance)
                {
                    worstDistance = distance;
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
            int pointCount = outline.Count;
            int current = first;
            var points = new List<Vec>();
            do
            {
                // Points at most a pixel apart, so that long edges weigh and are checked as such.
                Vec edgeStart = outline[current];
                Vec edgeEnd = outline[(current + 1) % pointCount];
                int steps = (int)Math.Ceiling((edgeEnd - edgeStart).Length);
                for (int k = 0; k < steps; k++)
                {
                    points.Add(edgeStart + (double)k / steps * (edgeEnd - edgeStart));
                }
                current = (current + 1) % pointCount;
            }
            while (current != last);
            points.Add(outline[last]);
            int end = points.Count - 1;
            if (smooth)
            {
                Vec tangent = (outline[(first + 1) % pointCount] - outline[(first + pointCount - 1) % pointCount]).Unit;
                FitCubic(points, 0, end, tangent, -1 * tangent, segments);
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
        /// Least-squares cubic from points[first] to points[last] leaving along startTangent and
        /// arriving against endTangent, with the points placed by chord length and refined by
        /// Newton steps; split at the worst point while it is farther than Tolerance.
        /// </summary>
        private static void FitCubic(List<Vec> points, int first, int last, Vec startTangent, Vec endTangent, List<PathSegment> segments)
        {
            Vec startPoint = points[first];
            Vec endPoint = points[last];
            double length = (endPoint - startPoint).Length;
            var parameters = new double[last - first + 1];
            for (int i = 1; i < parameters.Length; i++)
            {
                parameters[i] = parameters[i - 1] + (points[first + i] - points[first + i - 1]).Length;
            }
            for (int i = 1; i < parameters.Length; i++)
            {
                parameters[i] /= parameters[parameters.Length - 1];
            }
            var controlPoints = new[] { startPoint, startPoint + length / 3 * startTangent, endPoint + length / 3 * endTangent, endPoint };
            int split = (first + last) / 2;
            for (int pass = 0; pass < 4 && last - first > 1; pass++)
            {
                // Normal equations for the two tangent lengths: matrix and right-hand side.
                double matrix11 = 0;
                double matrix12 = 0;
                double matrix22 = 0;
                double right1 = 0;
                double right2 = 0;
                for (int i = 0; i < parameters.Length; i++)
                {
                    double parameter = parameters[i];
                    double basis0 = (1 - parameter) * (1 - parameter) * (1 - parameter);
                    double basis1 = 3 * parameter * (1 - parameter) * (1 - parameter);
                    double basis2 = 3 * parameter * parameter * (1 - parameter);
                    double basis3 = parameter * parameter * parameter;
                    Vec startPull = basis1 * startTangent;
                    Vec endPull = basis2 * endTangent;
                    Vec residual = points[first + i] - ((basis0 + basis1) * startPoint + (basis2 + basis3) * endPoint);
                    matrix11 += startPull * startPull;
                    matrix12 += startPull * endPull;
                    matrix22 += endPull * endPull;
                    right1 += startPull * residual;
                    right2 += endPull * residual;
                }
                double determinant = matrix11 * matrix22 - matrix12 * matrix12;
                double startLength = determinant == 0 ? 0 : (right1 * matrix22 - right2 * matrix12) / determinant;
                double endLength = determinant == 0 ? 0 : (matrix11 * right2 - matrix12 * right1) / determinant;
                if (startLength <= 1e-6 * length || endLength <= 1e-6 * length)
                {
                    startLength = length / 3;
                    endLength = length / 3;
                }
                controlPoints = new[] { startPoint, startPoint + startLength * startTangent, endPoint + endLength * endTangent, endPoint };
                double worst = 0;
                for (int i = 1; i < parameters.Length - 1; i++)
                {
                    double error = (Bezier(controlPoints, parameters[i]) - points[first + i]).Length;
                    if (error > worst)
                    {
                        worst = error;
                        split = first + i;
                    }
                }
                if (worst <= Tolerance) break;
                if (pass == 3)
                {
                    Vec splitTangent = (points[split - 1] - points[split + 1]).Unit;
                    FitCubic(points, first, split, startTangent, splitTangent, segments);
                    FitCubic(points, split, last, -1 * splitTangent, endTangent, segments);
                    return;
                }
                for (int i = 1; i < parameters.Length - 1; i++)
                {
                    // Newton step towards the curve point nearest to the data point.
                    double parameter = parameters[i];
                    Vec firstDerivative = 3 * ((1 - parameter) * (1 - parameter) * (controlPoints[1] - controlPoints[0]) + 2 * parameter * (1 - parameter) * (controlPoints[2] - controlPoints[1]) + parameter * parameter * (controlPoints[3] - controlPoints[2]));
                    Vec secondDerivative = 6 * ((1 - parameter) * (controlPoints[2] - 2 * controlPoints[1] + controlPoints[0]) + parameter * (controlPoints[3] - 2 * controlPoints[2] + controlPoints[1]));
                    Vec offset = Bezier(controlPoints, parameter) - points[first + i];
                    double slope = firstDerivative * firstDerivative + offset * secondDerivative;
                    if (slope != 0) parameters[i] = Math.Min(1, Math.Max(0, parameter - offset * firstDerivative / slope));
                }
            }
            segments.Add(new PathSegment(SegmentKind.Cubic, controlPoints[0].ToPointF(), controlPoints[1].ToPointF(), controlPoints[2].ToPointF(), controlPoints[3].ToPointF()));
        }

        /// <summary>
        /// The point at the given parameter of the cubic with these four control points.
        /// </summary>
        private static Vec Bezier(Vec[] controlPoints, double parameter)
        {
            double remainder = 1 - parameter;
            return remainder * remainder * remainder * controlPoints[0] + 3 * parameter * remainder * remainder * controlPoints[1] + 3 * parameter * parameter * remainder * controlPoints[2] + parameter * parameter * parameter * controlPoints[3];
        }

        /// <summary>
        /// A line segment whose control points sit at the thirds, so it is also a true cubic.
        /// </summary>
        private static PathSegment Line(Vec start, Vec end)
        {
            return new PathSegment(SegmentKind.Line, start.ToPointF(), (start + 1.0 / 3 * (end - start)).ToPointF(), (end + 1.0 / 3 * (start - end)).ToPointF(), end.ToPointF());
        }

        /// <summary>
        /// Distance from point to the segment from start to end.
        /// </summary>
        private static double Distance(Vec point, Vec start, Vec end)
        {
            Vec chord = end - start;
            double along = chord * chord == 0 ? 0 : Math.Min(1, Math.Max(0, (point - start) * chord / (chord * chord)));
            return (point - (start + along * chord)).Length;
        }

        /// <summary>
        /// A point or a vector in the grid's pixel coordinates; * between two is the dot product.
        /// </summary>
        private struct Vec
        {
            /// <summary>
            /// Column coordinate.
            /// </summary>
            public readonly double X;

            /// <summary>
            /// Row coordinate, downwards.
            /// </summary>
            public readonly double Y;

            /// <summary>
            /// The vector (x, y).
            /// </summary>
            public Vec(double x, double y)
            {
                X = x;
                Y = y;
            }

            /// <summary>
            /// Euclidean length.
            /// </summary>
            public double Length { get { return Math.Sqrt(X * X + Y * Y); } }

            /// <summary>
            /// The vector scaled to length 1; the zero vector stays as it is.
            /// </summary>
            public Vec Unit
            {
                get
                {
                    double length = Length;
                    return length == 0 ? this : new Vec(X / length, Y / length);
                }
            }

            /// <summary>
            /// The point in single precision.
            /// </summary>
            public PointF ToPointF()
            {
                return new PointF((float)X, (float)Y);
            }

            /// <summary>
            /// Sum of two vectors.
            /// </summary>
            public static Vec operator +(Vec left, Vec right) { return new Vec(left.X + right.X, left.Y + right.Y); }

            /// <summary>
            /// Difference of two vectors.
            /// </summary>
            public static Vec operator -(Vec left, Vec right) { return new Vec(left.X - right.X, left.Y - right.Y); }

            /// <summary>
            /// The vector scaled by factor.
            /// </summary>
            public static Vec operator *(double factor, Vec vector) { return new Vec(factor * vector.X, factor * vector.Y); }

            /// <summary>
            /// Dot product.
            /// </summary>
            public static double operator *(Vec left, Vec right) { return left.X * right.X + left.Y * right.Y; }
        }
    }
}
