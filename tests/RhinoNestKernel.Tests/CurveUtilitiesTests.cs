/*
 * Tests for the CurveUtilities helpers. They cover finding the outer curve and nesting depths,
 * laying a curve into world XY, joining open curves, and bridging two outlines. They also cover
 * cutting gaps around a point, offsetting, validating a curve for offset, and grouping enclosed
 * objects. Most checks compare areas or lengths rounded to six places, so every expected value
 * comes from simple rectangle arithmetic. The last test collects the inputs each helper refuses.
 */
using System;
using System.Linq;
using CurveHelpers;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;
using static RhinoNestKernel.Tests.CurveTestData;

namespace RhinoNestKernel.Tests
{
    public class CurveUtilitiesTests
    {
        [Fact]
        public void NestingDepthsAndTheSingleOuterCurveAreFound()
        {
            NewDoc();
            // The curves nest three deep: the island lies inside the circle, which lies inside the
            // outer square.
            Curve outer = Rect(0, 0, 100, 100), hole = Circle(50, 50, 30), island = Rect(40, 40, 60, 60);

            // The curves are passed in mixed order, and the 100 x 100 outer square is still found.
            Assert.True(CurveUtilities.SingleOuterCurve(new[] { hole, outer, island }, out Curve found));
            Assert.Equal(10000, Area(found), 6);
            var depths = CurveUtilities.GroupCurvesByNestingDepth(new[] { island, outer, hole });
            // Depth 0 holds only the outer square, depth 1 only the circle, and depth 2 only the
            // island.
            Assert.Equal(new[] { outer, hole, island }, new[] { 0, 1, 2 }.Select(d => Assert.Single(depths[d])));
        }

