using System;
using System.Globalization;

namespace torronex
{
    public class MathMethods
    {
        /// <summary>
        /// True for a number in the current culture (decimals and exponent forms such as 1E-14)
        /// and for the imaginary unit i.
        /// </summary>
        public static bool IsNumber(string s)
        {
            if (s == "i")
                return true;
            string digits = s.StartsWith("-") ? s.Substring(1) : s;
            double d;
            return digits.Length > 0 && (Char.IsDigit(digits[0]) || digits[0] == LangSelection.sep)
                && Double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
        }

        /// <summary>
        /// A decimal number without the zeros that trail its fraction.
        /// </summary>
        public static string LongNumber(string s)
        {
            if (s.IndexOf(LangSelection.sep) >= 0)
                s = s.TrimEnd('0').TrimEnd(LangSelection.sep);
            return (s == "-0" || s == "") ? "0" : s;
        }

        /// <summary>
        /// The number written out in full, without an exponent.
        /// </summary>
        public static string LongNumber(double d)
        {
            return LongNumber(d.ToString("F15", CultureInfo.CurrentCulture));
        }
    }
}
