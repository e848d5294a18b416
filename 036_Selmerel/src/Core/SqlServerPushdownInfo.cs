/*
 * Supplies the SQL Server dialect for pushing expression functions down into generated queries.
 * The constructor fills the inherited SqlFunctionMap with format templates keyed by function name
 * and argument types. It also sets flags that describe how SQL Server handles distinct and boolean
 * values, and creates a DatabaseInfo that renders expressions as SQL text. AddDate and DateDiff
 * pick a map entry by interval and format its template with the rendered arguments, so they rely
 * on the constructor having filled the map. AddSingleColumnDistinct rewrites a query in place so
 * that it keeps one row per key value.
 */
using System;
using System.Collections.Generic;
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class SqlServerPushdownInfo: DbProviderPushdownInfo
	{
		/// <summary>
		/// Fixed to SQL Server in the constructor. AddDate and DateDiff call its GenerateSql to
		/// turn argument expressions into text before placing them in a map template.
		/// </summary>
		protected DatabaseInfo DatabaseInfo { get; }

		public SqlServerPushdownInfo()
		{
			PopulateSqlFunctionMap();
			PopulateAggregateFunctions();
			BuildsCustomSingleColumnDistinct = true;
			SupportsPartialRecordDistinct = false;
			// SQL Server has no boolean type usable as a value, so boolean constants become 1/0
			// and boolean results stay out of select lists. This is why mapped predicates such as
			// Contains and StartsWith yield 1 or 0.
			ChangeBooleanConstantsToInteger = true;
			AllowsBooleanInSelect = false;
			DatabaseInfo = new DatabaseInfo { DataProvider = DataProviderType.SqlServer };
		}

		public override void AddSingleColumnDistinct(SqlQuery query, string[] keys, out string message)
		{
			message = null;
			// keys must hold at least one entry, because keys[0] is read unconditionally below.
			// With several keys the message is set, yet the method still continues and partitions
			// by keys[0] only.
			if (keys.Length > 1)
			{
				message = Localizable.Messages.ForSQLServerDistinctIsSupportedOnASingleColumnOrOnTheEntireRecord.Text;
			}
			// Numbering rows within each value of the first key and keeping row 1 leaves one row
			// per value. For example, three rows with key 'A' get 1, 2 and 3, and only the first
			// survives.
			var rowNumberExpression = $"ROW_NUMBER() OVER (PARTITION BY {keys[0]} ORDER BY {keys[0]})";
			query.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlSnippetExpression { Text = rowNumberExpression }, "_SequenceNumber_"));
			// The filter is ANDed onto any existing WHERE condition and refers to the column
			// through the _SequenceNumber_ alias added above, so the two names must match.
			query.Where.AddExpression(new SqlBinaryOperator
			{
				Left = new SqlColumn { Name = "_SequenceNumber_" },
				Operator = SqlBinaryOperatorType.Equal,
				Right = new SqlConstant { DataType = DataType.Integer, Value = 1 }
			},
			SqlBinaryOperatorType.And);
		}
        

        /// <summary>
        /// The same function name is added several times with different type lists, so a lookup
        /// such as GetFunctionMap selects an entry by name and signature. Placeholders {0}, {1},
        /// ... take the arguments in order.
        /// </summary>
        private void PopulateSqlFunctionMap()
		{
			SqlFunctionMap.Add(TrimStart, new FunctionMap(true, new Type[] { typeof(string) }, "LTRIM({0})", 0));
			SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, new Type[] { typeof(string) }, "RTRIM({0})", 0));
			SqlFunctionMap.Add(Trim, new FunctionMap(true, new Type[] { typeof(string) }, "LTRIM(RTRIM({0}))", 0));
			// Substring(s, 2, 3) becomes SUBSTRING(s, (2) + 1 , 3), which is the three characters
			// starting at the third one.
			SqlFunctionMap.Add(Substring, new FunctionMap(true, new Type[] { typeof(string), typeof(long), typeof(long) }, "SUBSTRING({0}, ({1}) + 1 , {2})", 0)); // note, Sql server starts at index 1 for sub-strings, our function mappings are always 0 based
			// Without a length, the length is LEN minus the start. A 10-character string with
			// start 2 gives 8 characters, and a start past the end gives length 0 and so an empty
			// string.
			SqlFunctionMap.Add(Substring, new FunctionMap(true, new Type[] { typeof(string), typeof(long) }, "SUBSTRING({0}, ({1}) + 1, IIF(LEN({0}) < {1}, 0,LEN({0}) - ({1})))", 0)); // note, Sql server starts at index 1 for sub-strings, our function mappings are always 0 based
			SqlFunctionMap.Add(Mid, new FunctionMap(true, new Type[] { typeof(string), typeof(long), typeof(long) }, "SUBSTRING({0}, ({1}) + 1 , {2})", 0)); // note, Sql server starts at index 1 for sub-strings, our function mappings are always 0 based
			SqlFunctionMap.Add(Mid, new FunctionMap(true, new Type[] { typeof(string), typeof(long) }, "SUBSTRING({0}, ({1}) + 1, IIF(LEN({0}) < {1}, 0,LEN({0}) - ({1})))", 0)); // note, Sql server starts at index 1 for sub-strings, our function mappings are always 0 based
			SqlFunctionMap.Add(Length, new FunctionMap(true, new Type[] { typeof(string) }, "LEN({0})", 0));
			SqlFunctionMap.Add(ToLower, new FunctionMap(true, new Type[] { typeof(string) }, "LOWER({0})", 0));
			SqlFunctionMap.Add(ToUpper, new FunctionMap(true, new Type[] { typeof(string) }, "UPPER({0})", 0));
			SqlFunctionMap.Add(Left, new FunctionMap(true, new Type[] { typeof(string), typeof(long) }, "LEFT({0},{1})", 0));
			SqlFunctionMap.Add(Right, new FunctionMap(true, new Type[] { typeof(string), typeof(long) }, "RIGHT({0},{1})", 0));
			SqlFunctionMap.Add(Reverse, new FunctionMap(true, new Type[] { typeof(string) }, "REVERSE({0})", 0));
			SqlFunctionMap.Add(Floor, new FunctionMap(true, new Type[] { typeof(double) }, "FLOOR({0})", 0));
			SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new Type[] { typeof(double) }, "CEILING({0})", 0));
			SqlFunctionMap.Add(ReplaceAll, new FunctionMap(true, new Type[] { typeof(string), typeof(string), typeof(string) }, "REPLACE({0},{1},{2})", 0));
			SqlFunctionMap.Add(Concatenate, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, "CONCAT({0})", 0) { IsVariableLength = true });
			// CHARINDEX returns a 1-based position, or 0 when nothing is found, so subtracting 1
			// gives a 0-based index or -1.
			SqlFunctionMap.Add(Find, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, "(CHARINDEX({0},{1}) - 1)", 0));
			// The 0-based start offset is shifted by one for CHARINDEX, so offset 4 starts the
			// search at the fifth character.
			SqlFunctionMap.Add(Find, new FunctionMap(true, new Type[] { typeof(string), typeof(string), typeof(long) }, "(CHARINDEX({1},{0},({2}) + 1) - 1)", 0));
			SqlFunctionMap.Add(Find, new FunctionMap(true, new Type[] { typeof(string), typeof(string), typeof(long), typeof(bool) }, "(CHARINDEX({1},{0},({2}) + 1) - 1)", 0));
			// Yields 1 or 0 rather than a boolean, in line with the integer-for-boolean setting.
			// CHARINDEX looks for {0} inside {1}.
			SqlFunctionMap.Add(Contains, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, "IIF(CHARINDEX({0}, {1}) > 0, 1, 0)", 0));
			// STUFF with a delete length of 0 inserts {1} before the 0-based position {2} without
			// removing anything. Position 0 places it at the front.
			SqlFunctionMap.Add(Insert, new FunctionMap(true, new Type[] { typeof(string), typeof(string), typeof(long) }, "STUFF({0},({2}) + 1,0,{1})", 0));
			SqlFunctionMap.Add(Chr, new FunctionMap(true, new Type[] { typeof(int) }, "CHAR({0})", 0));
			// Characters such as % and _ inside {1} also act as LIKE wildcards.
			SqlFunctionMap.Add(StartsWith, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, "CASE WHEN {0} LIKE CONCAT({1},'%') THEN 1 ELSE 0 END", 0));
			SqlFunctionMap.Add(EndsWith, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, "CASE WHEN {0} LIKE CONCAT('%',{1}) THEN 1 ELSE 0 END", 0));
			// Style 2 renders the 16 hash bytes as 32 hex digits without a 0x prefix.
			SqlFunctionMap.Add(MD5Hash, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, "CONVERT(NVARCHAR(32), HASHBYTES('MD5', {0}), 2)", 0));
			SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[] { typeof(double), typeof(long) }, "ROUND({0},{1})", 0));
			SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[] { typeof(decimal), typeof(long) }, "ROUND({0},{1})", 0));
			// The one-argument forms round to zero decimal places.
			SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[] { typeof(double)}, "ROUND({0},0)", 0));
			SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[] { typeof(decimal) }, "ROUND({0},0)", 0));
            // When either side is NULL the comparison is not true, so IIF returns {1}. Max(NULL,
            // 5) therefore gives 5, while Max(5, NULL) gives NULL, and the Min entries behave the
            // same way.
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[] { typeof(long), typeof(long) }, "IIF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[] { typeof(double), typeof(double) }, "IIF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[] { typeof(decimal), typeof(decimal) }, "IIF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(DateTime) }, "IIF({0}>{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[] { typeof(long), typeof(long) }, "IIF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[] { typeof(double), typeof(double) }, "IIF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[] { typeof(decimal), typeof(decimal) }, "IIF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(DateTime) }, "IIF({0}<{1},{0},{1})", 0));
            SqlFunctionMap.Add(Abs, new FunctionMap(true, new Type[] { typeof(double) }, "ABS({0})", 0));
			SqlFunctionMap.Add(Abs, new FunctionMap(true, new Type[] { typeof(decimal) }, "ABS({0})", 0));
			SqlFunctionMap.Add(Floor, new FunctionMap(true, new Type[] { typeof(double) }, "FLOOR({0})", 0));
			SqlFunctionMap.Add(Floor, new FunctionMap(true, new Type[] { typeof(decimal) }, "FLOOR({0})", 0));
			SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new Type[] { typeof(double) }, "CEILING({0})", 0));
			SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new Type[] { typeof(decimal) }, "CEILING({0})", 0));
			SqlFunctionMap.Add(Pow, new FunctionMap(true, new Type[] { typeof(double), typeof(double) }, "POWER({0},{1})", 0));
			// RAND() lies in [0,1). For {0}=1 and {1}=6 the scaled value lies in [1,7), and FLOOR
			// gives 1 through 6 with both bounds included.
			SqlFunctionMap.Add(RandomInt, new FunctionMap(true, new Type[] { typeof(long), typeof(long) }, " FLOOR(RAND()*({1}-{0}+1)+{0})", 0));

			// Going through a virtual method lets a derived provider map If differently while the
			// rest of the table stays the same.
			MapIfFunction();

			SqlFunctionMap.Add(IsNull, new FunctionMap(true, new Type[] { typeof(object) }, "(({0}) IS NULL)", 0));
			SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, new Type[] { typeof(object) }, "(({0}) IS NOT NULL)", 0));
			// LEN ignores trailing spaces, so a value made only of spaces counts as empty.
			SqlFunctionMap.Add(IsNullOrEmpty, new FunctionMap(true, new Type[] { typeof(string) }, "(({0}) IS NULL or LEN({0}) = 0)", 0));
			SqlFunctionMap.Add(Coalesce, new FunctionMap(true, new Type[] { typeof(object),  typeof(object) }, "COALESCE({0})", 0) { IsVariableLength = true });
			SqlFunctionMap.Add(Choose, new FunctionMap(true, new Type[] { typeof(long),  typeof(object), typeof(object) }, "CHOOSE({0})", 0) { IsVariableLength = true });
			SqlFunctionMap.Add(Now, new FunctionMap(true, Array.Empty<Type>(), "GETDATE()", 0));
			SqlFunctionMap.Add(UtcNow, new FunctionMap(true, Array.Empty<Type>(), "GETUTCDATE()", 0));
			SqlFunctionMap.Add(Day, new FunctionMap(true, new Type[] { typeof(DateTime) }, "DAY({0})", 0));
			SqlFunctionMap.Add(Month, new FunctionMap(true, new Type[] { typeof(DateTime) }, "MONTH({0})", 0));
			SqlFunctionMap.Add(Year, new FunctionMap(true, new Type[] { typeof(DateTime) }, "YEAR({0})", 0));
			SqlFunctionMap.Add(Hour, new FunctionMap(true, new Type[] { typeof(DateTime) }, "DATEPART(hour, {0})", 0));
			SqlFunctionMap.Add(Minute, new FunctionMap(true, new Type[] { typeof(DateTime) }, "DATEPART(minute, {0})", 0));
			SqlFunctionMap.Add(Second, new FunctionMap(true, new Type[] { typeof(DateTime) }, "DATEPART(second, {0})", 0));
			// Style 112 yields the date as yyyymmdd text.
			SqlFunctionMap.Add(DateToIntegerYYYYMMDD, new FunctionMap(true, new Type[] { typeof(DateTime) }, "CONVERT(VARCHAR, {0}, 112)", 0));
			// Adds {0} seconds to the Unix epoch start, so 86400 gives midnight of the following
			// day.
			SqlFunctionMap.Add("FromUnixEpoc", new FunctionMap(true, new Type[] { typeof(long) }, "DATEADD(Second, {0}, '1970-01-01 00:00:00')", 0));
			// FORMAT with HH uses a 24-hour clock. The INT conversion drops a leading zero, so
			// 09:05:07 becomes 90507.
			SqlFunctionMap.Add(DateToIntegerHHMMSS, new FunctionMap(true, new Type[] { typeof(DateTime) }, "CONVERT(INT, FORMAT({0}, 'HHmmss'))", 0));
			// Style 108 gives hh:mi:ss, and removing the colons turns 14:05:09 into 140509.
			SqlFunctionMap.Add(TimeToIntegerHHMMSS, new FunctionMap(true, new Type[] { typeof(DateTime) }, "CONVERT(INT, REPLACE(CONVERT(VARCHAR(8), {0}, 108),':','' ))", 0));
			// DATEDIFF counts boundaries crossed from {0} to {1}, so one second across midnight
			// counts as one day. The result is positive when {1} is later.
			SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF(Day, {0}, {1})", 0));
			SqlFunctionMap.Add(DateDifferenceHours, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF(Hour, {0}, {1})", 0));
			SqlFunctionMap.Add(DateDifferenceMonths, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF(Month, {0}, {1})", 0));
			SqlFunctionMap.Add(DateDifferenceMinutes, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF(minute, {0}, {1})", 0));
			SqlFunctionMap.Add(DateDifferenceYears, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(DateTime) }, "DATEDIFF(Year, {0}, {1})", 0));
			// The map's arguments are (date, amount), but DATEADD takes the amount first, hence
			// {1} before {0}. AddDate looks up exactly this (DateTime, object) signature.
			SqlFunctionMap.Add(AddDays, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(object) }, "DATEADD(day, {1}, {0})", 0));
			SqlFunctionMap.Add(AddMonths, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(object) }, "DATEADD(month, {1}, {0})", 0));
			SqlFunctionMap.Add(AddYears, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(object) }, "DATEADD(year, {1}, {0})", 0));
			SqlFunctionMap.Add(AddHours, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(object) }, "DATEADD(hour, {1}, {0})", 0));
			SqlFunctionMap.Add(AddMinutes, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(object) }, "DATEADD(minute, {1}, {0})", 0));
			SqlFunctionMap.Add(AddSeconds, new FunctionMap(true, new Type[] { typeof(DateTime), typeof(object) }, "DATEADD(second, {1}, {0})", 0));
			SqlFunctionMap.Add(ToString1, new FunctionMap(true, new Type[] { typeof(object) }, "CONVERT(VARCHAR(MAX),{0})", 0));
			SqlFunctionMap.Add(ToString1, new FunctionMap(true, new Type[] { typeof(object) }, "CAST({0} AS VARCHAR)", 0));
			SqlFunctionMap.Add(ToInteger, new FunctionMap(true, new Type[] { typeof(object) }, "CAST({0} AS BIGINT)", 0));
			// DECIMAL without a precision uses scale 0, so fractional digits are not kept.
			SqlFunctionMap.Add(ToDecimal, new FunctionMap(true, new Type[] { typeof(object) }, "CAST({0} AS DECIMAL)", 0));
			SqlFunctionMap.Add(ToDate, new FunctionMap(true, new Type[] { typeof(string) }, "CAST({0} AS DATETIME)", 0));
			SqlFunctionMap.Add(ToReal, new FunctionMap(true, new Type[] { typeof(object) }, "CAST({0} AS REAL)", 0));
			SqlFunctionMap.Add(ToMd5Hash, new FunctionMap(true, new Type[] { typeof(string) }, "CONVERT(VARCHAR(32), HashBytes('MD5', {0}), 2)", 0));

			// Maps a DataType to the SQL Server type name used in casts. Types not added here have
			// no entry.
			TypeNameForCast.Add(DataType.Integer, "BIGINT");
			TypeNameForCast.Add(DataType.Real, "REAL");
			TypeNameForCast.Add(DataType.Decimal, "DECIMAL");
			TypeNameForCast.Add(DataType.String, "VARCHAR");

		}

		/// <summary>
		/// IIF takes the condition as {0} and returns {1} when it holds, otherwise {2}. Derived
		/// providers can override this to register a different If template.
		/// </summary>
		protected virtual void MapIfFunction()
		{
			SqlFunctionMap.Add(If, new FunctionMap(true, new Type[] { typeof(bool), typeof(object), typeof(object) }, "IIF({0}, {1}, {2})", 0));
		}

		public override SqlExpression DateToyyyymmdd(SqlExpression expression)
		{
			// CONVERT style 23 renders the date as yyyy-mm-dd text. It returns a SqlFunction node
			// rather than text, so rendering happens later with the rest of the query.
			return new SqlFunction("CONVERT", new SqlSnippetExpression("VARCHAR"), expression, new SqlConstant(23));
		}

		public override SqlExpression TimeTohhmmss(SqlExpression time)
		{
			var cast = new SqlFunction("CONVERT", new SqlSnippetExpression("VARCHAR(8)"), time, new SqlConstant(108)); // style 108 means CONVERT time to hh:mm:ss 
			// Removing the colons yields hhmmss as a string, so 08:30:00 becomes 083000 with its
			// leading zero kept.
			return new SqlFunction("REPLACE", cast, new SqlConstant(":"), new SqlConstant(""));
		}

		/// <summary>
		/// Produces finished SQL text at once. The interval picks a function name, the (DateTime,
		/// object) map entry supplies the template, and both arguments are rendered through
		/// DatabaseInfo before formatting, so the result is a snippet rather than an expression
		/// tree. Intervals other than the six listed throw NotSupportedException.
		/// </summary>
		public override SqlExpression AddDate(SqlExpression date, SqlExpression n, TimeInterval interval)
		{
			string functionName;
			switch (interval)
			{
				case TimeInterval.Day:
					functionName = AddDays;
					break;
				case TimeInterval.Hour:
					functionName = AddHours;
					break;
				case TimeInterval.Minute:
					functionName = AddMinutes;
					break;
				case TimeInterval.Second:
					functionName = AddSeconds;
					break;
				case TimeInterval.Month:
					functionName = AddMonths;
					break;
				case TimeInterval.Year:
					functionName = AddYears;
					break;
				default:
					throw new NotSupportedException();
			}

			return new SqlSnippetExpression(string.Format(GetFunctionMap(functionName, new [] { typeof(DateTime), typeof(object) }).FormatString, DatabaseInfo.GenerateSql(date), DatabaseInfo.GenerateSql(n)));
		}

		/// <summary>
		/// Works like AddDate but looks up the (DateTime, DateTime) entry. It throws
		/// KeyNotFoundException with a localized message when no entry is found. Second is not
		/// among the handled intervals, so it throws NotSupportedException.
		/// </summary>
		public override SqlExpression DateDiff(SqlExpression date1, SqlExpression date2, TimeInterval interval)
		{
			string functionName;
			switch (interval)
			{
				case TimeInterval.Minute:
					functionName = DateDifferenceMinutes;
					break;
				case TimeInterval.Day:
					functionName = DateDifferenceDays;
					break;
				case TimeInterval.Hour:
					functionName = DateDifferenceHours;
					break;
				case TimeInterval.Month:
					functionName = DateDifferenceMonths;
					break;
				case TimeInterval.Year:
					functionName = DateDifferenceYears;
					break;
				default:
					throw new NotSupportedException();
			}

			var functionMap = GetFunctionMap(functionName, new System.Type[] { typeof(DateTime), typeof(DateTime) });

			if (functionMap == null)
			{
				throw new KeyNotFoundException(Localizable.Strings.FunctionMapNotFound);
			}
			// date1 fills {0} and date2 fills {1}, so the difference is positive when date2 is
			// later.
			return new SqlSnippetExpression(string.Format(functionMap.FormatString, DatabaseInfo.GenerateSql(date1), DatabaseInfo.GenerateSql(date2)));
		}
	}
}
