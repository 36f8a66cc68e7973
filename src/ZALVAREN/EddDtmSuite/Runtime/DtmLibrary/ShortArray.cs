using System.Globalization;
using System.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Curve values as hex text: four upper-case digits a value, highest digit first, with no
    /// separator.
    /// </summary>
    public class ShortArray
    {
        /// <summary>
        /// { 1, -2 } gives "0001FFFE".
        /// </summary>
        public static string ShortToHex(short[] values)
        {
            StringBuilder sb = new StringBuilder(values.Length * 4);
            foreach (short value in values)
            {
                sb.Append(value.ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// "0001FFFE" gives { 1, -2 }; digits after the last full group of four are not read.
        /// </summary>
        public static short[] HexToShort(string hex)
        {
            short[] values = new short[hex.Length / 4];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = short.Parse(hex.Substring(i * 4, 4), NumberStyles.HexNumber);
            }
            return values;
        }
    }
}
