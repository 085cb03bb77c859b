using System;

namespace CurveHelpers
{
    /// <summary>
    /// Raised where a licensed feature is used without a valid licence.
    /// </summary>
    public class LicenseException : Exception
    {
        public LicenseException()
            : base(RNLocalization.Localize.sRhinoNest_Invalid_License)
        {
        }
    }
}
