/*
 * Supplies the Redshift-specific SQL vocabulary for expression pushdown. It fills the inherited
 * function map with SQL templates, each keyed by a function name and a list of parameter types,
 * and fills the cast-type table. It then sets four base-class switches to Redshift's values. Two
 * overrides build date and time formatting expressions as SqlFunction trees instead of template
 * strings. All state lives in members inherited from DbProviderPushdownInfo, and it is filled once
 * by the constructor.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Core
{
    public class RedshiftPushdownInfo : DbProviderPushdownInfo
    {
        /// <summary>
        /// Fills both maps before setting the switches; the switches only store values, and their
        /// effect lies with whatever code reads them.
        /// </summary>
        public RedshiftPushdownInfo()
        {
            PopulateSqlFunctionMap();
            PopulateAggregateFunctions();
            UseUsingForDeletes = true;
            SupportsPartialRecordDistinct = false;
            UseJoinInSyncUpdate = false;
            ChangeBooleanConstantsToInteger = false;
        }

        /// <summary>
        /// In each template, the numbered placeholders refer to arguments by position in the type
        /// list. Several templates reorder their arguments, so a template's argument order can
        /// differ from the order used in SQL.
        /// </summary>
        private void PopulateSqlFunctionMap()
        {
            // The first argument to FunctionMap is true for every entry in this method.
            SqlFunctionMap.Add(Concatenate, new FunctionMap(true, [typeof(string), typeof(string)], "CONCAT ( {0}, {1} )"));
            SqlFunctionMap.Add(Length, new FunctionMap(true, [typeof(string)], "LEN({0})"));
            SqlFunctionMap.Add(ToLower, new FunctionMap(true, [typeof(string)], "LOWER({0})"));

            // POSITION takes the searched-for text first, so {0} is the value being looked for and
            // {1} is the string searched.
            SqlFunctionMap.Add(Find, new FunctionMap(true, [typeof(string), typeof(string)], "POSITION({0} IN {1} )"));
            SqlFunctionMap.Add(TrimStart, new FunctionMap(true, [typeof(string)], "trim(leading from {0})"));
            SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, [typeof(string)], "trim(trailing from ({0}))"));
            SqlFunctionMap.Add(Trim, new FunctionMap(true, [typeof(string)], "trim(both from ({0}))"));
            // Both Substring overloads are kept. The three-argument form takes a length and the
            // two-argument form runs to the end of the string. SQL positions start at 1, so the
            // zero-based start gets + 1.
            SqlFunctionMap.Add(Substring, new FunctionMap(true, [typeof(string), typeof(long), typeof(long)], "SUBSTRING({0}, ({1}) + 1, {2} )"));
            // Example for the three-argument form: Substring('abcdef', 2, 3) becomes
            // SUBSTRING('abcdef', (2) + 1, 3), which gives 'cde'. The form on this line, with
            // start 2, gives 'cdef'.
            SqlFunctionMap.Add(Substring, new FunctionMap(true, [typeof(string), typeof(long)], "SUBSTRING({0} FROM ({1}) + 1 )"));
            SqlFunctionMap.Add(ToUpper, new FunctionMap(true, [typeof(string)], "upper({0})"));
            SqlFunctionMap.Add(Left, new FunctionMap(true, [typeof(string), typeof(long)], "left({0},{1})"));
            SqlFunctionMap.Add(Right, new FunctionMap(true, [typeof(string), typeof(long)], "right({0},{1})"));
            SqlFunctionMap.Add(Reverse, new FunctionMap(true, [typeof(string)], "reverse({0})"));
            SqlFunctionMap.Add("Replace", new FunctionMap(true, [typeof(string), typeof(string), typeof(string)], "REPLACE({0}, {1}, {2})"));
            // The test compares the value with its own case-folded copy. A string with no letters,
            // such as '123', therefore satisfies both IsUpper and IsLower.
            SqlFunctionMap.Add(IsUpper, new FunctionMap(true, [typeof(string)], "case when {0} = UPPER({0}) then true else false end "));
            SqlFunctionMap.Add(IsLower, new FunctionMap(true, [typeof(string)], "case when {0} = LOWER({0}) then true else false end "));

            // Unlike POSITION above, this template swaps its arguments. {0} is the string searched
            // and {1} is the text looked for, because CHARINDEX wants the needle first. The SQL
            // position is returned without any - 1 adjustment, unlike the + 1 added for Substring.
            SqlFunctionMap.Add(IndexOf, new FunctionMap(true, [typeof(string), typeof(string)], "CHARINDEX( {1}, {0} )"));
            // Example: LeftOf('key=value', '=') finds '=' at 4 and takes LEFT('key=value', 3),
            // which gives 'key'.
            SqlFunctionMap.Add(LeftOf, new FunctionMap(true, [typeof(string), typeof(string)], "LEFT({0},CHARINDEX({1},{0})-1)"));
            // Example: RightOf('key=value', '=') gives length 9 - position 4 - separator length 1
            // + 1 = 5. RIGHT then returns 'value'. Subtracting LEN({1}) allows for separators
            // longer than one character.
            SqlFunctionMap.Add(RightOf, new FunctionMap(true, [typeof(string), typeof(string)], "RIGHT({0},LEN({0})-CHARINDEX({1},{0})-LEN({1})+1)"));

            // Each conversion accepts any argument type (object) and leaves any failure to the SQL
            // CONVERT at run time.
            SqlFunctionMap.Add(STR_ToString, new FunctionMap(true, [typeof(object)], "CONVERT ( VARCHAR, {0} )"));
            SqlFunctionMap.Add(ToInteger, new FunctionMap(true, [typeof(object)], "CONVERT ( INTEGER, {0} )"));
            SqlFunctionMap.Add(ToDecimal, new FunctionMap(true, [typeof(object)], "CONVERT ( DECIMAL, {0} )"));
            SqlFunctionMap.Add(ToReal, new FunctionMap(true, [typeof(object)], "CONVERT ( DOUBLE PRECISION, {0} )"));
            SqlFunctionMap.Add(ToDate, new FunctionMap(true, [typeof(string)], "CAST({0} as DATE)"));
            SqlFunctionMap.Add(If, new FunctionMap(true, [typeof(bool), typeof(object), typeof(object)], "case when {0} then {1} else {2} end"));
            
            // The null test comes first in the OR, so an empty string and a NULL both yield true.
            SqlFunctionMap.Add(IsNullOrEmpty, new FunctionMap(true, [typeof(string)], "(({0}) is null or len({0}) = 0)"));
            
            SqlFunctionMap.Add(IsNull, new FunctionMap(true, [typeof(object)], "(({0}) is null)"));
            SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, [typeof(object)], "(({0}) is not null)"));
            // The IsVariableLength flag marks Coalesce as taking a variable number of arguments.
            // The template has a single placeholder.
            SqlFunctionMap.Add(Coalesce, new FunctionMap(true, [typeof(object), typeof(object)], "coalesce({0})") { IsVariableLength = true });
            // StartsWith and EndsWith append or prepend the LIKE wildcard to {1}. Any % or _
            // inside {1} is therefore also treated as a wildcard.
            SqlFunctionMap.Add(StartsWith, new FunctionMap(true, [ typeof(string), typeof(string)],  "case when {0} like CONCAT({1},'%') then true else false end "));
            SqlFunctionMap.Add(EndsWith, new FunctionMap(true, [ typeof(string), typeof(string)],  "case when {0} like CONCAT('%',{1}) then true else false end "));
            // Here the roles are reversed: {1} is the string tested and {0} is the fragment
            // wrapped in '%' on both sides.
            SqlFunctionMap.Add(Contains, new FunctionMap(true, [typeof(string), typeof(string)], "case when {1} like CONCAT('%', CONCAT ( {0}, '%' ) ) then true else false end"));
            // Round has two entries under one key: a one-argument form and a form with an integer
            // precision.
            SqlFunctionMap.Add(Round, new FunctionMap(true, [typeof(double)], "ROUND ({0})"));
            SqlFunctionMap.Add(Round, new FunctionMap(true, [typeof(double), typeof(int)], "ROUND ({0}, {1} )"));
            SqlFunctionMap.Add(Abs, new FunctionMap(true, [typeof(double)], "ABS ({0})"));
            // Max and Min each get one entry per numeric or date type. In every case the template
            // is the same greatest or least call.
            SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(long), typeof(long)], "greatest({0},{1})"));
            SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(double), typeof(double)], "greatest({0},{1})"));
            SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(decimal), typeof(decimal)], "greatest({0},{1})"));
            SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "greatest({0},{1})"));
            SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(long), typeof(long)], "least({0},{1})"));
            SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(double), typeof(double)], "least({0},{1})"));
            SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(decimal), typeof(decimal)], "least({0},{1})"));
            SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "least({0},{1})"));
            SqlFunctionMap.Add(Floor, new FunctionMap(true, [typeof(double)], "floor({0})"));
            SqlFunctionMap.Add(Ceiling, new FunctionMap(true, [typeof(double)], "ceiling({0})"));

            // DATEADD takes the unit and amount before the date, so the placeholders appear as {1}
            // then {0}.
            SqlFunctionMap.Add(AddDays, new FunctionMap(true, [typeof(DateTime), typeof(int)], "DATEADD( day, {1}, {0})"));
            SqlFunctionMap.Add(AddMonths, new FunctionMap(true, [typeof(DateTime), typeof(int)], "DATEADD( month, {1}, {0})"));
            SqlFunctionMap.Add(AddYears, new FunctionMap(true, [typeof(DateTime), typeof(int)], "DATEADD( year, {1}, {0})"));
            SqlFunctionMap.Add(AddHours, new FunctionMap(true, [typeof(DateTime), typeof(int)], "DATEADD( hour, {1}, {0})"));
            SqlFunctionMap.Add(AddMinutes, new FunctionMap(true, [typeof(DateTime), typeof(int)], "DATEADD( minute, {1}, {0})"));
            SqlFunctionMap.Add(AddSeconds, new FunctionMap(true, [typeof(DateTime), typeof(int)], "DATEADD( second, {1}, {0})"));
            // The TO_CHAR text is cast to integer, so the result is a number of the form YYYYMMDD
            // rather than a string. DateToyyyymmdd below returns the unconverted text.
            SqlFunctionMap.Add(DateToIntegerYYYYMMDD, new FunctionMap(true, [typeof(DateTime)], "to_char({0}, 'YYYYMMDD')::integer"));
            // Now and UtcNow both emit GETDATE(), so they produce identical SQL.
            SqlFunctionMap.Add(Now, new FunctionMap(true, [], "GETDATE()"));
            SqlFunctionMap.Add(UtcNow, new FunctionMap(true, [], "GETDATE()"));

            SqlFunctionMap.Add(Second, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(SECOND FROM {0})"));
            SqlFunctionMap.Add(Hour, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(HOUR FROM {0})"));
            SqlFunctionMap.Add(Minute, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(MINUTE FROM {0})"));
            SqlFunctionMap.Add(Day, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(DAY from {0})"));
            SqlFunctionMap.Add(Month, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(MONTH from {0})"));
            SqlFunctionMap.Add(Year, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(YEAR from {0})"));
            // DATEDIFF counts from {0} to {1}, so a later second argument gives a positive result.
            SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF(Day, {0}, {1})"));
            SqlFunctionMap.Add(DateDifferenceHours, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF(Hour, {0}, {1})"));
            SqlFunctionMap.Add(DateDifferenceMonths, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF(Month, {0}, {1})"));
            SqlFunctionMap.Add(DateDifferenceYears, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF(Year, {0}, {1})"));

            // These repeat the DateTime difference templates for DateTimeOffset arguments, with
            // the same SQL.
            SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, [typeof(DateTimeOffset), typeof(DateTimeOffset)], "DATEDIFF(Day, {0}, {1})"));
            SqlFunctionMap.Add(DateDifferenceHours, new FunctionMap(true, [typeof(DateTimeOffset), typeof(DateTimeOffset)], "DATEDIFF(Hour, {0}, {1})"));
            SqlFunctionMap.Add(DateDifferenceMonths, new FunctionMap(true, [typeof(DateTimeOffset), typeof(DateTimeOffset)], "DATEDIFF(Month, {0}, {1})"));
            SqlFunctionMap.Add(DateDifferenceYears, new FunctionMap(true, [typeof(DateTimeOffset), typeof(DateTimeOffset)], "DATEDIFF(Year, {0}, {1})"));
            // DATE_PART with w is registered for both DateTime and DateTimeOffset with the same
            // template.
            SqlFunctionMap.Add(DayOfWeek, new FunctionMap(true, [typeof(DateTime)], "DATE_PART(w, {0})"));
            SqlFunctionMap.Add(DayOfWeek, new FunctionMap(true, [typeof(DateTimeOffset)], "DATE_PART(w, {0})"));
            SqlFunctionMap.Add(Today, new FunctionMap(true, [], "CURRENT_DATE"));

            // In all the regex templates, {0} is the pattern and {1} is the source text. The extra
            // integer argument, when present, is passed through as the next SQL argument.
            SqlFunctionMap.Add(GetMatchRegEx, new FunctionMap(true, [typeof(string), typeof(string)], "regexp_substr({1},{0})"));
            SqlFunctionMap.Add(GetMatchRegEx, new FunctionMap(true, [typeof(string), typeof(string), typeof(int)], "regexp_substr({1},{0},{2})"));
            SqlFunctionMap.Add(ReplaceRegEx, new FunctionMap(true, [typeof(string), typeof(string), typeof(string)], "regexp_replace({1},{0},{2})"));
            SqlFunctionMap.Add(ReplaceRegEx, new FunctionMap(true, [typeof(string), typeof(string), typeof(string), typeof(int)], "regexp_replace({1},{0},{2},{3})"));
            // REGEXP_INSTR's result is used directly as the case condition.
            SqlFunctionMap.Add(IsMatchRegEx, new FunctionMap(true, [typeof(string), typeof(string)], "case when REGEXP_INSTR ( {1} , {0}) then true else false end"));
            SqlFunctionMap.Add(IsMatchRegEx, new FunctionMap(true, [typeof(string), typeof(string), typeof(int)], "case when REGEXP_INSTR ( {1} , {0}, {2}) then true else false end"));

            // The cast table maps engine data types to Redshift type names. Date and
            // DateTimeWithOffset share timestamp.
            TypeNameForCast.Add(DataType.Integer, "int8");
            TypeNameForCast.Add(DataType.Real, "double precision");
            TypeNameForCast.Add(DataType.Decimal, "decimal");
            TypeNameForCast.Add(DataType.String, "text");
            TypeNameForCast.Add(DataType.Date, "timestamp");
            TypeNameForCast.Add(DataType.DateTimeWithOffset, "timestamp");
            TypeNameForCast.Add(DataType.Null, "NULL");

        }

        /// <summary>
        /// Builds a SqlFunction node instead of a template, so the date comes back as YYYYMMDD
        /// text.
        /// </summary>
        public override SqlExpression DateToyyyymmdd(SqlExpression expression)
        {
            return new SqlFunction("TO_CHAR", [expression, new SqlConstant("YYYYMMDD")]);
        }
        
        public override SqlExpression TimeTohhmmss(SqlExpression time)
        {
            // Formats the time as 24-hour text, for example '14:05:09'.
            var timeInString = new SqlFunction("TO_CHAR", [time, new SqlConstant("HH24:MI:SS")]);
            // Removing the colons turns '14:05:09' into '140509', which gives the hhmmss string.
            return new SqlFunction("REPLACE", [timeInString, new SqlConstant(":"), new SqlConstant("")]);
        }

    }
}
