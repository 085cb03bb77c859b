using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using CurveHelpers;
using Rhino;
using Rhino.Geometry;
using RhinoNestKernel.Remap;
using Xunit;

namespace RhinoNestKernel.Tests
{
    public class RemapTests
    {
        public RemapTests()
        {
            CurveTestData.NewDoc();
        }

        private static RhinoNestRemap BehindLicence()
        {
            return (RhinoNestRemap)FormatterServices.GetUninitializedObject(typeof(RhinoNestRemap));
        }

        [Fact]
        public void RemapNeedsALicence()
        {
            Assert.Throws<LicenseException>(() => new RhinoNestRemap());
            Assert.Throws<LicenseException>(() => BehindLicence().Compute());
        }

        [Fact]
        public void SetObjectsTakesEachProfileAndKeepsFlipWhileTheCountHolds()
        {
            var remap = BehindLicence();
            var box = Brep.CreateFromBox(new BoundingBox(0, 0, 0, 10, 20, 5));
            remap.SetObjects(new List<GeometryBase> { box, ObjectTests.LMesh(), null });
            ObjectTests.AssertBox(remap.InputCurves[0].GetBoundingBox(true), 0, 0, 10, 20);
            Assert.Equal(3, CurveTestData.Area(remap.InputCurves[1]), 6);
            Assert.Null(remap.InputCurves[2]);
            Assert.Equal(new bool[3], remap.Flip);
            remap.Flip[1] = true;
            remap.SetObjects(new List<GeometryBase> { box, box, box });
            Assert.Equal(new[] { false, true, false }, remap.Flip);
            remap.SetObjects(new List<GeometryBase> { box });
            Assert.Equal(new[] { false }, remap.Flip);
        }

        [Theory]
        [InlineData(false, 12, 5)]
        [InlineData(true, 5, 12)]
        public void MinimalBoundingPlaneTurnsARotatedRectangleSquare(bool narrowX, double width, double height)
        {
            var profile = CurveTestData.Rect(0, 0, 12, 5);
            profile.Rotate(RhinoMath.ToRadians(37), Vector3d.ZAxis, Point3d.Origin);
            var method = typeof(RhinoNestRemap).GetMethod("GetMinimalBoundingPlane", BindingFlags.NonPublic | BindingFlags.Static);
            var plane = (Plane)method.Invoke(null, new object[] { profile, narrowX });
            // Compute turns the profile by the plane-to-plane transform from WorldXY to this plane.
            profile.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            var box = profile.GetBoundingBox(true);
            Assert.Equal(width, box.Max.X - box.Min.X, 6);
            Assert.Equal(height, box.Max.Y - box.Min.Y, 6);
        }
    }
}
