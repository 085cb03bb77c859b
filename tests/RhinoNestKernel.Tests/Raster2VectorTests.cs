using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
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

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void KeepsThePictureAndCentresItsMesh(bool fromFile)
        {
            var r2v = (R2V)FormatterServices.GetUninitializedObject(typeof(R2V));
            var picture = VectorizerTests.Picture(192, 96, (x, y) => x < 10);
            picture.SetResolution(96, 96);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            picture.Save(file, ImageFormat.Png);

            if (fromFile) r2v.ImageFile = file;
            else r2v.Bitmap = picture;

            Assert.Equal(fromFile, r2v.ImageFile == file);
            Assert.True(File.Exists(r2v.ImageFile));
            Assert.Equal(Color.Black.ToArgb(), r2v.Bitmap.GetPixel(9, 50).ToArgb());
            Assert.Equal(fromFile ? 100 / 192.0 : 0, r2v.Factor, 9);
            // 192 px at 96 dpi are two inches: 50.8 mm by 25.4 mm
            var box = r2v.MeshImage.GetBoundingBox(true);
            Assert.Equal(-25.4, box.Min.X, 6);
            Assert.Equal(-12.7, box.Min.Y, 6);
            Assert.Equal(25.4, box.Max.X, 6);
            Assert.Equal(12.7, box.Max.Y, 6);
            File.Delete(file);
            if (!fromFile) File.Delete(r2v.ImageFile);
        }
    }
}
