/*
 * Extends OrganizeCurves to accept inputs other than planar curves. Each such object is turned
 * into curves. One that converts to a single curve is nested like a curve, and one that cannot be
 * meshed but yields curves is placed as a 2D object.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace RhinoNestKernel.Curves {
    public class OrganizeObjects : OrganizeCurves {
        public OrganizeObjects(List<System.Guid> inputObjects)
          : base(inputObjects) {
            // Starts an empty list so objects found during classification can be added.
            _objects2D = new List<System.Guid>();
        }

        public OrganizeObjects(List<RhinoObject> input)
          : base(input) {
        }

        protected override void ClassifyInputCurves() {

            _openCurves = new Stack<System.Tuple<System.Guid, Curve>>();
            _closedCurves = new Stack<System.Tuple<System.Guid, Curve>>();

            foreach (var id in _inputIds) {

                bool classifiedCurve = ClassifyCurve(id);

                if (!classifiedCurve) {
                    Curve curve;
                    List<Curve> curves;

                    Rhino.DocObjects.RhinoObject entity = RhinoDoc.ActiveDoc.Objects.Find(id);
                    var converted = CurveHelpers.CurveUtilities.GeometryToSingleCurve(entity.Geometry, out curve, out curves);

                    if (curves != null) {

                        _curves.Add(id, curves);
                        _polylines.Add(id, CurveHelpers.CurveUtilities.CurvesToPolylines(curves));
                    }

                    // Meshable objects that convert become boundaries or open curves, and
                    // non-meshable ones with curves are placed by anchor point. A meshable object
                    // that does not convert is kept out of nesting.
                    if (entity.IsMeshable(MeshType.Any) && converted) {

                        OrganizeCurveGeometry(id, curve);

                    } else if (!entity.IsMeshable(MeshType.Any)) {

                        if (curves != null && curves.Count > 0) {
                            _objects2D.Add(id);
                        }
                    }

                } else {

                    // Unlike the base class, this stores the planar curve rather than the document
                    // geometry.
                    var curve = CurveHelpers.CurveUtilities.GetPlanarCurveById(id);
                    var curves = new List<Curve>() { curve };

                    _curves.Add(id, curves);
                    _polylines.Add(id, CurveHelpers.CurveUtilities.CurvesToPolylines(curves));
                }
            }
        }
    }
}
