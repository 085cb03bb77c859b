/*
 * Declares plain data types and enums shared by the nesting code. They hold no logic, and each
 * enum member has a fixed explicit value.
 */
using System.Drawing;

namespace CurveHelpers {
    internal struct PreviewItem {
        internal int Row;
        internal int Column;
        internal int Page;
        internal double Scale;
        internal string Title;
        internal string Subtitle;
        internal string Caption;
        internal string Footer;
        internal Image Preview;
    }

    internal enum ItemState {
        Unset = 0,
        Pending = 1,
        Active = 2,
        Done = 3,
        Failed = 4,
    }

    internal enum Alignment {
        Start = 0,
        Center = 1,
        End = 2,
        Justify = 3,
        Fill = 4,
        Spread = 5,
    }
}
namespace RhinoNestKernel.Curves {
    /// <summary>
    /// OrganizeCurves.Sort returns NoClosedCures when no input yields a closed curve, and
    /// InvalidCurves when an open curve lies in no boundary.
    /// </summary>
    public enum CheckCurvesResult {
        OK = 0,
        InvalidCurves = 1,
        NoClosedCures = 2
    }
}
namespace RhinoNestKernel.List {
    public enum ListType {
        None = 0,
        TextDot = 1,
        Text = 2,
        Curve = 3
    }

    public enum TextPosition {
        Top = 0,
        Mid = 1,
        Bottom = 2
    }
}
