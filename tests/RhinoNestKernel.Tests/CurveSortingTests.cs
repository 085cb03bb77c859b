/*
 * Tests for the classes that turn document curves into parts, and for the curve operations applied
 * to those parts. OrganizeCurves takes document ids and groups each closed outline with the holes
 * and open cuts inside it. GroupSorter makes one part from each document group whose members were
 * all passed in. TabsByCurves intersects part outlines with cutting curves and trims pieces out
 * around the crossings. CurveMerger unions overlapping closed curves and closes curves with small
 * gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CurveHelpers;
using Rhino;
using Rhino.Geometry;
using RhinoNestKernel.Curves;
using RhinoNestKernel.Nesting;
using RhinoNestKernel.TabsByCurves;
using Xunit;
using static RhinoNestKernel.Tests.CurveTestData;

namespace RhinoNestKernel.Tests
{
    public class CurveSortingTests
    {
        [Fact]
        public void SortsOutlinesWithTheirHolesAndOpenCurvesIntoParts()
        {
            NewDoc();
            Guid outline = Add(Rect(0, 0, 100, 50)), hole = Add(Circle(20, 25, 10)), cut = Add(Poly(60, 10, 80, 40));
            // The last point lies 0.0005 from the first. The polyline is open, but the gap is
            // small enough for the sorter to accept it as an outline, and it becomes a part of its
            // own.
            Guid other = Add(Poly(200, 0, 250, 0, 250, 50, 200, 0.0005));
            var sorter = new OrganizeCurves(new List<Guid> { outline, hole, cut, other });

            Assert.Equal(CheckCurvesResult.OK, sorter.Sort());
            // Ordering by member count puts the one-curve part first.
            var parts = sorter.Result.OrderBy(p => p.SubObjectsIds.Count).ToArray();
            Assert.Equal(new[] { other }, parts[0].SubObjectsIds);
            Assert.True(parts[0].IsValid());
            // The outline comes first among its part's members. The order of the rest is not
            // fixed, so the full sets are compared after sorting.
            Assert.Equal(outline, parts[1].SubObjectsIds[0]);
            Assert.Equal(new[] { cut, hole, outline }.OrderBy(g => g), parts[1].SubObjectsIds.OrderBy(g => g));
        }

        /// <summary>
        /// The three cases are: a 0.5 gap with an outline elsewhere, which leaves an open curve
        /// outside every outline; a 0.0005 gap alone, which is closed into an outline; and a 0.5
        /// gap alone, which leaves no closed curve at all.
        /// </summary>
        [Theory]
        [InlineData(true, 0.5, CheckCurvesResult.InvalidCurves)]
        [InlineData(false, 0.0005, CheckCurvesResult.OK)]
        [InlineData(false, 0.5, CheckCurvesResult.NoClosedCures)]
        public void OpenCurvesOutsideEveryOutlineOrNoOutlineAtAllAreReported(bool withOutline, double gap, CheckCurvesResult expected)
        {
            NewDoc();
            var ids = new List<Guid> { Add(Poly(0, 0, 10, 0, 10, 10, 0, gap)) };
            if (withOutline)
                ids.Add(Add(Rect(20, 0, 30, 10)));
            var sorter = new OrganizeCurves(ids);

            Assert.Equal(expected, sorter.Sort());
            // Only the refused case lists the open curve as not nested.
            if (expected == CheckCurvesResult.InvalidCurves)
                Assert.Equal(new[] { ids[0] }, sorter.NonNestedCurves);
        }

        [Fact]
        public void EmptyIdListIsRefused()
        {
            // An empty list throws in the constructor, before Sort can run.
            Assert.Throws<ArgumentException>(() => new OrganizeCurves(new List<Guid>()));
        }

        [Fact]
        public void FullySelectedGroupBecomesOnePartAroundItsLargestClosedCurve()
        {
            var doc = NewDoc();
            Guid outline = Add(Rect(0, 0, 100, 50)), hole = Add(Circle(20, 25, 10)), line = Add(Poly(60, 10, 80, 40));
            Guid half = Add(Rect(200, 0, 210, 10)), left = Add(Rect(220, 0, 230, 10));
            // whole holds all three curves of the part. partly holds one curve that is passed in
            // (half) and one that is not (left).
            int whole = doc.Groups.Add(), partly = doc.Groups.Add();
            foreach (var id in new[] { hole, outline, line })
                doc.Groups.AddToGroup(whole, id);
            doc.Groups.AddToGroup(partly, half);
            doc.Groups.AddToGroup(partly, left);
            // left is not passed in, so group partly is not fully selected and gives no part.
            var sorter = new GroupSorter(new[] { hole, outline, line, half });

            Assert.True(sorter.SortGroups());
            var part = Assert.Single(sorter.GroupObjects);
            Assert.True(part.IsGroup);
            // The outline moves to the front as the largest closed curve, and the others keep the
            // order in which they were passed.
            Assert.Equal(new[] { outline, hole, line }, part.SubObjectsIds);
            // UsedGuids holds only the grouped part's members; half is not among them.
            Assert.Equal(new[] { hole, line, outline }.OrderBy(g => g), sorter.UsedGuids.OrderBy(g => g));
        }

        [Fact]
        public void ObjectInTwoGroupsGoesToOnePartOnly()
        {
            var doc = NewDoc();
            Guid shared = Add(Rect(0, 0, 10, 10)), a = Add(Rect(2, 2, 4, 4)), b = Add(Rect(5, 5, 8, 8)), c = Add(Rect(20, 0, 30, 10));
            int large = doc.Groups.Add(), small = doc.Groups.Add();
            foreach (var id in new[] { shared, a, b })
                doc.Groups.AddToGroup(large, id);
            // shared belongs to both groups, and every member of small is also passed in.
            doc.Groups.AddToGroup(small, shared);
            doc.Groups.AddToGroup(small, c);

            var sorter = new GroupSorter(new[] { shared, a, b, c });
            Assert.True(sorter.SortGroups());
            // Only the larger group's part comes out. Because shared already belongs to that part,
            // small gives no second part.
            Assert.Equal(new[] { shared, a, b }, Assert.Single(sorter.GroupObjects).SubObjectsIds);
        }

        [Fact]
        public void GroupWithoutClosedCurveGivesNoPart()
        {
            var doc = NewDoc();
            Guid a = Add(Poly(0, 0, 10, 0)), b = Add(Poly(0, 5, 10, 5));
            int group = doc.Groups.Add();
            doc.Groups.AddToGroup(group, a);
            doc.Groups.AddToGroup(group, b);

            // Two open lines offer no closed curve to build a part around, so SortGroups returns
            // false.
            Assert.False(new GroupSorter(new[] { a, b }).SortGroups());
        }

        [Fact]
        public void TabsCutThePartAroundAndBetweenTheCuts()
        {
            NewDoc();
            var tabs = new TabsByCurves.TabsByCurves();
            // The vertical line at x=50 crosses the rectangle's bottom and top edges.
            tabs.Intersections(new List<Curve> { Rect(0, 0, 100, 50) }, new List<Curve> { Poly(50, -10, 50, 60) });
            // With 5, the gap around each crossing reaches from x=45 to x=55.
            tabs.SetLenghtPoints(5f);

            // GetTrims returns one list for each part.
            var between = Assert.Single(tabs.GetTrims());
            var around = Assert.Single(tabs.GetInternalTrims());
            // Each piece is 140 long. The right piece runs 45 along the bottom from x=55 to 100,
            // 50 up the side, and 45 back to x=55. The left piece mirrors it.
            Assert.Equal(new[] { 140.0, 140.0 }, between.Select(c => Math.Round(c.GetLength(), 6)));
            Near(new Point3d(55, 0, 0), between[0].PointAtStart);
            Near(new Point3d(55, 50, 0), between[0].PointAtEnd);
            Near(new Point3d(45, 50, 0), between[1].PointAtStart);
            Near(new Point3d(45, 0, 0), between[1].PointAtEnd);
            // GetInternalTrims gives the two pieces cut out around the crossings, each 10 long.
            Assert.Equal(new[] { 10.0, 10.0 }, around.Select(c => Math.Round(c.GetLength(), 6)));
        }

        [Fact]
        public void OpenPartGetsNoTabs()
        {
            NewDoc();
            var tabs = new TabsByCurves.TabsByCurves();
            tabs.Intersections(new List<Curve> { Poly(0, 0, 100, 0, 100, 50) }, new List<Curve> { Poly(50, -10, 50, 60) });
            tabs.SetLenghtPoints(5f);

            // The open outline gets an empty list, but there is still one list for the part.
            Assert.Empty(Assert.Single(tabs.GetTrims()));
            Assert.Empty(Assert.Single(tabs.GetInternalTrims()));
        }

        [Fact]
        public void OverlappingOutlinesMergeAndSeparateOnesStayApart()
        {
            NewDoc();
            // The first two squares overlap in a 5 x 5 corner, and the third lies apart from them.
            var merger = new CurveMerger(new[] { Rect(0, 0, 10, 10), Rect(5, 5, 15, 15), Rect(30, 0, 40, 10) });
            merger.MergeCurves();

            Assert.All(merger.MergedCurves, c => Assert.True(c.IsClosed));
            // The union's area is 100 + 100 - 25 = 175, and the separate square keeps its 100.
            Assert.Equal(new[] { 100.0, 175.0 }, merger.MergedCurves.Select(c => Math.Round(Area(c), 6)).OrderBy(a => a));
        }

        [Fact]
        public void CornerTouchOrNoUnionKeepsCurvesApartAndSmallGapsAreClosed()
        {
            NewDoc();
            // The first two squares touch only at (10,10), and the polyline ends 0.005 from its
            // start.
            var merger = new CurveMerger(new[] { Rect(0, 0, 10, 10), Rect(10, 10, 20, 20), Poly(30, 0, 40, 0, 40, 10, 30, 0.005) });
            merger.MergeCurves();

            // Touching at a corner gives no union, so three curves remain, and the nearly closed
            // polyline comes out closed.
            Assert.Equal(3, merger.MergedCurves.Count);
            Assert.All(merger.MergedCurves, c => Assert.True(c.IsClosed));

            // A line crossing an outline twice gives no union: both stay.
            merger = new CurveMerger(new[] { Rect(0, 0, 100, 50), Poly(50, -10, 50, 60) });
            merger.MergeCurves();
            Assert.Equal(new[] { false, true }, merger.MergedCurves.Select(c => c.IsClosed).OrderBy(c => c));
            // The rectangle keeps its area of 100 x 50 = 5000.
            Assert.Equal(5000, Area(merger.MergedCurves.Single(c => c.IsClosed)), 6);
        }
    }
}
