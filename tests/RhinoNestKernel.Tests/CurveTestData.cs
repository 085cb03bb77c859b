/*
 * Helpers that build test curves in world XY at z=0 and create a fresh headless document. NewDoc
 * makes that document active, and Add and the code under test then use it through
 * RhinoDoc.ActiveDoc.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Xunit;

namespace RhinoNestKernel.Tests
{
    /// <summary>Curves in world XY for the curve tests, and a fresh active document.</summary>
    internal static class CurveTestData
    {
        internal static RhinoDoc NewDoc()
        {
            // Assigning ActiveDoc lets code that reads RhinoDoc.ActiveDoc find this document. Each
            // call replaces the document made by the one before.
            return RhinoDoc.ActiveDoc = RhinoDoc.CreateHeadless(null);
        }

        internal static Curve Rect(double x0, double y0, double x1, double y1)
        {
            // The two points are opposite corners, so x0,y0 is one corner and x1,y1 the other.
            return new Rectangle3d(Plane.WorldXY, new Point3d(x0, y0, 0), new Point3d(x1, y1, 0)).ToNurbsCurve();
        }

        internal static Curve Circle(double x, double y, double radius)
        {
            // An arc of 2π radians is a full circle.
            return new Arc(Plane.WorldXY, new Point3d(x, y, 0), radius, 2 * Math.PI).ToNurbsCurve();
        }

        /// <summary>A polyline through x0,y0,x1,y1,...</summary>
        internal static Curve Poly(params double[] xy)
        {
            // Coordinates are read in pairs, in order. Integer division drops an odd trailing
            // value.
            return new PolylineCurve(Enumerable.Range(0, xy.Length / 2).Select(i => new Point3d(xy[2 * i], xy[2 * i + 1], 0)));
        }

        internal static Guid Add(Curve curve)
        {
            return RhinoDoc.ActiveDoc.Objects.Add(curve);
        }

        internal static void Near(Point3d expected, Point3d actual)
        {
            // The tolerance is 1e-9, and the failure message names both points.
            Assert.True(expected.DistanceTo(actual) < 1e-9, expected + " expected, " + actual + " found");
        }

        internal static double Area(Curve curve)
        {
            return AreaMassProperties.Compute(curve).Area;
        }
    }
}
