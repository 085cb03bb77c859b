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

        [Theory]
        [InlineData(0, 1, 1)] // squares touching at a corner are one region
        [InlineData(1, 1, 1)] // light reaching the picture's edge through a gap is no hole
        [InlineData(2, 1, 2)] // light touching the outside only at a corner is a hole
        [InlineData(3, 2, 2)] // an island in a hole is a region of its own
        public void GroupsRegionsAndHoles(int picture, int regions, int paths)
        {
            Func<int, int, bool>[] pictures =
            {
                (x, y) => Box(x, y, 2, 2, 3) || Box(x, y, 5, 5, 3),
                (x, y) => Box(x, y, 2, 2, 10) && !Box(x, y, 3, 3, 8) && !(x == 7 && y == 2),
                (x, y) => Box(x, y, 2, 2, 10) && !Box(x, y, 3, 3, 8) && !(x == 2 && y == 2),
                (x, y) => Box(x, y, 2, 2, 10) && !Box(x, y, 3, 3, 8) || Box(x, y, 6, 6, 2),
            };
            var groups = Trace(Picture(15, 15, pictures[picture]), false);

            Assert.Equal(regions, groups.Count);
            Assert.Equal(paths, ((ArrayList)groups[0]).Count);
        }

        [Theory]
        [InlineData(0xFF666666, 50, 1, true)] // 40 % grey is dark below 50 %
        [InlineData(0x00000000, 50, 1, false)] // transparent counts as white
        [InlineData(0xFF000000, 50, 3, false)] // a diagonal pair is a two-pixel region, a speck below 3
        public void CleaningThresholdsAndDropsSpecks(uint argb, int smoothFactor, int cleaningPixel, bool dark)
        {
            var bmp = Picture(4, 4, (x, y) => false);
            bmp.SetPixel(1, 1, Color.FromArgb((int)argb));
            bmp.SetPixel(2, 2, Color.FromArgb((int)argb));
            Vectorizer.CleaningPixel = cleaningPixel;

            var grid = Vectorizer.Cleaning(bmp, smoothFactor);

            Assert.Equal(dark ? 2 : 0, grid.Cast<bool>().Count(d => d));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)] // a right angle turns by less than 2 radians
        public void CornerToleranceKeepsOrRoundsSquareCorners(double cornerTolerance, bool corners)
        {
            var square = Path(Trace(Picture(20, 20, (x, y) => Box(x, y, 5, 5, 10)), true, cornerTolerance), 0, 0);

            Assert.All(square, s => Assert.Equal(corners ? Vectorizer.SegmentKind.Line : Vectorizer.SegmentKind.Cubic, s.Type));
            if (corners)
                Assert.Equal(Corners(15, 5, 15, 15, 5, 15, 5, 5), square.Select(s => s.StartPoint));
        }
    }
}
