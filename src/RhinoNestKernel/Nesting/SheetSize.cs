using System;
using System.Drawing;
using RhinoNestKernel;

namespace RhinoNestKernel.Nesting
{
    #region SheetSize

    /// <summary>
    /// Represents a sheet on which the parts are cut
    /// </summary>
    public class SheetSize
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x">Size in the direction of the X axis</param>
        /// <param name="y">Size in the direction of the Y axis</param>
        public SheetSize(double x, double y)
        {
            X = x;
            Y = y;
        }
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Formats both sides with two decimals through a translated template. The "###" part
            // has no fixed integer digits, so 0.5 shows as ".50".
            return String.Format(Translate.CommonStrings("Nest610"), X.ToString("###.00"), Y.ToString("###.00"));
        }

        /// <summary>
        /// The size in the direction of the X axis
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// The size in the direction of the Y axis
        /// </summary>
        public double Y { get; set; }

    }
    #endregion
}
