/*
 * Maps values piecewise-linearly through a point list sorted by X. The constructor turns each pair
 * of neighbouring points into one LinearEquation section, and Scale finds the section for a value
 * and evaluates it. FindSection starts at the section used last and walks left or right from
 * there, so a run of nearby values needs few steps. Values left of the first point or right of the
 * last are extrapolated with the outermost section. Because the cursor _curIndex is mutable, each
 * Scale call changes the object.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class LinearInterpolationTable {
      private readonly IList<LinearEquation> _sections;
      /// <summary>
      /// Index of the section last returned by FindSection, kept between calls as the starting
      /// point of the next search.
      /// </summary>
      private int _curIndex;
      private readonly int _maxIndex;

      // must be sorted monotonous in ascending order; throws ArgumentException otherwise
      public static LinearInterpolationTable CreateFrom(ReadOnlyCollection<Point> points) {
        CheckIfSortedStrictlyMonotonicInAscendingOrder(points);

        return new LinearInterpolationTable(points);
      }

      public double Scale(double value) { return FindSection(value).Scale(value); }

      private LinearInterpolationTable(ReadOnlyCollection<Point> points) {
        var count = points.Count;

        // empty for count <= 1, no interpolation is possible at all
        var sections = new List<LinearEquation>();
        for (var i = 1u; i < count; ++i) {
          sections.Add(LinearEquation.From(points[(int)i - 1], points[(int)i]));
        }

        _sections = sections.AsReadOnly();
        _maxIndex = _sections.Count - 1;
        _curIndex = 0;
      }

      private LinearEquation FindSection(double value) {
        var cur_section = _sections[_curIndex];
        while (true) {
          // already on the left side
          if (value < cur_section.P.X) {
            if (_curIndex == 0) { break; }
            _curIndex--;
          }
          else {
            if (_curIndex == _maxIndex) { break; }
            var right = _sections[_curIndex + 1];
            // A value equal to the next section's start belongs to that next section; for points
            // (0,0),(10,5),(20,25), the value 10 gets slope 2.
            if (value < right.P.X) { break; }
            _curIndex++;
          }
          cur_section = _sections[_curIndex];
        }

        return cur_section;
      }

      private static void CheckIfSortedStrictlyMonotonicInAscendingOrder(IList<Point> points) {
        var len = points.Count;
        for (var i = 1; i < len; ++i) {
          // Equal X values are rejected too, so no section can have a zero-width interval.
          if (points[i - 1].X >= points[i].X) {
            throw new ArgumentException($"p[{i-1}].X={points[i-1].X} is greater or equal than p[{i}]={points[i]}! Points must be sorted strictly monotonic in ascending order!");
          }
        }
      }
    }
}
