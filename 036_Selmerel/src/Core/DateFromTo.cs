/*
 * Holds a date range as two public fields, From and To.
 */
using System;

namespace Selmerel.Core
{

    public class DateFromTo
    {
        public DateTime From;
        public DateTime To;

        public DateFromTo() { }
    }
}
