/*
 * Describes a sequence of dates divided into a number of bins, with optional lower and upper
 * bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Visualization
{
    public class TimeInterval
    {
        public TimeInterval(int bins, IEnumerable<DateTime> ranges, DateTime? lower, DateTime? upper = null)
        {
            Bins = bins;
            Ranges = ranges;
            LowerBound = lower;
            UpperBound = upper;
        }

        public int Bins { get; }

        /// <summary>
        /// Ranges is enumerated again on every read of RangeCount or Width.
        /// </summary>
        public int RangeCount => Ranges.ToArray().Length;

        public DateTime? LowerBound { get; set; }

        public DateTime? UpperBound { get; set; }

        public IEnumerable<DateTime> Ranges { get; }

        /// <summary>
        /// Integer division: 10 dates over 3 bins give a width of 3, and 0 bins throws
        /// DivideByZeroException.
        /// </summary>
        public int Width => RangeCount / Bins;
    }
}