        [Fact]
        public void PlanarCurveByIdIsLaidIntoWorldXY()
        {
            NewDoc();
            // The points differ in z, yet the returned curve must lie in world XY.
            Guid id = Add(new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 5), new Point3d(10, 10, 0), new Point3d(0, 10, 3) }));

            var curve = CurveUtilities.GetPlanarCurveById(id);
            Assert.True(curve.IsInPlane(Plane.WorldXY, 1e-12));
            // An id that is not in the document gives null.
            Assert.Null(CurveUtilities.GetPlanarCurveById(Guid.NewGuid()));
        }

        [Fact]
        public void TwoOpenCurvesAreClosedIntoOneLoop()
        {
            NewDoc();
            // The bottom edge runs 0 to 10 at y=0 and the top edge runs back 10 to 0 at y=5, so
            // the joined loop covers 10 x 5 = 50.
            Assert.True(CurveUtilities.JoinTwoOpenCurves(Poly(0, 0, 10, 0), Poly(10, 5, 0, 5), out Curve joined));
            Assert.True(joined.IsClosed);
            Assert.Equal(50, Area(joined), 6);
        }

        [Fact]
        public void BridgeJoinsTwoOutlinesIntoOneClosedCurve()
        {
            NewDoc();
            Curve a = Rect(0, 0, 10, 10), b = Rect(20, 0, 30, 10);

            // The bridge at (20,5) with width 2 joins the squares through a strip 10 long and 2
            // high. The area is 100 + 100 + 20 = 220, built from bridge pieces 0 and 2.
            Assert.True(CurveUtilities.BuildGapBridgeCurves(a, b, new Point3d(20, 5, 0), 2, out Curve[] bridge));
            var joined = CurveUtilities.JoinFourCurveEnds(a, b, bridge[0], bridge[2]);
            Assert.True(joined.IsClosed);
            Assert.Equal(220, Area(joined), 6);
            // The point (11,5) lies 1 from a's right edge. A gap of 2 cuts a 2-long piece out of
            // the 40 perimeter, which leaves 38.
            Assert.True(CurveUtilities.SplitCurveAroundPoint(a, new Point3d(11, 5, 0), 2, out Curve[] pieces));
            Assert.Equal(new[] { 2.0, 38.0 }, pieces.Select(p => Math.Round(p.GetLength(), 6)));
        }

        /// <summary>
        /// The two cases put the point beyond either end of the 100-long line.
        /// </summary>
        [Theory]
        [InlineData(-5)]
        [InlineData(105)]
        public void GapAtAnEndOfAnOpenCurveIsCutShort(double x)
        {
            NewDoc();
            Assert.True(CurveUtilities.SplitCurveAroundPoint(Poly(0, 0, 100, 0), new Point3d(x, 0, 0), 10, out Curve[] pieces));
            // In both cases the line splits into a 10-long piece at the near end and the remaining
            // 90.
            Assert.Equal(new[] { 10.0, 90.0 }, pieces.Select(p => Math.Round(p.GetLength(), 6)));
        }

        [Fact]
        public void GapIsMeasuredAlongTheLengthOfAScaledCurve()
        {
            NewDoc();
            // Scaling keeps the curve's domain, so its parameters are no longer lengths.
            var scaled = Poly(0, 0, 10, 0);
            scaled.Transform(Transform.Scale(Point3d.Origin, 10));
            Assert.True(CurveUtilities.SplitCurveAroundPoint(scaled, new Point3d(80, 0, 0), 10, out Curve[] pieces));
            // The scaled line is 100 long. A gap of 10 around x=80 runs from 75 to 85 and leaves
            // 75 before and 15 after, with the gap piece returned first.
            Assert.Equal(new[] { 10.0, 75.0, 15.0 }, pieces.Select(p => Math.Round(p.GetLength(), 6)));
        }

        [Fact]
        public void OutlineIsOffsetToBothSides()
        {
            NewDoc();
            var outline = Rect(0, 0, 10, 10);

            Assert.True(CurveUtilities.ValidateCurveForOffset(outline, out var validation, false));
            // Offsetting by 1 to each side gives 12 x 12 = 144 outside and 8 x 8 = 64 inside.
            Assert.True(CurveUtilities.OffsetCurveBothSides(outline, 1, 1, 0.001, CurveOffsetCornerStyle.Sharp, out Curve[] outside, out Curve[] inside));
            Assert.Equal(144, Area(Assert.Single(outside)), 6);
            Assert.Equal(64, Area(Assert.Single(inside)), 6);
        }

        [Theory]
        [InlineData("Null")]
        [InlineData("NotClosed")]
        [InlineData("NotInPlane")]
        public void CurveUnfitForOffsetIsNamed(string expected)
        {
            NewDoc();
            // Each case builds input that fails the named check: no curve, an open polyline, or a
            // closed rectangle.
            var curve = expected == "Null" ? null : expected == "NotClosed" ? Poly(0, 0, 10, 0, 10, 10) : Rect(0, 0, 10, 10);
            // Lifting the curve to z=1 takes it out of world XY. The null case skips the move.
            curve?.Translate(new Vector3d(0, 0, 1));

            Assert.False(CurveUtilities.ValidateCurveForOffset(curve, out var validation, false));
            // The name of the validation value equals the case name.
            Assert.Equal(expected, validation.ToString());
        }

        [Fact]
        public void ObjectsInsideAnOutlineJoinItsGroup()
        {
            var doc = NewDoc();
            Guid outline = Add(Rect(0, 0, 100, 100)), line = Add(Poly(10, 10, 90, 10)), circle = Add(Circle(50, 50, 10));
            Guid outside = Add(Poly(110, 0, 120, 0));
            int group = doc.Groups.Add();
            // Only the outline is in the group at the start.
            doc.Groups.AddToGroup(group, outline);

            Assert.True(CurveUtilities.GroupEnclosedObjects(new[] { outline, line, circle, outside }.Select(id => new ObjRef(id)).ToArray()));
            // The line and circle inside the outline join its group, while the line from x=110 to
            // 120 stays out.
            Assert.Equal(new[] { outline, line, circle }.OrderBy(g => g), doc.Objects.FindByGroup(group).Select(o => o.Id).OrderBy(g => g));
        }

        [Fact]
        public void HelpersRefuseInputTheyCannotUse()
        {
            NewDoc();
            // Two squares side by side have no single outer curve, and the out value is set to
            // null.
            Assert.False(CurveUtilities.SingleOuterCurve(new[] { Rect(0, 0, 1, 1), Rect(2, 0, 3, 1) }, out Curve outer));
            Assert.Null(outer);
            // A closed curve cannot be joined as one of two open curves.
            Assert.False(CurveUtilities.JoinTwoOpenCurves(Rect(0, 0, 1, 1), Poly(0, 2, 1, 2), out Curve joined));
            // A gap width of 0 makes the split fail.
            Assert.False(CurveUtilities.SplitCurveAroundPoint(Rect(0, 0, 1, 1), Point3d.Origin, 0, out Curve[] pieces));
            // A null second curve gives a null join.
            Assert.Null(CurveUtilities.JoinFourCurveEnds(Rect(0, 0, 1, 1), null, Poly(0, 0, 1, 0), Poly(0, 1, 1, 1)));
            // A null array of object references gives false.
            Assert.False(CurveUtilities.GroupEnclosedObjects(null));
        }
    }
}
