/*
 * Comparison operators as bit flags, so GreaterThan|Equal gives 5; no member is zero.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Core{[Flags]
public enum FilterOperator
{
    Equal=1, //=
    LessThan=2, //<
    GreaterThan=4, //>
    GreaterThanEqual=8, //>=
    LessThanEqual=16, //<=
    InList=32,
    DateRange=64,
    NotEqualTo=128, //<>
    And=256

}}
