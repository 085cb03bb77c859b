using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace CurveHelpers
{
    internal static class CurveRasterizer
    {
        internal static Image Rasterize(List<NurbsCurve> curves, int width, int height, float lineWidth)
        {
            throw new NotImplementedException();
        }
    }
}
