/*
 * Configures SQL pushdown for SQL Anywhere. The constructor fills the inherited function map with
 * SQL templates for each function and argument type list, registers cast type names and sets flags
 * for distinct and boolean handling. In each template, {0}, {1} and so on stand for the arguments
 * in order. Several templates add 1 to a caller's zero-based position for one-based SQL functions.
 * Distinct on one column is built with ROW_NUMBER, and dates and times become digit strings
 * through CONVERT styles.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.Core
{
    /// <summary>
    /// Summary description for SqlAnywherePushdownInfo.
    /// </summary>
    public class SqlAnywherePushdownInfo : DbProviderPushdownInfo
    {
        /// <summary>
        /// Several functions, such as Substring, Mid, Round, Max and Contains, are added more than
        /// once, each time with a different argument list or template.
        /// </summary>
        public SqlAnywherePushdownInfo()
        {
            PopulateSqlFunctionMap();
            PopulateAggregateFunctions();

            // AddSingleColumnDistinct below supplies distinct over one column, while distinct over
            // only part of a record is reported as unsupported.
            BuildsCustomSingleColumnDistinct = true;
            SupportsPartialRecordDistinct = false;

            // SQL Anywhere does not have a BOOLEAN data type, hence need
            // to change boolean constants to BIT / Integer
            ChangeBooleanConstantsToInteger = true;
            AllowsBooleanInSelect = false;
        }

        // Distinct is supported on a single key column only; with more than one
        // key column a message is returned and only the first key is used
        public override void AddSingleColumnDistinct(SqlQuery query, string[] keys, out string message)
        {
            message = null;
            if (keys.Length > 1)
            {
                message = Localizable.Messages.ForSQLServerDistinctIsSupportedOnASingleColumnOrOnTheEntireRecord.Text;
            }

            // keys must hold at least one name. Rows are numbered within each group of equal
            // first-key values, and the WHERE added below keeps row 1 of each group; for keys
            // ['City'] this yields one row per city.
            string text = $"ROW_NUMBER() OVER (PARTITION BY {keys[0]} ORDER BY {keys[0]})";
            // The alias _SequenceNumber_ must match the column name used in the WHERE condition
            // below.
            query.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlSnippetExpression() { Text = text }, "_SequenceNumber_"));

            // The condition is ANDed with any existing WHERE terms, so it narrows the result
            // rather than replacing earlier filters.
            query.Where.AddExpression(new SqlBinaryOperator() { Left = new SqlColumn() { Name = "_SequenceNumber_" }, Operator = SqlBinaryOperatorType.Equal, Right = new SqlConstant() { DataType = DataType.Integer, Value = 1 } }, SqlBinaryOperatorType.And);
        }

        private void PopulateSqlFunctionMap()
        {
            SqlFunctionMap.Add(Asc, new FunctionMap(true, new[] { typeof(string) }, "ASCII({0})", 0));
            SqlFunctionMap.Add(TrimStart, new FunctionMap(true, new[] { typeof(string) }, "LTRIM({0})", 0));
            SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, new[] { typeof(string) }, "RTRIM({0})", 0));
            SqlFunctionMap.Add(Trim, new FunctionMap(true, new[] { typeof(string) }, "TRIM({0})", 0));
            // The start is zero-based for the caller and one-based in SUBSTRING, hence the +1:
            // Substring('abcdef', 2, 3) becomes SUBSTRING('abcdef', (2) + 1, 3), which is 'cde'.
            SqlFunctionMap.Add(Substring, new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(long) }, "SUBSTRING({0}, ({1}) + 1 , {2})", 0));
            // Takes the rest of the string, and the IF gives length 0 when the start is past the
            // end: for 'abcdef' from 2 the length is 6 - 2 = 4, giving 'cdef'.
            SqlFunctionMap.Add(Substring, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "SUBSTRING({0}, ({1}) + 1, IF(LENGTH({0}) < {1}, 0,LENGTH({0}) - ({1})))", 0));
            // Mid uses the same two templates as Substring.
            SqlFunctionMap.Add(Mid, new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(long) }, "SUBSTRING({0}, ({1}) + 1 , {2})", 0));
            SqlFunctionMap.Add(Mid, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "SUBSTRING({0}, ({1}) + 1, IF(LENGTH({0}) < {1}, 0,LENGTH({0}) - ({1})))", 0));
            SqlFunctionMap.Add(Length, new FunctionMap(true, new[] { typeof(string) }, "LENGTH({0})", 0));
            SqlFunctionMap.Add(ToLower, new FunctionMap(true, new[] { typeof(string) }, "LCASE({0})", 0));
            SqlFunctionMap.Add(ToUpper, new FunctionMap(true, new[] { typeof(string) }, "UCASE({0})", 0));
            SqlFunctionMap.Add(Left, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "LEFT({0},{1})", 0));
            SqlFunctionMap.Add(Right, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "RIGHT({0},{1})", 0));
            SqlFunctionMap.Add(Reverse, new FunctionMap(true, new[] { typeof(string) }, "REVERSE({0})", 0));

            SqlFunctionMap.Add(ReplaceAll, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string) }, "REPLACE({0},{1},{2})", 0));
            // INSERTSTR inserts {1} after the last character of {0}, which appends it: 'ab' and
            // 'cd' give INSERTSTR(2,'ab','cd') = 'abcd'.
            SqlFunctionMap.Add(Concatenate, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "INSERTSTR(LENGTH({0}),{0},{1})", 0));
            // {0} is sought in {1}; CHARINDEX is one-based and returns 0 when nothing is found, so
            // finding 'c' in 'abc' gives 3 - 1 = 2 and a miss gives -1.
            SqlFunctionMap.Add(Find, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "(CHARINDEX({0},{1}) - 1)", 0));
            SqlFunctionMap.Add(Contains, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "IF(CHARINDEX({0}, {1}) > 0, 1, 0)", 0));
            // The arguments are reordered for STUFF(text, start, length, replacement), so the
            // second argument is inserted at position {2} in place of {3} characters; the position
            // is passed through unchanged.
            SqlFunctionMap.Add(Insert, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(long), typeof(long) }, "STUFF({0},{2},{3},{1})", 0));
            SqlFunctionMap.Add(Chr, new FunctionMap(true, new[] { typeof(int) }, "CHAR({0})", 0));

            // INSERTSTR appends '%' to {1}, so a prefix 'ab' becomes the pattern 'ab%' and the
            // result is 1 when {0} begins with it.
            SqlFunctionMap.Add(StartsWith, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "CASE WHEN {0} LIKE INSERTSTR(LENGTH({1}),{1},'%') THEN 1 ELSE 0 END", 0));

            // Inserting {1} after the first character of '%' puts the wildcard in front, so 'ab'
            // becomes '%ab'.
            SqlFunctionMap.Add(EndsWith, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "CASE WHEN {0} LIKE INSERTSTR(1,'%',{1}) THEN 1 ELSE 0 END", 0));

            // The inner INSERTSTR builds '%' + {0}, and the outer one appends '%', so 'b' becomes
            // '%b%', which is matched against {1}.
            SqlFunctionMap.Add(Contains, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "CASE WHEN {1} LIKE INSERTSTR(LENGTH(INSERTSTR(1,'%',{0})),INSERTSTR(1,'%',{0}),'%') THEN 1 ELSE 0 END", 0));
            SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(double), typeof(long) }, "ROUND({0},{1})", 0));
            SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(decimal), typeof(long) }, "ROUND({0},{1})", 0));
            // Without a digit count, rounding is to 0 decimal places.
            SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(double) }, "ROUND({0},0)", 0));
            SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(decimal) }, "ROUND({0},0)", 0));

            // Two-argument Max and Min are written as IF expressions rather than the MAX/MIN
            // aggregates, with one entry for each numeric and date type.
            SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(long), typeof(long) }, "IF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(double), typeof(double) }, "IF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(decimal), typeof(decimal) }, "IF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "IF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(long), typeof(long) }, "IF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(double), typeof(double) }, "IF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(decimal), typeof(decimal) }, "IF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "IF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Abs, new FunctionMap(true, new[] { typeof(double) }, "ABS({0})", 0));
            SqlFunctionMap.Add(Abs, new FunctionMap(true, new[] { typeof(decimal) }, "ABS({0})", 0));
            SqlFunctionMap.Add(Abs, new FunctionMap(true, new[] { typeof(long) }, "ABS({0})", 0));
            SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(long) }, "FLOOR({0})", 0));
            SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(double) }, "FLOOR({0})", 0));
            SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(decimal) }, "FLOOR({0})", 0));
            SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new[] { typeof(double) }, "CEILING({0})", 0));
            SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new[] { typeof(decimal) }, "CEILING({0})", 0));
            SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new[] { typeof(long) }, "CEILING({0})", 0));
            SqlFunctionMap.Add(Pow, new FunctionMap(true, new[] { typeof(double), typeof(double) }, "POWER({0},{1})", 0));

            // RAND() lies in [0,1), so for bounds 1 and 6 FLOOR(RAND()*6+1) yields an integer from
            // 1 to 6 inclusive.
            SqlFunctionMap.Add(RandomInt, new FunctionMap(true, new[] { typeof(long), typeof(long) }, " FLOOR(RAND()*({1}-{0}+1)+{0})", 0));

            SqlFunctionMap.Add(If, new FunctionMap(true, new[] { typeof(bool), typeof(object), typeof(object) }, "IF({0}, {1}, {2})", 0));
            // Null tests return 1 or 0 instead of a boolean, in line with the integer handling set
            // in the constructor.
            SqlFunctionMap.Add(IsNull, new FunctionMap(true, new[] { typeof(object) }, "CASE WHEN {0} is NULL THEN 1 ELSE 0 END", 0));
            SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, new[] { typeof(object) }, "CASE WHEN {0} is not NULL THEN 1 ELSE 0 END", 0));
            SqlFunctionMap.Add(IsNullOrEmpty, new FunctionMap(true, new[] { typeof(string) }, "CASE WHEN {0} is NULL or LENGTH({0}) = 0 THEN 1 ELSE 0 END", 0));
            // IsVariableLength marks this entry as taking a variable number of arguments despite
            // its single declared type.
            SqlFunctionMap.Add(Coalesce, new FunctionMap(true, new[] { typeof(object) }, "COALESCE({0})", 0) { IsVariableLength = true });

            SqlFunctionMap.Add(Now, new FunctionMap(true, new Type[] { }, "GETDATE()", 0));
            SqlFunctionMap.Add(Day, new FunctionMap(true, new[] { typeof(DateTime) }, "DAY({0})", 0));
            SqlFunctionMap.Add(Month, new FunctionMap(true, new[] { typeof(DateTime) }, "MONTH({0})", 0));
            SqlFunctionMap.Add(Year, new FunctionMap(true, new[] { typeof(DateTime) }, "YEAR({0})", 0));
            SqlFunctionMap.Add(Hour, new FunctionMap(true, new[] { typeof(DateTime) }, "HOUR({0})", 0));
            SqlFunctionMap.Add(Minute, new FunctionMap(true, new[] { typeof(DateTime) }, "MINUTE({0})", 0));
            SqlFunctionMap.Add(Second, new FunctionMap(true, new[] { typeof(DateTime) }, "SECOND({0})", 0));
            // The count comes first and the date second, matching the DATEADD(unit, count, date)
            // order.
            SqlFunctionMap.Add(AddDays, new FunctionMap(true, new[] { typeof(long), typeof(DateTime) }, "DATEADD( day, {0},{1} )", 0));
            SqlFunctionMap.Add(AddMonths, new FunctionMap(true, new[] { typeof(long), typeof(DateTime) }, "DATEADD( month, {0},{1} )", 0));
            SqlFunctionMap.Add(AddYears, new FunctionMap(true, new[] { typeof(long), typeof(DateTime) }, "DATEADD( year, {0},{1} )", 0));

            // The difference is measured from {0} to {1}, so it is positive when {1} is the later
            // value.
            SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF( day, {0},{1} )", 0));
            SqlFunctionMap.Add(DateDifferenceMonths, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF( month, {0},{1} )", 0));
            SqlFunctionMap.Add(DateDifferenceYears, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF( year, {0},{1} )", 0));


            // Style 112 gives eight-digit yyyymmdd text, which the outer CONVERT turns into an
            // integer.
            SqlFunctionMap.Add(DateToIntegerYYYYMMDD, new FunctionMap(true, new[] { typeof(DateTime) }, "CONVERT(INT, CONVERT(VARCHAR(8), {0}, 112))", 0));
            // Style 108 gives hh:mm:ss text; once the colons are removed, the INT conversion drops
            // a leading zero, so 09:05:07 becomes 90507.
            SqlFunctionMap.Add(DateToIntegerHHMMSS, new FunctionMap(true, new[] { typeof(DateTime) }, "CONVERT(INT, REPLACE(CONVERT(VARCHAR(8), {0}, 108),':','' ))", 0));
            SqlFunctionMap.Add(TimeToIntegerHHMMSS, new FunctionMap(true, new[] { typeof(DateTime) }, "CONVERT(INT, REPLACE(CONVERT(VARCHAR(8), {0}, 108),':','' ))", 0));

            SqlFunctionMap.Add(ToString1, new FunctionMap(true, new[] { typeof(object) }, "CAST({0} AS VARCHAR)", 0));
            SqlFunctionMap.Add(ToInteger, new FunctionMap(true, new[] { typeof(object) }, "CAST({0} AS BIGINT)", 0));
            SqlFunctionMap.Add(ToDecimal, new FunctionMap(true, new[] { typeof(object) }, "CAST({0} AS DECIMAL)", 0));
            SqlFunctionMap.Add(ToDate, new FunctionMap(true, new[] { typeof(string) }, "CAST({0} AS DATETIME)", 0));
            SqlFunctionMap.Add(ToReal, new FunctionMap(true, new[] { typeof(object) }, "CAST({0} AS REAL)", 0));


            // These SQL type names are registered for four core data types only.
            TypeNameForCast.Add(DataType.Integer, "BIGINT");
            TypeNameForCast.Add(DataType.Real, "REAL");
            TypeNameForCast.Add(DataType.Decimal, "DECIMAL");
            TypeNameForCast.Add(DataType.String, "VARCHAR");

        }

        /// <summary>
        /// Builds CONVERT(VARCHAR(8), expression, 112), the same text that the
        /// DateToIntegerYYYYMMDD template forms before it converts to an integer.
        /// </summary>
        public override SqlExpression DateToyyyymmdd(SqlExpression expression)
        {
            return new SqlFunction("CONVERT", new SqlSnippetExpression { Text = "VARCHAR(8)" }, expression, new SqlConstant(112, DataType.Unknown));
        }

        /// <summary>
        /// Wraps CONVERT(VARCHAR(8), time, 108) in REPLACE(..., ':', ''), so the result stays text
        /// and keeps a leading zero, such as 090507.
        /// </summary>
        public override SqlExpression TimeTohhmmss(SqlExpression time)
        {
            SqlFunction convertExpression = new SqlFunction("CONVERT", new SqlSnippetExpression { Text = "VARCHAR(8)" }, time, new SqlConstant(108, DataType.Unknown));
            return new SqlFunction("REPLACE", convertExpression, new SqlConstant(":", DataType.Unknown), new SqlConstant("", DataType.Unknown));
        }
    }
}
