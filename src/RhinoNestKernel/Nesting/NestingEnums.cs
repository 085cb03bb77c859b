/*
 * Defines the option sets for a nesting run: how placements are scored on a sheet, how each part's
 * orientation is chosen, and which rotations a part may take. Each member carries a Description
 * attribute whose text is its display label, separate from the identifier. ResultKernel is a fixed
 * 20-byte record of where one item landed on one sheet.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace RhinoNestKernel.Nesting
{
  /// <summary>
  /// Members take implicit values 0 to 13 in declaration order, so inserting or reordering members
  /// changes any stored or passed integer value.
  /// </summary>
  public enum GlobalNestingCriterion
  {
    [Description("MinX")]
    MinX,
    [Description("Min Perimeter Of Nested")]
    MinPerimeterOfNested,
    [Description("Min Spacer Of Nested")]
    MinSpacerOfNested,
    [Description("Max Free Space")]
    MaxFreeSpace,
    [Description("Min Lost Regions")]
    MinLostRegions,
    [Description("Lower Left Point")]
    LowerLeftPoint,
    [Description("Lower Right Point")]
    LowerRightPoint,
    [Description("Random")]
    Random,
    [Description("Center Min Addition XY")]
    CenterMinAdditionXy,
    [Description("Center Min Multiplication XY")]
    CenterMinMultiplicationXy,
    [Description("Center Min Addition X2Y2")]
    CenterMinAdditionX2Y2,
    [Description("Center Min Max XY")]
    CenterMinMaxXy,
    [Description("Try Every")]
    TryEvery,
    [Description("Try Every Center")]
    TryEveryCenter
  }
}
namespace RhinoNestKernel.Nesting
{
  public enum ObjectCriterion
  {
    /// <summary>
    /// Unset is -1, outside the 0-based run of real criteria, and its label reads Varies rather
    /// than Unset.
    /// </summary>
    [Description("Varies")]
    Unset = -1,
    [Description("Given Orientation As Basic One")]
    GivenOrientationAsBasicOne = 0,
    [Description("Minimize Size By X")]
    MinimizeSizeByX,
    [Description("Minimize Size By Y")]
    MinimizeSizeByY,
    [Description("Minimize Perimeter")]
    MinimizePerimeter,
    [Description("Minimize Area")]
    MinimizeArea,
    [Description("Perimeter For Pair Identical Of Rectangular Hull Search For Pair")]
    PerimeterForPairIdenticalOfRectangularHullSearchForPair,
    [Description("Perimeter With Minimal Area Of Rectangular Hull Search For Pair")]
    PerimeterWithMinimalAreaOfRectangularHullSearchForPair,
    [Description("Perimeter Pair With Minimal Perimeter Of Rectangular Hull Search For Angle")]
    PerimeterPairWithMinimalPerimeterOfRectangularHullSearchForAngle,
    [Description("Perimeter Pair With Minimal Area Of Rectangular Hull Search For Angle")]
    PerimeterPairWithMinimalAreaOfRectangularHullSearchForAngle,
    [Description("Only Search For Angle For Lattice")]
    OnlySearchForAngleForLattice,
    [Description("Construct Lattice Placement")]
    ConstructLatticePlacement,
    [Description("Perimeter For Pair Identical Of Rectangular Hull Construct Pair")]
    PerimeterForPairIdenticalOfRectangularHullConstructPair,
    [Description("Perimeter With Minimal Area Of Rectangular Hull Construct Pair")]
    PerimeterWithMinimalAreaOfRectangularHullConstructPair,
    [Description("Perimeter Pair With Minimal Perimeter Of Rectangular Hull Construct Pair")]
    PerimeterPairWithMinimalPerimeterOfRectangularHullConstructPair,
    [Description("Perimeter Pair With Minimal Area Of Rectangular Hull Construct Pair")]
    PerimeterPairWithMinimalAreaOfRectangularHullConstructPair,
  }
}
namespace RhinoNestKernel.Nesting
{

  /// <summary>
  /// Values are explicit and not consecutive, and Unset is 9, which lies between Angle45 (7) and
  /// Angle30 (11) rather than below every real option.
  /// </summary>
  public enum ObjectOrientation
  {
    [Description("Unset")]
    Unset = 9,
    [Description("Fixed")]
    Fixed = 0,
    [Description("Mirror")]
    Mirror = 1,
    [Description("+90 -90")]
    Positive90Negative90 = 2,
    [Description("90")]
    Angle90 = 3,
    [Description("60")]
    Angle60 = 5,
    [Description("45")]
    Angle45 = 7,
    [Description("30")]
    Angle30 = 11,
    [Description("15")]
    Angle15 = 23,
    [Description("Free")]
    Free = 71
  }
  /// <summary>
  /// Two 4-byte ints plus three 4-byte floats fill exactly the declared Size of 20 bytes; field
  /// order sets the memory layout, so adding, removing or reordering fields breaks it.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 20, Pack = 4)]
  public struct ResultKernel
  {
    /// <summary>
    /// The item and sheet identifiers are fixed once the struct is created, while position and
    /// angle stay writable.
    /// </summary>
    readonly public int item_ident;
    readonly public int sheet_ident;
    public float x;
    public float y;
    public float angle;
  }
}
