using System;
using FenraLin.Extensions;

namespace FenraLin.Helpers
{
    public static class DisplayHelper
    {
        /// <summary>
        /// G29 drops trailing zeros, so 1.500 becomes "1.5" and 2.00 becomes "2".
        /// </summary>
        public static String RemoveTrailingZerosFromNumericValue(this String value)
        {
            return value.GetAsDecimal().ToString("G29");
        }

        public static String RemoveTrailingZerosFromNumericValue(this Decimal value)
        {
            return value.ToString("G29");
        }

        /// <summary>
        /// For double and float, "G" prints the shortest text that reads back as the same value, so
        /// 140.7f shows as "140.7" and no binary rounding noise shows up.
        /// </summary>
        public static String RemoveTrailingZerosFromNumericValue(this Double value)
        {
            return value.ToString("G");
        }

        public static String RemoveTrailingZerosFromNumericValue(this Single value)
        {
            return value.ToString("G");
        }
    }
}
