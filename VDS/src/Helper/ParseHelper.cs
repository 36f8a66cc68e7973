/*
 * Converts strings to numbers and booleans, returning a caller-supplied default, and escapes text
 * for XML. Each parser returns the default for null, empty or whitespace input or when parsing
 * fails. Floating-point parsing first tries the invariant culture, then falls back to the
 * installed specific cultures.
 */
using System.Linq;

namespace ZALVAREN.VDS.Helper
{
    public static class ParseHelper
    {
        public static double DoubleParse(string number, double defaultValue = 0.0)
        {
            // A comma is first turned into a dot, so "1,5" parses as 1.5 under the invariant
            // culture. If that fails, the query is lazy: Select reads the captured result right
            // after Where's TryParse succeeds. So the value comes from the first culture that
            // accepts the text, or is defaultValue when none does.
            return (!string.IsNullOrWhiteSpace(number)) ? (double.TryParse(number.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).Where<System.Globalization.CultureInfo>((System.Globalization.CultureInfo ci) => double.TryParse(number.Replace(',', '.'), System.Globalization.NumberStyles.Float, ci, out result)).Select<System.Globalization.CultureInfo, double>((System.Globalization.CultureInfo _) => result).DefaultIfEmpty<double>(defaultValue).First<double>()) : defaultValue;
        }

        public static float FloatParse(string number, float defaultValue = 0f)
        {
            // Mirrors DoubleParse step for step, producing a float.
            return (!string.IsNullOrWhiteSpace(number)) ? (float.TryParse(number.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).Where<System.Globalization.CultureInfo>((System.Globalization.CultureInfo ci) => float.TryParse(number.Replace(',', '.'), System.Globalization.NumberStyles.Float, ci, out result)).Select<System.Globalization.CultureInfo, float>((System.Globalization.CultureInfo _) => result).DefaultIfEmpty<float>(defaultValue).First<float>()) : defaultValue;
        }

        public static short ShortParse(string number, short defaultValue = 0)
        {
            // Integer style accepts surrounding whitespace and a leading sign but no decimal point
            // or group separator. Out-of-range text such as "40000" fails TryParse and yields
            // defaultValue.
            return (!string.IsNullOrWhiteSpace(number)) ? (short.TryParse(number, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : defaultValue) : defaultValue;
        }

        public static int IntParse(string number, int defaultValue = 0)
        {
            return (!string.IsNullOrWhiteSpace(number)) ? (int.TryParse(number, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : defaultValue) : defaultValue;
        }

        public static long LongParse(string number, long defaultValue = 0L)
        {
            // " -12 " gives -12, while "1.0" gives defaultValue.
            return (!string.IsNullOrWhiteSpace(number)) ? (long.TryParse(number, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : defaultValue) : defaultValue;
        }

        public static bool BoolParse(string number, bool defaultValue = false)
        {
            // bool.TryParse accepts "true" or "false" in any letter case, so "1" or "yes" yields
            // defaultValue.
            return (!string.IsNullOrWhiteSpace(number)) ? (bool.TryParse(number, out var result) ? result : defaultValue) : defaultValue;
        }

        public static string FormatTextForXML(string text)
        {
            if (text == null)
            {
                return "";
            }

            // Ampersands must be escaped first; otherwise the '&' inside the entities added below
            // would be escaped again.
            text = text.Replace("&", "&amp;");
            text = text.Replace("\"", "&quot;");
            text = text.Replace("<", "&lt;");
            text = text.Replace(">", "&gt;");

            // Iterates a snapshot taken after entity escaping. Because Replace matches by value,
            // growth of text does not disturb the indices.
            char[] charArray = text.ToCharArray();
            for (System.Int32 i = 0; i < charArray.Length; i++)
            {
                // A surrogate pair becomes a single reference to the code point it encodes.
                if (char.IsHighSurrogate(charArray[i]) && i + 1 < charArray.Length && char.IsLowSurrogate(charArray[i + 1]))
                {
                    text = text.Replace(new string(charArray, i, 2), "&#" + char.ConvertToUtf32(charArray[i], charArray[i + 1]).ToString() + ";");
                    // Skips the low surrogate so the check below does not also handle it alone.
                    i++;
                    continue;
                }

                // Characters above 127 become decimal references, for example 'é' (233) becomes
                // "&#233;". Replace handles every occurrence at once.
                if (charArray[i] > 127)
                {
                    text = text.Replace(charArray[i].ToString(), "&#" + ((System.Int32)charArray[i]).ToString() + ";");
                }

                // Control characters, including tab, newline and carriage return, become spaces.
                if (charArray[i] < 32)
                {
                    text = text.Replace(charArray[i].ToString(), " ");
                }
            }

            return text;
        }
    }
}
