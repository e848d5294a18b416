/*
 * Configures SQL pushdown for PostgreSQL. The constructor fills SqlFunctionMap and
 * TypeNameForCast, sets provider flags and creates a DatabaseInfo for the PostgreSql provider.
 * Most functions are plain format templates. Date arithmetic and date differences are handled by
 * overrides that choose a map key from the TimeInterval, fetch its template through GetFunctionMap
 * with matching parameter types, and fill it with SQL rendered by that DatabaseInfo. The overrides
 * return a SqlSnippetExpression holding finished SQL text rather than an expression tree.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public class PostgreSqlPushdownInfo : DbProviderPushdownInfo
{
    /// <summary>
    /// An extra map key, used only by AddDate, for adding days to a Date-typed column after casting
    /// it to date.
    /// </summary>
    protected const string AddDaysWithCasting = "AddDaysWithCasting";
    /// <summary>
    /// Renders SqlExpression trees to PostgreSQL text so the overrides can splice them into
    /// templates; it is set once in the constructor.
    /// </summary>
    private DatabaseInfo DatabaseInfo { get; }
    public PostgreSqlPushdownInfo()
    {
        PopulateSqlFunctionMap();
        PopulateAggregateFunctions();
        UseUsingForDeletes = true;
        SupportsPartialRecordDistinct = true;
        UseJoinInSyncUpdate = false;
        // Boolean constants stay booleans, in line with the true/false results of the StartsWith,
        // EndsWith and Contains templates below.
        ChangeBooleanConstantsToInteger = false;
        DatabaseInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.PostgreSql
        };
    }

    private void PopulateSqlFunctionMap()
    {
        // The parentheses keep the || operator grouped when the result is embedded in a larger
        // expression.
        SqlFunctionMap.Add(Concatenate, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "({0} || {1})"));
        SqlFunctionMap.Add(Length, new FunctionMap(true, new[] { typeof(string) }, "char_length({0})"));
        SqlFunctionMap.Add(ToLower, new FunctionMap(true, new[] { typeof(string) }, "lower({0})"));
        // position is one-based and returns 0 on a miss, so subtracting 1 gives 2 for Find('c',
        // 'abc') and -1 when the text is absent.
        SqlFunctionMap.Add(Find,
            new FunctionMap(true, new[] { typeof(string), typeof(string) }, "(position({0} in {1}) - 1)"));
        SqlFunctionMap.Add(TrimStart, new FunctionMap(true, new[] { typeof(string) }, "trim(leading from {0})"));
        SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, new[] { typeof(string) }, "trim(trailing from ({0}))"));
        SqlFunctionMap.Add(Trim, new FunctionMap(true, new[] { typeof(string) }, "trim(both from ({0}))"));
        // Adds 1 to the zero-based start: Substring(s, 2, 3) becomes substr(s, (2) + 1, 3).
        SqlFunctionMap.Add(Substring,
            new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(long) }, "substr({0}, ({1}) + 1, {2})"));
        SqlFunctionMap.Add(Substring, new FunctionMap(true, new[] { typeof(string), typeof(long) },
            "substr({0}, ({1}) + 1)"));
        SqlFunctionMap.Add(ToUpper, new FunctionMap(true, new[] { typeof(string) }, "upper({0})"));
        SqlFunctionMap.Add(Left, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "left({0},{1})"));
        SqlFunctionMap.Add(Right, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "right({0},{1})"));
        SqlFunctionMap.Add(Reverse, new FunctionMap(true, new[] { typeof(string) }, "reverse({0})"));
        SqlFunctionMap.Add(ToString1, new FunctionMap(true, new[] { typeof(object) }, "cast({0} as text)"));
        // nullif turns empty text into NULL, then coalesce turns NULL into '0' before the cast. So
        // '' and NULL both give 0, and '42' gives 42; the decimal and real entries follow the same
        // pattern.
        SqlFunctionMap.Add(ToInteger, new FunctionMap(true, new[] { typeof(object) }, "cast(coalesce(nullif({0},''),'0') as int8)"));
        SqlFunctionMap.Add(ToDecimal, new FunctionMap(true, new[] { typeof(object) }, "cast(coalesce(nullif({0},''),'0') as decimal)"));
        SqlFunctionMap.Add(ToReal, new FunctionMap(true, new[] { typeof(object) }, "cast(coalesce(nullif({0},''),'0') as double precision)"));
        SqlFunctionMap.Add(ToDate, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "to_date({0},{1})"));
        // One-argument ToDate uses DATE() with no explicit pattern.
        SqlFunctionMap.Add(ToDate, new FunctionMap(true, new[] { typeof(string) }, "DATE({0})"));
        SqlFunctionMap.Add(DateToIntegerYYYYMMDD,
            new FunctionMap(true, new[] { typeof(DateTime) }, "to_char({0}, 'YYYYMMDD')::integer"));
        // to_char formats 14:05:09 as '14:05:09', REPLACE drops the colons and ::integer gives
        // 140509.
        SqlFunctionMap.Add(TimeToIntegerHHMMSS,
            new FunctionMap(true, new[] { typeof(DateTime) }, "REPLACE(to_char({0}, 'HH24:MI:SS'),':','')::integer"));
        SqlFunctionMap.Add("Replace",
            new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string) }, "replace({0},{1},{2})"));
        SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(double) }, "floor({0})"));
        SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new[] { typeof(double) }, "ceiling({0})"));
        SqlFunctionMap.Add(Now, new FunctionMap(true, Array.Empty<Type>(), "now()"));
        SqlFunctionMap.Add(UtcNow, new FunctionMap(true, Array.Empty<Type>(), "current_timestamp"));
        SqlFunctionMap.Add(Day, new FunctionMap(true, new[] { typeof(DateTime) }, "extract(day from {0})"));
        SqlFunctionMap.Add(Month, new FunctionMap(true, new[] { typeof(DateTime) }, "extract(month from {0})"));
        SqlFunctionMap.Add(Year, new FunctionMap(true, new[] { typeof(DateTime) }, "extract(year from {0})"));
        SqlFunctionMap.Add(If,
            new FunctionMap(true, new[] { typeof(bool), typeof(object), typeof(object) },
                "case when {0} then {1} else {2} end"));
        SqlFunctionMap.Add(IsNullOrEmpty,
            new FunctionMap(true, new[] { typeof(string) }, "(({0}) is null or char_length({0}) = 0)"));
        SqlFunctionMap.Add(IsNull, new FunctionMap(true, new[] { typeof(object) }, "(({0}) is null)"));
        SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, new[] { typeof(object) }, "(({0}) is not null)"));
        SqlFunctionMap.Add(Coalesce,
            new FunctionMap(true, new[] { typeof(object), typeof(object) }, "coalesce({0})")
                { IsVariableLength = true });
        // EXTRACT yields numbers, so Hour of 07:30 is 7.
        SqlFunctionMap.Add(Second, new FunctionMap(true, new[] { typeof(DateTime) }, "EXTRACT(SECOND FROM {0})"));
        SqlFunctionMap.Add(Hour, new FunctionMap(true, new[] { typeof(DateTime) }, "EXTRACT(HOUR FROM {0})"));
        SqlFunctionMap.Add(Minute, new FunctionMap(true, new[] { typeof(DateTime) }, "EXTRACT(MINUTE FROM {0})"));
        SqlFunctionMap.Add(StartsWith,
            new FunctionMap(true, new[] { typeof(string), typeof(string) },
                "case when {0} like concat({1},'%') then true else false end "));
        SqlFunctionMap.Add(EndsWith,
            new FunctionMap(true, new[] { typeof(string), typeof(string) },
                "case when {0} like concat('%',{1}) then true else false end "));
        // Returns true or false like the two above. Contains tests whether {1} contains {0}, while
        // StartsWith and EndsWith test {0}.
        SqlFunctionMap.Add(Contains,
            new FunctionMap(true, new[] { typeof(string), typeof(string) },
                "case when {1} like concat('%',{0},'%') then true else false end"));
        SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(double) }, "ROUND({0})"));
        SqlFunctionMap.Add(ToMd5Hash, new FunctionMap(true, new[] { typeof(string) }, " MD5({0})"));
        //Type casting
        TypeNameForCast.Add(DataType.Integer, "int8");
        TypeNameForCast.Add(DataType.Real, "double precision");
        TypeNameForCast.Add(DataType.Decimal, "decimal");
        TypeNameForCast.Add(DataType.String, "text");
        TypeNameForCast.Add(DataType.Date, "timestamp");
        TypeNameForCast.Add(DataType.DateTimeWithOffset, "timestamp");
        TypeNameForCast.Add(DataType.Null, "NULL");

        // Only {0} is cast to date, since :: binds tighter than minus. The result is {1} minus
        // {0}, so DateDiff(date1, date2, Day) is positive when date2 is later.
        SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) },
            "{1} - {0}::date"));
        // The interval is turned into its total number of seconds and divided, so days are kept.
        // For example, 1 day 2 hours gives 26.
        SqlFunctionMap.Add(DateDifferenceHours, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) },
            "trunc(DATE_PART('epoch', {1} - {0}::timestamp) / 3600)"));
        // Works the same way as hours: 1 hour 30 minutes 40 seconds is 5440 seconds, /60 = 90.67,
        // truncated to 90. trunc moves negative results toward zero.
        SqlFunctionMap.Add(DateDifferenceMinutes, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) },
            "trunc(DATE_PART('epoch', {1} - {0}::timestamp) / 60)"));
        // {1} is parenthesized so a count expression like a + b is multiplied as a whole; a count
        // of 3 yields {0} + (3) * INTERVAL '1 day'.
        SqlFunctionMap.Add(AddDays,
            new FunctionMap(true, new[] { typeof(DateTime), typeof(object) }, "{0} + ({1}) * INTERVAL '1 day'"));
        // Casts {0} to date before adding; AddDate selects this entry for columns whose DataType
        // is Date.
        SqlFunctionMap.Add(AddDaysWithCasting,
            new FunctionMap(true, new[] { typeof(DateTime), typeof(object) }, "{0}::date + ({1}) * INTERVAL '1 day'"));
        SqlFunctionMap.Add(AddHours,
            new FunctionMap(true, new[] { typeof(DateTime), typeof(object) }, "{0} + ({1}) * INTERVAL '1 hour'"));
        SqlFunctionMap.Add(AddMinutes,
            new FunctionMap(true, new[] { typeof(DateTime), typeof(object) }, "{0} + ({1}) * INTERVAL '1 minute'"));
        SqlFunctionMap.Add(AddSeconds,
            new FunctionMap(true, new[] { typeof(DateTime), typeof(object) }, "{0} + ({1}) * INTERVAL '1 second'"));
        // PostgreSQL month and year intervals are calendar-based, so the length added depends on
        // the starting month.
        SqlFunctionMap.Add(AddMonths,
            new FunctionMap(true, new[] { typeof(DateTime), typeof(object) }, "{0} + ({1}) * INTERVAL '1 month'"));
        SqlFunctionMap.Add(AddYears,
            new FunctionMap(true, new[] { typeof(DateTime), typeof(object) }, "{0} + ({1}) * INTERVAL '1 year'"));
    }

    public override SqlExpression DateToyyyymmdd(SqlExpression expression)
    {
        // The expression is rendered inside parentheses so ::date applies to all of it, not just
        // its last operand. The result is a date cast, not formatted text.
        return new SqlSnippetExpression(DatabaseInfo.GenerateSql(new SqlParantheses(expression)) + "::date");
    }
    
    public override SqlExpression AddDate(SqlExpression date, SqlExpression n, TimeInterval interval)
    {
        // Only these six intervals are handled; any other value throws NotSupportedException
        // before any SQL is built.
        var pushdownFunctionKey = interval switch
        {
            TimeInterval.Day => AddDays,
            TimeInterval.Hour => AddHours,
            TimeInterval.Minute => AddMinutes,
            TimeInterval.Second => AddSeconds,
            TimeInterval.Month => AddMonths,
            TimeInterval.Year => AddYears,
            _ => throw new NotSupportedException()
        };

        // Only a day addition on a SqlColumn whose DataType is Date takes the casting template;
        // other expressions and intervals keep the plain one.
        if (date is SqlColumn { DataType: DataType.Date } && pushdownFunctionKey == AddDays)
        {
            pushdownFunctionKey = AddDaysWithCasting;
        }

        // The lookup finds the entry only if this type list, DateTime then object, matches the one
        // used when the entry was registered.
        var function = GetFunctionMap(pushdownFunctionKey, [typeof(DateTime), typeof(object)]);

        // Fills {0} with the rendered date and {1} with the rendered count. For Hour, col and 3
        // give col + (3) * INTERVAL '1 hour'.
        var formatted = string.Format(function!.FormatString, DatabaseInfo.GenerateSql(date), DatabaseInfo.GenerateSql(n));
        
        return new SqlSnippetExpression(formatted);
    }
    
    public override SqlExpression DateDiff(SqlExpression date1, SqlExpression date2, TimeInterval interval)
    {
        // Minute, Day, Hour and Year are mapped; any other interval throws NotSupportedException.
        var pushdownFunctionKey = interval switch
        {
            TimeInterval.Minute => DateDifferenceMinutes,
            TimeInterval.Day => DateDifferenceDays,
            TimeInterval.Hour => DateDifferenceHours,
            TimeInterval.Year => DateDifferenceYears,
            _ => throw new NotSupportedException()
        };

        // When the key has no entry for two DateTime parameters, this throws KeyNotFoundException
        // with a localized message instead of going on with null.
        var function = GetFunctionMap(pushdownFunctionKey, [typeof(DateTime), typeof(DateTime)])
                       ?? throw new KeyNotFoundException(Strings.FunctionMapNotFound);

        // date1 fills {0} and date2 fills {1}, so the templates compute date2 minus date1.
        var formatted = string.Format(function.FormatString, DatabaseInfo.GenerateSql(date1), DatabaseInfo.GenerateSql(date2));
        
        return new SqlSnippetExpression(formatted);   
    }

    public override SqlExpression TimeTohhmmss(SqlExpression time)
    {
        // Works the same as the Oracle override: 14:05:09 becomes the text 140509.
        SqlFunction toChar = new SqlFunction("TO_CHAR", time, new SqlConstant("HH24:MI:SS", DataType.Unknown));

        return new SqlFunction("REPLACE", toChar, new SqlConstant(":", DataType.Unknown),
            new SqlConstant("", DataType.Unknown));
    }

}
