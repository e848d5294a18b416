/*
 * Enumerations for saved query filters: boolean choices, relative date ranges and their
 * categories, who may see a filter, what input a filter takes and comparison operators. Every
 * member has an explicit value, so reordering members leaves stored numbers unchanged.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Query
{
    /// <summary>
    /// True is 0, so an unset field of this type defaults to True rather than NotSet.
    /// </summary>
    public enum BoolValueType
    {
        True = 0,
        False = 1,
        NotSet = 2
    }

    public enum DateFilterCategory
    {
        CalendarDays = 0,
        CalendarWeeks = 1,
        CalendarMonths = 2,
        CalendarQuarters = 3,
        CalendarYears = 4,
        Hours = 5,
        Minutes = 6,
        FiscalQuarters = 7,
        FiscalYears = 8
    }

    public enum DateFilterType
    {
        Today = 0,
        Tomorrow = 1,
        Yesterday = 2,
        ThisWeek = 3,
        NextWeek = 4,
        PreviousWeek = 5,
        ThisMonth = 6,
        NextMonth = 7,
        PreviousMonth = 8,
        PreviousTwoMonths = 9,
        PreviousAndThisMonth = 10,
        ThisQuarter = 11,
        NextQuarter = 12,
        PreviousQuarter = 13,
        PreviousTwoQuarters = 14,
        ThisYear = 15,
        NextYear = 16,
        PreviousYear = 17,
        ThisHour = 18,
        NextHour = 19,
        PreviousHour = 20,
        Last60Minutes = 21,
        Next60Minutes = 22,
        CurrentFiscalYear = 23,
        NextFiscalYear = 24,
        PreviousFiscalYear = 25,
        CurrentFiscalQuarter = 26,
        NextFiscalQuarter = 27,
        PreviousFiscalQuarter = 28,
        ToDate = 29
    }

    public enum FilterAccessType
    {
        Global = 0,
        Personal = 1,
        System = 2
    }

    /// <summary>
    /// None is 3, not 0, so the default InputType is SingleValue.
    /// </summary>
    public enum InputType
    {
        SingleValue = 0,
        Range = 1,
        List = 2,
        None = 3
    }

    /// <summary>
    /// No member has the value 18, so casting 18 gives an unnamed Operator; FlagEqual follows
    /// IsNotEmptyString at 19.
    /// </summary>
    public enum Operator
    {
        EqualTo = 0,
        NotEqualTo = 1,
        LessThan = 2,
        LessThanEqualTo = 3,
        GreaterThan = 4,
        GreaterThanEqualTo = 5,
        Between = 6,
        NotBetween = 7,
        InList = 8,
        NotInList = 9,
        RelativeRange = 10,
        BeginsWith = 11,
        PartialMatch = 12,
        KeywordSearch = 13,
        IsNull = 14,
        IsNotNull = 15,
        IsEmptyString = 16,
        IsNotEmptyString = 17,
        FlagEqual = 19,
        Like = 20
    }
}
