/*
 * Holds one outermost closed boundary with the ids of curves and objects found inside it.
 */
using System;
using System.Collections.Generic;

using Rhino.DocObjects;
using Rhino.Geometry;

namespace CurveHelpers {
    class NestCurveNode {
        public Guid CurveId;
        public Curve Boundary;
        public List<Tuple<Guid, Curve>> NestedCurves;
        public List<Guid> ContainedObjectIds;
    }
}
