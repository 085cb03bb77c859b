using System;
using System.Collections;
using System.Drawing;

namespace RhinoNestKernel.Raster2Vector
{
    internal static class Vectorizer
    {
        public enum SegmentKind
        {
            Line,
            Cubic,
        }

        public static int CleaningPixel { get; set; }

        public static double CornerTolerance { get; set; }

        public static double Tolerance { get; set; }

        public static bool UseCurveFitting { get; set; }

        public static bool CancelRequested { get; set; }

        public static bool[,] Cleaning(Bitmap bitmap, int smoothFactor)
        {
            throw new NotImplementedException();
        }

        public static void GetContour(bool[,] pixelGrid, ArrayList pathGroups)
        {
            throw new NotImplementedException();
        }
    }

    internal class PathSegment
    {
        public Vectorizer.SegmentKind Type { get; }
        public PointF StartPoint { get; }
        public PointF MidPoint1 { get; }
        public PointF MidPoint2 { get; }
        public PointF EndPoint { get; }
    }

    internal static class BitmapHelper
    {
        public static SizeF ConvertPixelToPlane(Bitmap bitmap)
        {
            throw new NotImplementedException();
        }
    }
}
