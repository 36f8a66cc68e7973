using System;
using System.Globalization;
using System.Windows.Data;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Gives the text of the id in ConverterParameter. Bound to LanguageShortname, so the text is read again when the
    /// language changes.
    /// </summary>
    public class TextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DtmTexte.Text((string)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
