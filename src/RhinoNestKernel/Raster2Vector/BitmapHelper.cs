using System.Drawing;

namespace RhinoNestKernel.Raster2Vector
{
    internal static class BitmapHelper
    {
        private const float MillimetresPerInch = 25.4f;

        /// <summary>
        /// The picture's printed size in model units (millimetres): its pixel counts divided by its
        /// resolution in dots per inch. A picture that records no resolution counts as 96 dpi.
        /// </summary>
        public static SizeF ConvertPixelToPlane(Bitmap bitmap)
        {
            float dpiX = bitmap.HorizontalResolution > 0 ? bitmap.HorizontalResolution : 96;
            float dpiY = bitmap.VerticalResolution > 0 ? bitmap.VerticalResolution : 96;
            return new SizeF(bitmap.Width * MillimetresPerInch / dpiX, bitmap.Height * MillimetresPerInch / dpiY);
        }
    }
}
