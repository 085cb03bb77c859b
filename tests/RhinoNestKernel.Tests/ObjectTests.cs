using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CurveHelpers;
using Rhino;
using Rhino.Geometry;
using RhinoNestKernel.Curves;
using RhinoNestKernel.Nesting;
using Xunit;
using static RhinoNestKernel.Tests.CurveTestData;

namespace RhinoNestKernel.Tests
{
    public class ObjectTests
    {
        public ObjectTests()
        {
            NewDoc();
        }

        internal static Mesh LMesh()
        {
            return Mesh.CreateFromClosedPolyline(new Polyline(new[] { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 1, 0), new Point3d(1, 1, 0), new Point3d(1, 2, 0), new Point3d(0, 2, 0), new Point3d(0, 0, 0) }));
        }

        internal static void AssertBox(BoundingBox box, double x0, double y0, double x1, double y1, double tolerance = 1e-6)
        {
            Assert.Equal(x0, box.Min.X, tolerance);
            Assert.Equal(y0, box.Min.Y, tolerance);
            Assert.Equal(x1, box.Max.X, tolerance);
            Assert.Equal(y1, box.Max.Y, tolerance);
        }

        private static GeometryBase Make(string kind)
        {
            switch (kind)
            {
                case "box": return Brep.CreateFromBox(new BoundingBox(0, 0, 0, 10, 20, 5));
                case "extrusion": return Extrusion.Create(Rect(0, 0, 4, 3), 2, true);
                case "surface": return new PlaneSurface(Plane.WorldXY, new Interval(0, 4), new Interval(0, 3));
                case "mesh": return LMesh();
                case "hatch": return Hatch.Create(new[] { Rect(0, 0, 6, 6), Rect(2, 2, 4, 4) }, 0, 0, 1, 0.001)[0];
                case "point": return new Point(new Point3d(5, 5, 0));
                default: return new PointCloud(new[] { new Point3d(1, 1, 0) });
            }
        }

        [Theory]
        [InlineData("box", 1, 0, 0, 10, 20)]
        [InlineData("extrusion", 1, 0, 0, 4, 3)]
        [InlineData("surface", 1, 0, 0, 4, 3)]
        [InlineData("mesh", 1, 0, 0, 2, 2)]
        [InlineData("hatch", 2, 0, 0, 6, 6)]
        [InlineData("point", 1, 4, 4, 6, 6)]
        public void ObjectsExplodeToTheirOutlines(string kind, int count, double x0, double y0, double x1, double y1)
        {
            Assert.True(CurveUtilities.ExplodeToCurves(Make(kind), out var curves));
            Assert.Equal(count, curves.Count);
            Assert.All(curves, c => Assert.True(c.IsClosed));
            Assert.True(CurveUtilities.GeometryToSingleCurve(Make(kind), out var outer, out _));
            AssertBox(outer.GetBoundingBox(true), x0, y0, x1, y1);
        }

        [Fact]
        public void ObjectsGiveNoOutlineWhenUnsupported()
        {
            Assert.False(CurveUtilities.ExplodeToCurves(null, out _));
            Assert.False(CurveUtilities.ExplodeToCurves(Make("cloud"), out var curves));
            Assert.Null(curves);
            Assert.False(CurveUtilities.GeometryToSingleCurve(Make("cloud"), out var curve, out _));
            Assert.Null(curve);
        }

        [Fact]
        public void DimensionGivesItsTextAndTheLineBetweenItsEnds()
        {
            var dimension = LinearDimension.FromPoints(new Point3d(0, 0, 0), new Point3d(50, 0, 0), new Point3d(0, 10, 0));
            Assert.True(CurveUtilities.ExplodeToCurves(dimension, out var curves));
            var text = new TextEntity { Text = dimension.PlainText, Plane = dimension.Plane, TextHeight = dimension.TextHeight };
            Assert.Equal(text.Explode().Length + 1, curves.Count);
            Near(new Point3d(0, 0, 0), curves.Last().PointAtStart);
            Near(new Point3d(50, 0, 0), curves.Last().PointAtEnd);
        }

        [Fact]
        public void TextDotIsFramedByTwoHalfCircles()
        {
            Assert.True(CurveUtilities.TextDotToCurves(new TextDot("A", new Point3d(3, 4, 0)), out var curves));
            var glyphBox = new TextEntity { Text = "A", Plane = new Plane(new Point3d(3, 4, 0), Vector3d.XAxis, Vector3d.YAxis) }.GetBoundingBox(true);
            double radius = (glyphBox.Max.Y - glyphBox.Min.Y) / 2;
            var frame = new BoundingBox(curves.Skip(curves.Count - 4).SelectMany(c => new[] { c.GetBoundingBox(true).Min, c.GetBoundingBox(true).Max }));
            AssertBox(frame, glyphBox.Min.X - radius, glyphBox.Min.Y, glyphBox.Max.X + radius, glyphBox.Max.Y, radius / 100);
        }

