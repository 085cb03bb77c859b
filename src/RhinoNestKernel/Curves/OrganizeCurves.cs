/*
 * Sorts planar curves and 2D objects into nesting objects, each an outermost closed boundary with
 * everything inside it. Sort runs the steps in order. ClassifyInputCurves splits inputs into
 * closed and open stacks and stores each id's curves and polylines. BuildContainmentTree keeps
 * only outermost closed curves as nodes and folds inner ones into flat nested lists.
 * AssignOpenCurvesAndObjects places open curves and 2D objects into those nodes, and BuildResult
 * turns each node into a RhinoNestObject, reading a polyline entry for every id it collects.
 */
using CurveHelpers;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using RhinoNestKernel.Nesting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RhinoNestKernel.Curves
{
    public class OrganizeCurves
    {
        /// <summary>
        /// Number of spans an open curve is divided into for the containment test.
        /// </summary>
        protected const int CONTAINED_TEST_STEPS = 20;

        protected List<Guid> _inputIds;

        protected List<Guid> _objects2D;

        protected List<Guid> _nonNestedCurves;

        protected RhinoNestObject[] _result;

        protected Dictionary<Guid, List<Curve>> _curves;

        protected Dictionary<Guid, List<Polyline>> _polylines;

        protected Stack<Tuple<Guid, Curve>> _closedCurves;

        protected Stack<Tuple<Guid, Curve>> _openCurves;

        private List<NestCurveNode> _nodes = new List<NestCurveNode>();

        public OrganizeCurves(List<Guid> curves)
        {
            // Only this constructor rejects an empty list. _objects2D stays null here unless the
            // three-argument form sets it.
            if (curves == null || curves.Count == 0)
                throw new ArgumentException();

            _inputIds = curves;
            _polylines = new Dictionary<Guid, List<Polyline>>();
            _curves = new Dictionary<Guid, List<Curve>>();
        }

        public OrganizeCurves(List<RhinoObject> input)
        {
            _inputIds = new List<Guid>();
            _objects2D = new List<Guid>();

            foreach (var o in input)
            {
                // Other object types are dropped.
                switch (o.ObjectType)
                {
                    case ObjectType.Curve:
                        _inputIds.Add(o.Id);
                        break;
                    case ObjectType.Annotation:
                        _objects2D.Add(o.Id);
                        break;
                }

                _polylines = new Dictionary<Guid, List<Polyline>>();
                _curves = new Dictionary<Guid, List<Curve>>();
            }
        }

        public OrganizeCurves(List<Guid> curves, List<Guid> obj2d) : this(curves)
        {
            _objects2D = obj2d;
        }

        public CheckCurvesResult Sort(bool computeResult = true)
        {
            ClassifyInputCurves();

            // Returns before NonNestedCurves and Result are set, so on a fresh instance both stay
            // null.
            if (_closedCurves.Count == 0)
                return CheckCurvesResult.NoClosedCures;

            BuildContainmentTree();
            AssignOpenCurvesAndObjects();

            if (computeResult)
            {
                BuildResult();
            }

            // Any open curve left outside every boundary makes the result InvalidCurves, even
            // though Result is still built.
            return _nonNestedCurves.Count > 0 ? CheckCurvesResult.InvalidCurves : CheckCurvesResult.OK;
        }

        public RhinoNestObject[] Result { get { return _result; } }

        public List<Guid> NonNestedCurves { get { return _nonNestedCurves; } }

        protected virtual void ClassifyInputCurves()
        {
            _closedCurves = new Stack<Tuple<Guid, Curve>>();
            _openCurves = new Stack<Tuple<Guid, Curve>>();

            // Each id may appear only once, since Dictionary.Add throws on a repeated key. The
            // stored curve is the document geometry, not the copy pushed by ClassifyCurve, and it
            // is stored even when ClassifyCurve rejects the id.
            foreach (var id in _inputIds)
            {
                ClassifyCurve(id);

                var curve = RhinoDoc.ActiveDoc.Objects.Find(id).Geometry as Curve;
                var curves = new List<Curve>() { curve };

                _curves.Add(id, curves);
                _polylines.Add(id, CurveUtilities.CurvesToPolylines(curves));
            }
        }

        protected bool ClassifyCurve(Guid curveId)
        {
            var curve = CurveUtilities.GetPlanarCurveById(curveId);

            // A null means the id gives no planar curve, and nothing is pushed for it.
            if (curve == null)
                return false;

            OrganizeCurveGeometry(curveId, curve);

            return true;
        }

        protected void OrganizeCurveGeometry(Guid curveId, Curve curve)
        {
            // TryClose may replace curve through ref, so the closed version is the one stored.
            if (CurveCloser.TryClose(ref curve, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance))
                _closedCurves.Push(new Tuple<Guid, Curve>(curveId, curve));
            else
                _openCurves.Push(new Tuple<Guid, Curve>(curveId, curve));
        }

        private static bool AllPointsInside(Point3d[] points, Curve boundary)
        {
            // Points on the boundary count as inside; only Outside fails the test.
            return points.All(point => boundary.Contains(point, Plane.WorldXY) != PointContainment.Outside);
        }

        private void BuildResult()
        {
            _result = new RhinoNestObject[_nodes.Count];

            for (int n = 0; n < _nodes.Count; n++)
            {
                // The boundary id comes first, then nested closed and open curves, then contained
                // 2D objects.
                var ids = new List<Guid>();

                ids.Add(_nodes[n].CurveId);

                foreach (var item in _nodes[n].NestedCurves)
                {
                    ids.Add(item.Item1);
                }


                if (_nodes[n].ContainedObjectIds != null)
                {
                    ids.AddRange(_nodes[n].ContainedObjectIds);
                }

                var polylines = new Dictionary<Guid, List<Polyline>>();

                foreach (var item in ids)
                {
                    // Skips an id listed twice. Every id must have an entry in _polylines, or the
                    // indexer throws.
                    if (!polylines.ContainsKey(item)) { 
                        polylines.Add(item, _polylines[item]);
                    }
                }

                var nestObject = new RhinoNestObject(_nodes[n].Boundary, ids, polylines);

                _result[n] = nestObject;
            }
        }

        private void AssignOpenCurvesAndObjects()
        {
            _nonNestedCurves = new List<Guid>();

            while (_openCurves.Count > 0)
            {
                var openCurve = _openCurves.Pop();
                var nested = false;
                Point3d[] ptArray;

                // The true flag includes both ends, so 20 spans give 21 points, and all of them
                // must lie within one boundary.
                openCurve.Item2.DivideByCount(CONTAINED_TEST_STEPS, true, out ptArray);

                // An open curve joins the first node that holds it. Nodes are outermost
                // boundaries, so it never goes into an inner one.
                for (var n = 0; n < _nodes.Count; n++)
                {
                    if (AllPointsInside(ptArray, _nodes[n].Boundary))
                    {
                        _nodes[n].NestedCurves.Add(openCurve);
                        nested = true;
                        break;
                    }
                }

                if (!nested)
                {
                    _nonNestedCurves.Add(openCurve.Item1);
                }

            }

            if (_objects2D != null && _objects2D.Count > 0)
            {
                foreach (var id in _objects2D)
                {
                    var anchor = CurveUtilities.GetObjectAnchorPoint(id);

                    // A 2D object not yet stored is stored as its curves, so BuildResult finds its
                    // polylines; one that gives none is stored with an empty list.
                    if (!_polylines.ContainsKey(id))
                    {
                        CurveUtilities.ExplodeToCurves(RhinoDoc.ActiveDoc.Objects.Find(id)?.Geometry, out var curves);
                        _curves.Add(id, curves);
                        _polylines.Add(id, CurveUtilities.CurvesToPolylines(curves) ?? new List<Polyline>());
                    }

                    // Unlike an open curve, a 2D object is added to every node whose boundary
                    // holds its anchor, so crossing boundaries can share it. An object outside all
                    // nodes is left out.
                    foreach (var item in _nodes)
                    {
                        if (item.Boundary.Contains(anchor) != PointContainment.Outside)
                        {
                            if (item.ContainedObjectIds == null)
                                item.ContainedObjectIds = new List<Guid>();

                            item.ContainedObjectIds.Add(id);
                        }
                    }
                }
            }
        }

        private void BuildContainmentTree()
        {
            // Sort has already checked that a closed curve exists, so this Pop has an item. Curves
            // leave the stack in reverse input order.
            var first = _closedCurves.Pop();

            var firstNode = new NestCurveNode() { CurveId = first.Item1, Boundary = first.Item2, NestedCurves = new List<Tuple<Guid, Curve>>() };
            _nodes.Add(firstNode);

            while (_closedCurves.Count > 0)
            {
                var closedCurve = _closedCurves.Pop();
                var isNested = false;
                var containedIndices = new List<int>();

                for (var n = 0; n < _nodes.Count; n++)
                {

                    // Ignore if same
                    if (closedCurve.Item1 == _nodes[n].CurveId)
                        continue;

                    var candidate = closedCurve.Item2;
                    var compare_curve = _nodes[n].Boundary;

                    // AInsideB means the new curve lies in this node, and BInsideA means the node
                    // lies in the new curve. The tolerance is a quarter of the document's absolute
                    // tolerance.
                    var relation = Curve.PlanarClosedCurveRelationship(candidate, compare_curve, Plane.WorldXY, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance / 4.0);

                    if (relation == RegionContainment.AInsideB)
                    {
                        _nodes[n].NestedCurves.Add(closedCurve);
                        isNested = true;
                    }
                    else if (relation == RegionContainment.BInsideA)
                    {
                        containedIndices.Add(n);

                    }


                    // Once the curve is nested, the search stops and any indices gathered so far
                    // are dropped.
                    if (isNested)
                        break;
                }

                if (!isNested)
                {
                    var newNode = new NestCurveNode() { CurveId = closedCurve.Item1, Boundary = closedCurve.Item2, NestedCurves = new List<Tuple<Guid, Curve>>() };

                    if (containedIndices.Count > 0)
                    {
                        // Indices were gathered in ascending order, and removing from the highest
                        // down keeps the rest valid. With [1, 3], removing 3 then 1 is correct,
                        // while removing 1 first would shift the old 3 to index 2.
                        containedIndices.Reverse();

                        foreach (var n in containedIndices)
                        {
                            // The swallowed node's boundary and its whole nested list join the new
                            // node flat, so depth is lost. For inputs A then B with B inside A, B
                            // is popped first and becomes a node; A then finds BInsideA and takes
                            // B over.
                            newNode.NestedCurves.Add(new Tuple<Guid, Curve>(_nodes[n].CurveId, _nodes[n].Boundary));

                            newNode.NestedCurves.AddRange(_nodes[n].NestedCurves);

                            _nodes.RemoveAt(n);
                        }
                    }

                    _nodes.Add(newNode);
                }
            }
        }
    }
}
