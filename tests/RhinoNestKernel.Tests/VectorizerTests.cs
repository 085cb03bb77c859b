using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using RhinoNestKernel.Raster2Vector;
using Xunit;

namespace RhinoNestKernel.Tests
{
    public class VectorizerTests
    {
        // A white picture with the pixels for which dark(x, y) holds painted black.
        internal static Bitmap Picture(int w, int h, Func<int, int, bool> dark)
        {
            var bmp = new Bitmap(w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    bmp.SetPixel(x, y, dark(x, y) ? Color.Black : Color.White);
            return bmp;
        }

        static bool Box(int x, int y, int left, int top, int size)
        {
            return x >= left && y >= top && x < left + size && y < top + size;
        }

        // Cleaning then GetContour with Raster2Vector's defaults, as Compute calls them.
        static ArrayList Trace(Bitmap bmp, bool fit, double cornerTolerance = 1)
        {
            Vectorizer.CleaningPixel = 2;
            Vectorizer.CornerTolerance = cornerTolerance;
            Vectorizer.Tolerance = 0.2;
            Vectorizer.UseCurveFitting = fit;
            var groups = new ArrayList();
            Vectorizer.GetContour(Vectorizer.Cleaning(bmp, 50), groups);
            return groups;
        }

        static PathSegment[] Path(ArrayList groups, int group, int path)
        {
            var segments = (PathSegment[])((ArrayList)groups[group])[path];
            for (int k = 0; k < segments.Length; k++)
                Assert.Equal(segments[k].EndPoint, segments[(k + 1) % segments.Length].StartPoint);
            return segments;
        }

        static PointF[] Corners(params int[] xy)
        {
            return Enumerable.Range(0, xy.Length / 2).Select(i => new PointF(xy[2 * i], xy[2 * i + 1])).ToArray();
        }

        [Fact]
        public void TracesSquareAndRingAtThePixelCorners()
        {
            var groups = Trace(Picture(60, 40, (x, y) => Box(x, y, 5, 5, 10) || Box(x, y, 25, 5, 20) && !Box(x, y, 30, 10, 10) || x == 50 && y == 30), false);

            Assert.Equal(2, groups.Count);
            Assert.Single((ArrayList)groups[0]);
            Assert.Equal(Corners(15, 5, 15, 15, 5, 15, 5, 5), Path(groups, 0, 0).Select(s => s.StartPoint));
            Assert.Equal(2, ((ArrayList)groups[1]).Count);
            Assert.Equal(Corners(45, 5, 45, 25, 25, 25, 25, 5), Path(groups, 1, 0).Select(s => s.StartPoint));
            Assert.Equal(Corners(30, 10, 30, 20, 40, 20, 40, 10), Path(groups, 1, 1).Select(s => s.StartPoint));
            Assert.All(Path(groups, 1, 1), s => Assert.Equal(Vectorizer.SegmentKind.Line, s.Type));
        }

        [Fact]
        public void FitsCubicsToADisc()
        {
            var disc = Path(Trace(Picture(40, 40, (x, y) => (x - 19.5) * (x - 19.5) + (y - 19.5) * (y - 19.5) < 144), true), 0, 0);

            Assert.All(disc, s =>
            {
                Assert.Equal(Vectorizer.SegmentKind.Cubic, s.Type);
                // the curve's midpoint, (P0 + 3 P1 + 3 P2 + P3) / 8, lies on the circle's outline
                double x = (s.StartPoint.X + 3 * s.MidPoint1.X + 3 * s.MidPoint2.X + s.EndPoint.X) / 8 - 20;
                double y = (s.StartPoint.Y + 3 * s.MidPoint1.Y + 3 * s.MidPoint2.Y + s.EndPoint.Y) / 8 - 20;
                Assert.InRange(Math.Sqrt(x * x + y * y), 11.5, 12.5);
            });
        }

        [Fact]
        public void BlankOrSpeckledPictureGivesNoRegion()
        {
            var groups = Trace(Picture(20, 20, (x, y) => x == 3 && y == 3 || x == 9 && y == 9), true);

            Assert.Empty(groups);
        }
    }
}
