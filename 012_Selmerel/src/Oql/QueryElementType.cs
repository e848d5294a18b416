/*
 * Flag values are powers of two, so they combine: Filter | Result is 3.
 */
using System;

namespace Selmerel.Oql
{
    [Flags]
    public enum QueryElementType
    {
        Unknown = 0,
		Filter  =  1,
		Result   =  2,
        CQLElem = 4,
        MissingFK = 8
    }
}
