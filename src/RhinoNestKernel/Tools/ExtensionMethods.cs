using System;
using Rhino.Geometry;

namespace RhinoNestKernel.Tools
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// The brep's outline: its naked edges, the ones that bound a single face, joined into
        /// as few curves as possible. A closed solid has no naked edge and gives none.
        /// </summary>
        internal static Curve[] GetOutlineCurves(this Brep brep)
        {
            return Curve.JoinCurves(brep.DuplicateNakedEdgeCurves(true, true));
        }
    }
}
