/*
 * Immutable two-dimensional point with double coordinates, used as a node of the interpolation
 * table.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util.Misc
{
    public class Point {
      public readonly double X;
      public readonly double Y;

      public Point(double x, double y) {
        X = x;
        Y = y;
      }
    }
}
