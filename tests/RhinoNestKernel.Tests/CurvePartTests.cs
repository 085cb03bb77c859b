/*
 * Tests for HPGL export, DXF export of a selection, and the RhinoNestObject parts built from
 * document curves. Each test starts with NewDoc, because the exporters and parts read
 * RhinoDoc.ActiveDoc. Curves come from the CurveTestData helpers and are drawn in world XY. The
 * part tests check how a part stores its outline and points and how ApplyIds numbers the parts.
 * They also check the static helpers that add up copies, pick parts by index and look for a
 * parameter value that all parts share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using CurveHelpers;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoNestKernel.Nesting;
using Xunit;
using static RhinoNestKernel.Tests.CurveTestData;

namespace RhinoNestKernel.Tests
{
    public class CurvePartTests
    {
        [Fact]
        public void HpglHasTheHeaderAndOneBlockPerCurveInPlotterUnits()
        {
            NewDoc();
            string path = Path.GetTempFileName();
            // With the 10f argument, the expected lines show each model unit as 40 plotter units:
            // Poly's point (1,2) becomes PA40,80 and the unit square's corners become multiples of
            // 40.
            Assert.True(HpglExporter.ExportHpgl(path, new[] { Poly(0, 0, 1, 2), Rect(0, 0, 1, 1) }, 10f));

            // The pen goes down only at each curve's first point and up again at its end.
            var expected = new[] { "IN;", "SP1;", "PU;", "VS10;", "PU;", "PA0,0;", "PD;", "PA40,80;", "PU;",
                "PU;", "PA0,0;", "PD;", "PA40,0;", "PA40,40;", "PA0,40;", "PA0,0;", "PU;" };
            Assert.Equal(expected, File.ReadAllLines(path));
            File.Delete(path);
            // A null curve list makes the export return false.
            Assert.False(HpglExporter.ExportHpgl(path, null, 10f));
        }

        [Fact]
        public void DxfExportSelectsExactlyTheObjectsAndRunsACommand()
        {
            var doc = NewDoc();
            Guid a = Add(Rect(0, 0, 1, 1)), b = Add(Rect(2, 0, 3, 1)), other = Add(Rect(4, 0, 5, 1));
            // Another object is selected first, so the test shows that the export replaces the
            // current selection instead of adding to it.
            doc.Objects.Select(new[] { other });
            // Clearing the history means the later check sees only text written by the export's
            // command.
            RhinoApp.ClearCommandHistoryWindow();

            Assert.True(DxfSelector.ExportSelectedDxf("parts.dxf", new List<Guid> { a, b }));
            // The sequence comparison checks the order too: a must come before b, and other must
            // no longer be selected.
            Assert.Equal(new[] { a, b }, doc.Objects.GetSelectedObjects(false, false).Select(o => o.Id));
            Assert.NotEmpty(RhinoApp.CommandHistoryWindowText.Trim());
        }

        [Fact]
        public void DxfExportOfNoObjectsFails()
        {
            RhinoApp.ClearCommandHistoryWindow();
            // An empty id list fails before any command runs, so the history stays empty.
            Assert.False(DxfSelector.ExportSelectedDxf("parts.dxf", new List<Guid>()));
            Assert.Empty(RhinoApp.CommandHistoryWindowText);
        }

        [Fact]
        public void PartKeepsOneOrientationAndGivesItsOutlineAndPreview()
        {
            var doc = NewDoc();
            var outline = Rect(0, 0, 10, 5);
            // The red object colour is the value the preview must report for this curve.
            Guid id = doc.Objects.Add(outline, new ObjectAttributes { ObjectColor = Color.Red });
            // Polylines are keyed by document id; the second part passes null instead of a
            // dictionary.
            var polylines = new Dictionary<Guid, List<Polyline>> { { id, CurveUtilities.CurvesToPolylines(new[] { outline }) } };
            var part = new RhinoNestObject(outline, new[] { id }, polylines);
            var copy = new RhinoNestObject(Rect(0, 0, 2, 2), new[] { id }, null);
            copy.Parameters.Copies = 3;
            var parts = new List<RhinoNestObject> { part, copy };
            // ApplyIds numbers the parts in list order, starting at 1.
            RhinoNestObject.ApplyIds(parts);

            // The expected corner order (0,5), (10,5), (10,0), (0,0) shows that the part keeps its
            // outline clockwise.
            Assert.Equal(CurveOrientation.Clockwise, part.ExternalCurve.ClosedCurveOrientation(Plane.WorldXY));
            // The closed polyline has five points because it repeats the first corner at the end.
            Assert.Equal(5, part.ExternalPolyline.Count);
            // List.Remove drops the first of the two equal end points, so the outline starts at its second corner.
            Assert.Equal(new[] { new PointF(0, 5), new PointF(10, 5), new PointF(10, 0), new PointF(0, 0) }, part.ExternalPolylinePointFArray);
            Assert.True(part.IsValid());
            Assert.Equal(Color.Red, Assert.Single(part.GetCurvesAndColorForPreview()).Value);
            Assert.Equal(new[] { 1, 2 }, parts.Select(p => p.Parameters.Id));
            // 4 is the first part's single copy plus the 3 set on the second. Nothing has been
            // nested yet, so all four copies still remain.
            Assert.Equal(4, RhinoNestObject.TotalCopies(parts.ToArray()));
            Assert.Equal(4, RhinoNestObject.TotalRemainingCopies(parts.ToArray()));
            // Index 1 names the second part twice and 5 is out of range, so the result holds the
            // copy twice and skips the 5.
            Assert.Equal(new[] { copy, copy }, RhinoNestObject.GetRhinoNestObjectsByIndices(parts.ToArray(), new[] { 1, 5, 1 }));
            // Both parts have the same priority, and 0 is the value returned.
            Assert.Equal(0, RhinoNestObject.GetCommonPriorities(parts.ToArray()));
        }

        [Fact]
        public void OpenOutlineIsNoPartAndMixedOrMissingValuesHaveNoCommonOne()
        {
            NewDoc();
            // Three points with no closing segment make an open outline, which IsValid rejects.
            var open = new RhinoNestObject(Poly(0, 0, 10, 0, 10, 5), new[] { Guid.NewGuid() }, null);
            var other = new RhinoNestObject(Rect(0, 0, 1, 1), new[] { Guid.NewGuid() }, null);
            other.Parameters.Copies = 2;
            other.Parameters.Orientation = ObjectOrientation.Mirror;

            Assert.False(open.IsValid());
            // The open part keeps its single default copy while the other has 2, so -1 marks that
            // the parts share no copy count.
            Assert.Equal(-1, RhinoNestObject.GetCommonCopies(new[] { open, other }));
            Assert.Equal(ObjectOrientation.Unset, RhinoNestObject.GetCommonOrientation(new[] { open, other }));
            // A null list also gives Unset.
            Assert.Equal(ObjectCriterion.Unset, RhinoNestObject.GetCommonCriterion(null));
        }
    }
}
