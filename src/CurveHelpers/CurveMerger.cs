/*
 * Merges overlapping curves into combined outlines, then joins and closes the results. MergeCurves
 * must run before MergedCurves is read, because MergedCurves is null until then. Each input is
 * first replaced by a simplified copy or a duplicate. Pairs are then unioned until none overlaps
 * another. The remaining curves are joined end to end, and any open result closable within 0.01 is
 * closed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.Geometry;

namespace CurveHelpers {
    class CurveMerger {
        private List<Curve> _inputCurves;
        private List<Curve> _mergedCurves;

        internal CurveMerger(IEnumerable<Curve> curves) {
            _inputCurves = new List<Curve>(curves);
        }

        internal List<Curve> MergedCurves {
            get { return _mergedCurves; }
        }

        internal void MergeCurves() {

            _mergedCurves = new List<Curve>();

            Stack<Curve> pending = new Stack<Curve>(_inputCurves.Count);

            foreach (var source in _inputCurves) {
                // A null result means the curve could not be simplified, so a duplicate is used to
                // keep the same geometry.
                var simplified = source.Simplify(CurveSimplifyOptions.All, 0.001, 0.001);

                if (simplified != null) {
                    pending.Push(simplified);

                } else {
                    pending.Push(source.DuplicateCurve());
                }
            }

            var remaining = new Stack<Curve>();

            while (pending.Count > 0) {

                var curve = pending.Pop();
                var merged = false;

                // One pass compares the popped curve with every other pending curve. After a union
                // succeeds, the later curves in that pass are tested against the grown outline.
                while (pending.Count > 0) {

                    var other = pending.Pop();
                    var intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(curve, other, 0.001, 0.001);

                    // Two or more intersection events are needed, so curves touching at a single
                    // point stay apart.
                    if (intersections.Count > 1) {

                        var union = Curve.CreateBooleanUnion(new Curve[] { curve, other });
                        // An empty union leaves both curves as they were. Outlines after the first,
                        // such as a hole the two enclose, are tried again like any other curve.
                        if (union.Length != 0) {
                            curve = union[0];
                            for (int i = 1; i < union.Length; i++) {
                                remaining.Push(union[i]);
                            }
                            merged = true;
                        } else {
                            remaining.Push(other);
                        }

                    } else {
                        remaining.Push(other);
                    }
                }

                // A merged curve is pushed last, so it is popped first in the next pass and tried
                // again against all remaining curves.
                if (!merged) {
                    _mergedCurves.Add(curve);
                } else {
                    remaining.Push(curve);
                }

                pending = remaining;

                remaining = new Stack<Curve>();
            }

            var joinCurves = Curve.JoinCurves(_mergedCurves, 0.01);

            // If joining gives nothing, the unjoined list is kept.
            if (joinCurves.Length != 0) {
                _mergedCurves = new List<Curve>(joinCurves);
            }

            _mergedCurves = CloseOpenCurves(_mergedCurves);
        }

        private List<Curve> CloseOpenCurves(List<Curve> curves) {

            foreach (var curve in curves) {

                if (!curve.IsClosed) {

                    if (curve.IsClosable(0.01)) { 
                        curve.MakeClosed(0.01);
                    }
                }
            }

            return curves;
        }
    }
}
