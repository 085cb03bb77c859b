using System;
using Rhino.Geometry;

namespace RhinoNestKernel.Tools
{
    internal static class ExtensionMethods
    {
        internal static Curve[] c5a3e9797a86acd25e78142cc99c59872(this Brep brep)
        {
            throw new NotImplementedException();
        }
    }
}