        [Fact]
        public void OpenBrepWithoutAreaFromAboveFallsBackToItsNakedEdges()
        {
            var wall = new PlaneSurface(new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis), new Interval(0, 4), new Interval(0, 3)).ToBrep();
            Assert.True(CurveUtilities.BrepToCurves(wall, out var curves));
            var edge = Assert.Single(curves);
            Assert.True(edge.IsClosed);
            Assert.Equal(14, edge.GetLength(), 6);
            Assert.False(CurveUtilities.BrepToCurves(new Brep(), out _));
        }

        [Fact]
        public void ConvertToCurvesGivesOneProfilePerObject()
        {
            var text = new TextEntity { Text = "T", Plane = new Plane(new Point3d(1, 1, 0), Vector3d.XAxis, Vector3d.YAxis) };
            var input = new List<GeometryBase> { Make("box"), Make("extrusion"), Make("mesh"), Make("hatch"), text, Make("point"), null };
            Assert.True(CurveUtilities.ConvertToCurves(input, out var curves));
            // The largest planar face of the box is its 10 x 20 bottom.
            AssertBox(curves[0].GetBoundingBox(true), 0, 0, 10, 20);
            AssertBox(curves[1].GetBoundingBox(true), 0, 0, 4, 3);
            Assert.Equal(3, Area(curves[2]), 6);
            AssertBox(curves[3].GetBoundingBox(true), 0, 0, 6, 6);
            var textBox = text.GetBoundingBox(true);
            AssertBox(curves[4].GetBoundingBox(true), textBox.Min.X, textBox.Min.Y, textBox.Max.X, textBox.Max.Y);
            Assert.Null(curves[5]);
            Assert.Null(curves[6]);
            Assert.False(CurveUtilities.ConvertToCurves(new List<GeometryBase> { Make("point") }, out _));
        }

        [Fact]
        public void AnchorPointsAndBoxesComeFromTheDocument()
        {
            var objects = RhinoDoc.ActiveDoc.Objects;
            var text = new TextEntity { Text = "T", Plane = new Plane(new Point3d(7, 8, 0), Vector3d.XAxis, Vector3d.YAxis) };
            var ids = new[] { objects.Add(text), objects.Add(new TextDot("D", new Point3d(1, 2, 0))), objects.Add(Make("hatch")), objects.Add(Make("cloud")), objects.Add(Make("point")), objects.Add(Make("box")) };
            var anchors = ids.Select(CurveUtilities.GetObjectAnchorPoint).ToArray();
            Assert.Equal(new[] { new Point3d(7, 8, 0), new Point3d(1, 2, 0), new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(5, 5, 0), Point3d.Unset }, anchors);
            Assert.Equal(Point3d.Unset, CurveUtilities.GetObjectAnchorPoint(Guid.NewGuid()));
            var box = CurveUtilities.UnionObjectBoundingBoxes(ids.Skip(1).Append(Guid.NewGuid()));
            Assert.Equal(new Point3d(0, 0, 0), box.Min);
            Assert.Equal(new Point3d(10, 20, 5), box.Max);
        }

        [Fact]
        public void PartsComeFromSolidsAndMeshes()
        {
            var id = Guid.NewGuid();
            Assert.True(RhinoNestObject.RhinoNestObjectFromSurface(id, (Surface)Make("surface"), out var part));
            AssertBox(part.ExternalCurve.GetBoundingBox(true), 0, 0, 4, 3);
            Assert.True(RhinoNestObject.RhinoNestObjectFromMesh(id, LMesh(), out part));
            Assert.Equal(3, Area(part.ExternalCurve), 6);
            Assert.True(RhinoNestObject.RhinoNestObjectFromBrep(id, (Brep)Make("box"), out part));
            AssertBox(part.ExternalCurve.GetBoundingBox(true), 0, 0, 10, 20);
            Assert.True(RhinoNestObject.RhinoNestObjectFromExtrusion(id, (Extrusion)Make("extrusion"), out part));
            Assert.Equal(new[] { id }, part.SubObjectsIds);
        }

        [Fact]
        public void PartsAreRefusedForMissingOrInvalidInput()
        {
            var id = Guid.NewGuid();
            Assert.False(RhinoNestObject.RhinoNestObjectFromSurface(id, null, out _));
            Assert.False(RhinoNestObject.RhinoNestObjectFromSurface(id, new PlaneSurface(Plane.WorldXY, new Interval(0, 0), new Interval(0, 3)), out _));
            Assert.False(RhinoNestObject.RhinoNestObjectFromMesh(id, null, out _));
            Assert.False(RhinoNestObject.RhinoNestObjectFromMesh(id, new Mesh(), out _));
            Assert.False(RhinoNestObject.RhinoNestObjectFromBrep(id, null, out _));
            Assert.False(RhinoNestObject.RhinoNestObjectFromExtrusion(id, null, out _));
            Assert.False(RhinoNestObject.RhinoNestObjectFromExtrusion(id, Extrusion.Create(Circle(0, 0, 5), 6, false), out _));
            Assert.False(RhinoNestObject.RhinoNestObjectFromBrep(id, new Brep(), out var part));
            Assert.Null(part);
        }

        [Fact]
        public void SortingKeepsTwoDimensionalObjectsInsideTheirOutline()
        {
            var objects = RhinoDoc.ActiveDoc.Objects;
            var box = objects.Add(Make("box"));
            var text = objects.Add(new TextEntity { Text = "T", Plane = new Plane(new Point3d(2, 2, 0), Vector3d.XAxis, Vector3d.YAxis) });
            var dot = objects.Add(new TextDot("D", new Point3d(5, 5, 0)));
            var holed = Make("hatch");
            holed.Translate(new Vector3d(1, 1, 0));
            var hatch = objects.Add(holed);
            var outside = objects.Add(new TextDot("O", new Point3d(50, 5, 0)));
            var cloud = objects.Add(Make("cloud"));
            var sorter = new OrganizeObjects(new List<Guid> { box, text, dot, hatch, outside, cloud });
            Assert.Equal(CheckCurvesResult.OK, sorter.Sort());
            var part = Assert.Single(sorter.Result);
            Assert.Equal(new[] { box, text, dot, hatch }, part.SubObjectsIds);
            AssertBox(part.ExternalCurve.GetBoundingBox(true), 0, 0, 10, 20);

            // The curve sorter takes the text as a 2D object of its own and draws it with the part.
            var outline = Add(Rect(0, 0, 10, 20));
            var curveSorter = new OrganizeCurves(new List<Guid> { outline }, new List<Guid> { text });
            Assert.Equal(CheckCurvesResult.OK, curveSorter.Sort());
            part = Assert.Single(curveSorter.Result);
            Assert.Equal(new[] { outline, text }, part.SubObjectsIds);
            Assert.Equal(2, part.GetCurvesAndColorForPreview().Count);
        }

        [Fact]
        public void TextCurvesAreClosedAndCentredOnThePlaneOrigin()
        {
            var plane = new Plane(new Point3d(3, 4, 0), Vector3d.YAxis, -Vector3d.XAxis);
            Assert.True(CurveUtilities.TextToOutlineCurves("Nest", plane, 2, out var curves, false));
            Assert.All(curves, c => Assert.True(c.IsClosed));
            Assert.True(CurveUtilities.UnionCurveBoundingBox(curves.ToArray(), true, out var box));
            Near(new Point3d(3, 4, 0), box.Center);
            Assert.True(CurveUtilities.CreateTextEntity("Nest", plane, 2, out var text));
            box = text.GetBoundingBox(true);
            Assert.Equal(3, box.Center.X, 6);
            Assert.Equal(4, box.Center.Y, 6);
            // The plane's x axis runs along world Y, and so does the line of text.
            Assert.True(box.Diagonal.Y > 2 * box.Diagonal.X);
            Assert.False(CurveUtilities.TextToOutlineCurves("", plane, 2, out curves, false));
            Assert.False(CurveUtilities.CreateTextEntity("", plane, 2, out text));
        }

        [Fact]
        public void MissingSingleStrokeFontFallsBackToTheRegularOneWithAMessage()
        {
            RhinoApp.ClearCommandHistoryWindow();
            typeof(CurveUtilities).TypeInitializer.Invoke(null, null);
            Assert.Contains(RNLocalization.Localize.sThere_is_no_single_stroke_font_registered_please_install_SSUnishape_ttf, RhinoApp.CommandHistoryWindowText);
            Func<string, object> font = name => typeof(CurveUtilities).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(font("regularFont"), font("singleStrokeFont"));
        }
    }
}
