using System;
using Rhino.Geometry;

namespace CurveHelpers
{
    internal static class CurveCloser
    {
        internal static bool TryClose(ref Curve curve, double tolerance)
        {
            throw new NotImplementedException();
        }
    }
}
