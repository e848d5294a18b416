using System;

namespace Selmerel.Core
{
    public static class NumberExtensionMethods
    {
        static readonly string[] SizeSuffixes =
                   { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        /// <summary>
        /// Formats a byte count with a binary unit, e.g. 1536 with one decimal place gives "1.5
        /// KB".
        /// </summary>
        public static string SizeSuffix(this Int64 value, int decimalPlaces = 1)
        {
            if (decimalPlaces < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(decimalPlaces));
            }
           

            // Formats the magnitude and prefixes a sign; Int64.MinValue cannot be negated and
            // overflows here.
            if (value < 0)
            {
                return "-" + SizeSuffix(-value, decimalPlaces);
            }

            // Handled apart because the logarithm of zero is undefined.
            if (value == 0)
            {
                return string.Format("{0:n" + decimalPlaces + "} bytes", 0);
            }

            // mag is 0 for bytes, 1 for KB, 2, for MB, etc.
            var mag = (int)Math.Log(value, 1024);

            // 1L << (mag * 10) == 2 ^ (10 * mag) 
            // [i.e. the number of bytes in the unit corresponding to mag]
            decimal adjustedSize = (decimal)value / (1L << (mag * 10));

            // make adjustment when the value is large enough that
            // it would round up to 1000 or more
            if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
            {
                // Moves up one unit when rounding would show four digits: 1048000 bytes is 1023.4
                // KB, but 1048575 rounds to 1024.0 so it prints "1.0 MB" instead.
                mag += 1;
                adjustedSize /= 1024;
            }

            return string.Format("{0:n" + decimalPlaces + "} {1}",
                adjustedSize,
                SizeSuffixes[mag]);
        }
    }
}
