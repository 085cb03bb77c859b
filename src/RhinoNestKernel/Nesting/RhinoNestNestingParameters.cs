/*
 * Holds the settings for one nesting run as plain read-write properties with no range or
 * consistency checks. The default constructor fills in starting values, and the copy constructor
 * carries eleven settings over from another instance. AutomaticNesting, StopCalculation and
 * Inicialized are set by neither constructor, so every new instance, a copy included, starts with
 * all three false.
 */
using System.Net.Mime;
using Rhino.Collections;
using Rhino.Geometry;

namespace RhinoNestKernel.Nesting
{
    #region RhinoNestNestingParameters

    public class RhinoNestNestingParameters
    {
        /// <summary>
        /// Spacing starts at zero for both item-to-item and item-to-sheet distance. Precision and
        /// polyline tolerance share 0.1, and only the limits and the criterion differ from their
        /// type defaults; every option flag stays off.
        /// </summary>
        public RhinoNestNestingParameters()
        {
            Criterion = GlobalNestingCriterion.MinX;
            DistanceItemToItem = 0;
            DistanceItemToSheet = 0;
            DistancePrecision = 0.1;
            PolylineTolerance = 0.1;
            PolylineAngleTolerance = 10;
            TimeOut = 90;
            LimitVariants = 20;
            OptimizeTolerance = false;
            RectangularShape = false;
            DeleteOriginal = false;
        }

        /// <summary>
        /// copyParameters must be non-null, since its properties are read directly. The three state
        /// flags are not transferred, so a copy never inherits a StopCalculation or Inicialized
        /// value of true from its source.
        /// </summary>
        public RhinoNestNestingParameters(RhinoNestNestingParameters copyParameters)
        {
            Criterion = copyParameters.Criterion;
            DistanceItemToItem = copyParameters.DistanceItemToItem;
            DistanceItemToSheet = copyParameters.DistanceItemToSheet;
            DistancePrecision = copyParameters.DistancePrecision;
            TimeOut = copyParameters.TimeOut;
            LimitVariants = copyParameters.LimitVariants;
            PolylineTolerance = copyParameters.PolylineTolerance;
            PolylineAngleTolerance = copyParameters.PolylineAngleTolerance;
            OptimizeTolerance = copyParameters.OptimizeTolerance;
            RectangularShape = copyParameters.RectangularShape;
            DeleteOriginal = copyParameters.DeleteOriginal;
        }

        /// <summary>
        /// Backing fields. Each property below passes values straight through, so zero, negative or
        /// otherwise out-of-range numbers are stored as given.
        /// </summary>
        private bool _automaticNesting;
        private GlobalNestingCriterion _criterion;
        private double _distancePrecision;
        private int _limitVariants;
        private int _timeOut;
        /// <summary>
        /// StopCalculation and Inicialized are state flags kept beside the settings. Unlike the
        /// settings, they are reset rather than copied by the copy constructor.
        /// </summary>
        private bool _stopCalculation;
        private bool _inicialized;
        private double _distanceItemToItem;
        private double _distanceItemToSheet;
        private double _polylineTolerance;
        private double _polylineAngleTolerance;
        private bool _optimizeTolerance;
        private bool _rectangularShape;
        private bool _deleteOriginal;

        public bool AutomaticNesting
        {
            get { return _automaticNesting; }
            set { _automaticNesting = value; }
        }

        public GlobalNestingCriterion Criterion
        {
            get { return _criterion; }
            set { _criterion = value; }
        }

        public double DistancePrecision
        {
            get { return _distancePrecision; }
            set { _distancePrecision = value; }
        }

        public int LimitVariants
        {
            get { return _limitVariants; }
            set { _limitVariants = value; }
        }

        public int TimeOut
        {
            get { return _timeOut; }
            set { _timeOut = value; }
        }

        public bool StopCalculation
        {
            get { return _stopCalculation; }
            set { _stopCalculation = value; }
        }

        public bool Inicialized
        {
            get { return _inicialized; }
            set { _inicialized = value; }
        }

        public double DistanceItemToItem
        {
            get { return _distanceItemToItem; }
            set { _distanceItemToItem = value; }
        }

        public double DistanceItemToSheet
        {
            get { return _distanceItemToSheet; }
            set { _distanceItemToSheet = value; }
        }

        public double PolylineTolerance
        {
            get { return _polylineTolerance; }
            set { _polylineTolerance = value; }
        }

        public double PolylineAngleTolerance
        {
            get { return _polylineAngleTolerance; }
            set { _polylineAngleTolerance = value; }
        }

        public bool OptimizeTolerance
        {
            get { return _optimizeTolerance; }
            set { _optimizeTolerance = value; }
        }

        public bool RectangularShape
        {
            get { return _rectangularShape; }
            set { _rectangularShape = value; }
        }
        public bool DeleteOriginal
        {
            get { return _deleteOriginal; }
            set { _deleteOriginal = value; }
        }
    }

    #endregion
}
