/*
 * Tests for what is built from a nesting run. The Part, Nest and Placed helpers come from
 * NestingTests. The first test checks RhinoNestProject's sheet figures, and that
 * RhinoNestSheetResult adds moved copies to the document, including a group for each copy of a
 * group part. The second renders a sheet image and counts dark pixel runs to see where outlines
 * and text were drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CurveHelpers;
using Rhino.Geometry;
using RhinoNestKernel.Nesting;
using Xunit;
using static RhinoNestKernel.Tests.NestingTests;

namespace RhinoNestKernel.Tests
{
    public class NestingResultTests
    {
        [Fact]
        public void ResultsGiveTheSheetFiguresAndMoveTheCopiesInTheDocument()
        {
            var doc = CurveTestData.NewDoc();
            // The first part is 40 x 20 = 800 with two copies, and the second is 30 x 30 = 900
            // with one copy.
            var parts = new List<RhinoNestObject> { Part(doc, 40, 20, 2), Part(doc, 30, 30, 1) };
            // The first part is a group: its outline and a line inside it.
            parts[0].SubObjectsIds.Add(doc.Objects.Add(new LineCurve(new Point3d(15, 25, 0), new Point3d(30, 25, 0))));
            parts[0].IsGroup = true;
            var sheet = new RhinoNestSheet(100, 50);
            var result = Nest(parts, sheet, new RhinoNestNestingParameters());

            var project = new RhinoNestProject(result, sheet);
            int objectsBefore = doc.Objects.Count;
            // Each entry pairs a nested copy with its transform and the ids of the objects that
            // RhinoNestObject.Transform moved.
            var nested = result.NestedObjects.Select(c => Tuple.Create(c.Key, c.Value, RhinoNestObject.Transform(c.Key, c.Value))).ToList();
            var sheetResult = new RhinoNestSheetResult(project, nested);

            Assert.Equal(3, project.CountObjects);
            // The total is 2 x 800 + 900 = 2500.
            Assert.Equal(2 * 800 + 900, project.TotalAreaObjects, 6);
            Assert.Equal(new[] { 100.0, 50.0, 5000.0 }, new[] { project.PanelSize.X, project.PanelSize.Y, project.PanelArea });
            // 2500 out of the 5000 sheet area is 50.
            Assert.Equal(50, project.Optimitzation, 6);
            Assert.Equal(3, sheetResult.SheetObjects.Count);
            Assert.Equal(nested.SelectMany(n => n.Item3), sheetResult.TransformedObjectsIds);
            // The five new objects are an outline and a line for each of the two group copies,
            // plus one square.
            Assert.Equal(objectsBefore + 5, doc.Objects.Count);
            foreach (var copy in result.NestedObjects)
            {
                var ids = nested.Single(n => n.Item1 == copy.Key).Item3;
                var moved = doc.Objects.Find(ids[0]);
                // The moved object's bounding box starts where the placed outline's box starts.
                Assert.Equal(Placed(copy).Min, moved.Geometry.GetBoundingBox(true).Min);
                // A group part's copy gets a group of its own holding both moved objects.
                Assert.Equal(copy.Key.IsGroup ? 2 : 0, moved.Attributes.GetGroupList().Sum(g => doc.Groups.GroupObjectCount(g)));
            }
            var outline = parts[1].ExternalCurve.GetBoundingBox(true);
            var mesh = parts[1].MeshToPreview.GetBoundingBox(true);
            // The preview mesh has the same bounding box as the outline.
            Assert.Equal(new[] { outline.Min, outline.Max }, new[] { mesh.Min, mesh.Max });
        }

        [Fact]
        public void SheetPreviewDrawsThePlacedOutlinesAndTheTexts()
        {
            var doc = CurveTestData.NewDoc();
            var sheet = new RhinoNestSheet(200, 100);
            // Both the part spacing and the sheet margin are 10.
            var parameters = new RhinoNestNestingParameters { DistanceItemToItem = 10, DistanceItemToSheet = 10 };
            var result = Nest(new List<RhinoNestObject> { Part(doc, 60, 80, 2) }, sheet, parameters);
            // The sheet's boundary comes first, followed by each placed outline.
            var curves = new List<NurbsCurve> { sheet.GetBounds().ToNurbsCurve() };
            foreach (var copy in result.NestedObjects)
            {
                Curve curve = copy.Key.ExternalCurve.DuplicateCurve();
                curve.Transform(copy.Value);
                curves.Add(curve.ToNurbsCurve());
            }
            // The nested list is empty; the drawing uses only the curves passed to
            // RenderSheetImage.
            var sheetResult = new RhinoNestSheetResult(new RhinoNestProject(result, sheet), new List<Tuple<RhinoNestObject, Transform, List<Guid>>>());
            var item = new PreviewItem { Title = "Sheet 1", Subtitle = "200 x 100", Caption = "2 parts", Footer = "RhinoNest" };

            using (var image = (Bitmap)SheetDrawing.RenderSheetImage(sheetResult, curves, "sheet.png", item))
            {
                // The 3840 x 1920 image keeps the sheet's 2:1 proportion.
                Assert.Equal(new Size(3840, 1920), image.Size);
                // The middle row crosses the sheet's sides and the two parts' sides.
                Assert.Equal(6, DarkRuns(image, 0, 3840, 960, 961));
                // The title at the top left.
                Assert.True(DarkRuns(image, 0, 400, 0, 60) > 0);
            }
        }

        /// <summary>Runs of dark pixels met scanning the rows y0..y1 between x0 and x1.</summary>
        private static int DarkRuns(Bitmap image, int x0, int x1, int y0, int y1)
        {
            int runs = 0;
            for (int y = y0; y < y1; y++)
            {
                // The dark flag restarts on each row, so a dark pixel at a row's left edge starts
                // a new run.
                bool dark = false;
                for (int x = x0; x < x1; x++)
                {
                    // A pixel counts as dark when its brightness is below 0.85.
                    bool now = image.GetPixel(x, y).GetBrightness() < 0.85f;
                    if (now && !dark)
                        runs++;
                    dark = now;
                }
            }
            return runs;
        }
    }
}
