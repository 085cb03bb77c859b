using System.Drawing;
using System.Runtime.Serialization;
using CurveHelpers;
using Xunit;
using R2V = RhinoNestKernel.Raster2Vector.Raster2Vector;

namespace RhinoNestKernel.Tests
{
    public class Raster2VectorTests
    {
        [Fact]
        public void RefusesWithoutLicence()
        {
            Assert.Throws<LicenseException>(() => new R2V());
            Assert.Throws<LicenseException>(() => new R2V("picture.png"));
            Assert.Throws<LicenseException>(() => new R2V(new Bitmap(4, 4)));
            Assert.Throws<LicenseException>(() => ((R2V)FormatterServices.GetUninitializedObject(typeof(R2V))).Compute());
        }
    }
}
