/*
 * Converts loosely typed objects into strings, booleans and doubles. Null or blank input gives an
 * empty string, false or zero instead of an error. ToBool reads the text that ToString produces.
 */
using System;
using System.Globalization;
using System.Numerics;

namespace MelraRa.Utils
{
    public static class Converter
    {
        public static CultureInfo EnglishCulture = new CultureInfo("en-US");
        public static CultureInfo GermanCulture = new CultureInfo("de-DE");

        public static string ToString(object value, CultureInfo outputCulture = null)
        {
            if (value == null)
            {
                return "";
            }

            if (outputCulture != null)
            {
                return Convert.ToString(value, outputCulture);
            }

            return Convert.ToString(value);
        }

        public static bool ToBool(object value)
        {
            if (value == null || value.ToString().Trim().Length == 0)
            {
                return false;
            }
            try
            {
                // This is a substring match on the upper-cased text, so "10" and "not yes" both
                // give true, while "0" and "no" give false.
                return ToString(value).ToUpper().Contains("YES") || ToString(value).ToUpper().Contains("TRUE") || ToString(value).ToUpper().Contains("1");
            }
            catch
            {
                return Convert.ToBoolean(value);
            }
        }

        public static double ToDouble(object value, NumberFormatInfo numberFormatInfo = null, bool americanFormat = false)
        {
            if (value == null || value.ToString().Trim().Length == 0)
            {
                return 0;
            }
            // This flag replaces any numberFormatInfo passed in, so "1,234.5" reads as 1234.5
            // whatever the current culture is.
            if (americanFormat)
            {
                numberFormatInfo = new NumberFormatInfo();
                numberFormatInfo.NumberDecimalSeparator = ".";
                numberFormatInfo.NumberGroupSeparator = ",";
                numberFormatInfo.NumberGroupSizes = new[] { 3 };
            }
            try
            {
                if (numberFormatInfo != null)
                {
                    return Convert.ToDouble(value, numberFormatInfo);
                }

                return Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
