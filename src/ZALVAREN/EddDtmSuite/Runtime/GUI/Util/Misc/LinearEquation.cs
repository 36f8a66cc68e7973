/*
 * Represents a straight line through point P with slope M. From builds it from two points whose X
 * values increase, and Scale evaluates it at any x.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util.Misc
{
    public class LinearEquation {
      public readonly Point P;
      public readonly double M;

      // y = m(x− px) + py
      public double Scale(double x) { return M * (x - P.X) + P.Y; }

      public LinearEquation(Point p, double m) {
        P = p;
        M = m;
      }

      public static LinearEquation From(Point p1, Point p2) {
        if (p1.X >= p2.X) {
          throw new System.ArgumentException("p1.X must be smaller than p2.X");
        }
        // With p1.X strictly smaller than p2.X, the divisor is always positive and never zero.
        var m = (p2.Y - p1.Y) / (p2.X - p1.X);
        return new LinearEquation(p1, m);
      }
    }
}
