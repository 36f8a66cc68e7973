/*
 * Static pass-throughs to DateTime OLE Automation conversion and culture-dependent short date,
 * time and combined formatting.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  public class OsSpecificMethods
  {
    public static double ToOADate(DateTime t)
    {
      return t.ToOADate();
    }

    public static DateTime FromOADate(double t)
    {
      return DateTime.FromOADate(t);
    }

    public static string ToShortDateString(DateTime t)
    {
      return t.ToShortDateString();
    }

    public static string ToShortTimeString(DateTime t)
    {
      return t.ToShortTimeString();
    }

    /// <summary>
    /// The parameterless ToString uses the current culture's general format, which is the short
    /// date followed by the long time.
    /// </summary>
    public static string ToShortDateTimeString(DateTime dateTime)
    {
      return dateTime.ToString();
    }
  }
}
