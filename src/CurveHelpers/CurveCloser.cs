using System;
using Rhino.Geometry;

namespace CurveHelpers
{
    internal static class CurveCloser
    {
        /// <summary>
        /// True when the curve is closed, or when its gap is within tolerance: the curve is then
        /// replaced by a closed copy, so the caller's original stays as it was.
        /// </summary>
        internal static bool TryClose(ref Curve curve, double tolerance)
        {
            if (curve == null)
            {
                return false;
            }
            if (curve.IsClosed)
            {
                return true;
            }
            if (!curve.IsClosable(tolerance))
            {
                return false;
            }
            Curve closed = curve.DuplicateCurve();
            if (!closed.MakeClosed(tolerance))
            {
                return false;
            }
            curve = closed;
            return true;
        }
    }
}
