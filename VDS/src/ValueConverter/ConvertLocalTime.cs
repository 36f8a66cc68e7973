using System;
using System.Globalization;
using System.Windows.Data;

namespace ZALVAREN.VDS.ValueConverter
{
    /// <summary>Shows a UTC time in the time zone chosen in the settings (the computer's own if none).</summary>
    public class ConvertLocalTime : IValueConverter
    {
        /// <summary>Time zone id, set from the user settings.</summary>
        public static string LocalTimeZone { get; set; } = string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime utc))
            {
                return value;
            }
            TimeZoneInfo zone = string.IsNullOrEmpty(LocalTimeZone) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(LocalTimeZone);
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zone);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime local))
            {
                return value;
            }
            TimeZoneInfo zone = string.IsNullOrEmpty(LocalTimeZone) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(LocalTimeZone);
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), zone);
        }
    }
}
