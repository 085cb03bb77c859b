using System;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using Rhino.Commands;
namespace CurveHelpers
{
    #region PARt
    /// <summary>
    /// Internal usage of a profile
    /// </summary>
    class TabCurve
    {
        private NurbsCurve _baseCurve;
        private List<double> _cuttedParameters;
        private List<Tuple<double, double>> _trimsParameters;
        public TabCurve(Curve crv)
        {
            // Held as NURBS so the domain used for trimming matches the one the cut parameters
            // were measured on.
            this._baseCurve = crv.ToNurbsCurve();
            // close curve picking start point
            double parameterStart;


            // The parameter found here is never stored, so this call has no effect on later
            // results.
            _baseCurve.ClosestPoint(_baseCurve.PointAtStart, out parameterStart);
            _cuttedParameters = new List<double>();
        }

        /// <summary>
        /// Add a notch parameter
        /// </summary>
        /// <param name="param"></param>
        public void AddCutParameter(double param)
        {
            _cuttedParameters.Add(param);
        }

        /// <summary>
        /// All notches is stored in NotchParameter, use this to create new parameters on left and right with a real lenght
        /// </summary>
        /// <param name="lenght"></param>
        public void ComputeTabRanges(float lenght)
        {
            // The length is in model units and is walked along the curve, not in parameter space.
            double l = lenght;

            if (_baseCurve != null)
            {
                // first stablish trims params list
                _trimsParameters = new List<Tuple<double, double>>();
                // copy curve
                Curve copy = _baseCurve.DuplicateCurve();

                // create parameters for each intersection
                foreach (var item in _cuttedParameters)
                {
                    // change seam to notch
                    if (copy.ChangeClosedCurveSeam(item))
                    {
                        // create parameters for both sides
                        double tLeft, tRight;

                        // get the point before
                        Point3d ptBefore = copy.PointAtLength(copy.GetLength() - l);
                        // After the seam moves to the cut, length l is just past the cut and total
                        // length minus l is just before it; for a 100-unit loop and l = 5 these
                        // are 5 units on each side.
                        Point3d ptAfter = copy.PointAtLength(l);

                        // get parameter in base curve
                        _baseCurve.ClosestPoint(ptBefore, out tLeft);
                        _baseCurve.ClosestPoint(ptAfter, out tRight);

                        // Stored normalized to 0..1 so the ranges do not depend on the curve's
                        // domain; a cut is skipped when ChangeClosedCurveSeam fails, such as on an
                        // open curve.
                        _trimsParameters.Add(new Tuple<double, double>(_baseCurve.Domain.NormalizedParameterAt(tLeft), _baseCurve.Domain.NormalizedParameterAt(tRight)));
                    }
                }
            }

            // Tuples sort by Item1, so ranges are ordered by their left end along the curve;
            // GetTrimCurves relies on this order to pair neighbours.
            _trimsParameters.Sort();
        }

        /// <summary>
        /// Get the pieces around each intersection
        /// </summary>
        /// <returns></returns>
        public List<Curve> GetInternalCurves()
        {
            List<Curve> trims = new List<Curve>();

            foreach (var item in _trimsParameters)
            {
                // translate normal to curve's domain
                double tLeft = _baseCurve.Domain.ParameterAt(item.Item1);
                double tRight = _baseCurve.Domain.ParameterAt(item.Item2);
                // A range touching either end of the domain is dropped, so a tab across the seam
                // yields no inner piece.
                if (tLeft > _baseCurve.Domain.T0 && tRight < _baseCurve.Domain.T1)
                {
                    trims.Add(_baseCurve.Trim(tLeft, tRight));
                }
            }

            return trims;
        }


        public List<Curve> GetTrimCurves()
        {
            List<Curve> trims = new List<Curve>();
            // Each piece runs from the right end of one tab to the left end of the next, giving
            // the curve between tabs; an empty range list returns an empty list.
            for (int i = 0; i < _trimsParameters.Count; i++)
            {
                double tLeft, tRight;
                // if it's the last item play with trims circularly
                if (i == _trimsParameters.Count - 1)
                {
                    // translate normal to curve's domain
                    tLeft = _baseCurve.Domain.ParameterAt(_trimsParameters[0].Item1);
                    // The last piece wraps past the seam: from the last tab's right end back round
                    // to the first tab's left end, which is why Trim gets tRight before tLeft.
                    tRight = _baseCurve.Domain.ParameterAt(_trimsParameters[i].Item2);
                    if (tRight > _baseCurve.Domain.T0 && tLeft < _baseCurve.Domain.T1)
                    {
                        trims.Add(_baseCurve.Trim(tRight, tLeft));
                    }
                }
                else
                {
                    // translate normal to curve's domain
                    double tLeft_1 = _baseCurve.Domain.ParameterAt(_trimsParameters[i + 1].Item1);
                    double tRight_1 = _baseCurve.Domain.ParameterAt(_trimsParameters[i].Item2);
                    // Overlapping neighbouring tabs, where the next left end is not beyond this
                    // right end, leave no piece between them.
                    if (tLeft_1 > tRight_1)
                    {
                        if (tRight_1 > _baseCurve.Domain.T0 && tLeft_1 < _baseCurve.Domain.T1)
                        {
                            trims.Add(_baseCurve.Trim(tRight_1, tLeft_1));
                        }
                    }
                }
            }

            return trims;
        }
    }
    #endregion
}
