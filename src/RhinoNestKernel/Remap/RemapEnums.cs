
/*
 * Two three-way choices, each either None or an X/Y axis.
 */
namespace RhinoNestKernel.Remap
{
  public enum MinimizeCrtirion { None, X, Y }

  public enum FlipType { None, X, Y }
}
