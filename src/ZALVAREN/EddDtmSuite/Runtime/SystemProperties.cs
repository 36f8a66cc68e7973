/*
 * Reports the decimal separator of the WinForms application's current culture, e.g. "," or ".".
 */
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class SystemProperties
    {
        public static string NumberDecimalSeparator()
        {
            return System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }
    }
}
