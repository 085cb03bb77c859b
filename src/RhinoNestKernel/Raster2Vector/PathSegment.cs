using System.Drawing;

namespace RhinoNestKernel.Raster2Vector
{
    /// <summary>
    /// One piece of a traced outline, in the grid's pixel coordinates: a line from StartPoint to
    /// EndPoint, or a cubic Bézier with the control points MidPoint1 and MidPoint2.
    /// </summary>
    internal class PathSegment
    {
        public PathSegment(Vectorizer.SegmentKind type, PointF startPoint, PointF midPoint1, PointF midPoint2, PointF endPoint)
        {
            Type = type;
            StartPoint = startPoint;
            MidPoint1 = midPoint1;
            MidPoint2 = midPoint2;
            EndPoint = endPoint;
        }

        public Vectorizer.SegmentKind Type { get; }

        public PointF StartPoint { get; }

        public PointF MidPoint1 { get; }

        public PointF MidPoint2 { get; }

        public PointF EndPoint { get; }
    }
}
