/*
 * Combinable bit flags; ReportResult reserves 1 for Success, so its DXF is 4, not 2.
 */
using System;

namespace RhinoNestKernel.Report
{
  [Flags]
  public enum ReportTarget
  {
    Rhino = 1,
    DXF = 2,
    HPGL = 4,
    SVG = 8,
    JPG = 16
  }

  [Flags]
  public enum ReportResult
  {
    Success = 1,
    Rhino = 2,
    DXF = 4,
    SVG = 8,
    HPGL = 16,
    JPG = 32
  }
}
