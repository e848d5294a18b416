using System;

namespace Selmerel.Core
{
    /// <summary>
    /// BigQuery (GoogleSQL) dialect of the pushdown rules. Each entry maps a built-in function to a
    /// SQL template where {n} is the n-th argument. Booleans stay BOOL, since BigQuery has them.
    /// </summary>
    public class BigQueryPushdownInfo : DbProviderPushdownInfo
    {
        public BigQueryPushdownInfo()
        {
            PopulateSqlFunctionMap();
            PopulateAggregateFunctions();
            // BigQuery spells these two aggregates in full.
            AggregateFunctions[AggregateMapFunctionType.StandardDeviation] = "STDDEV";
            AggregateFunctions[AggregateMapFunctionType.Variance] = "VARIANCE";
            UseJoinInSyncUpdate = false;
            ChangeBooleanConstantsToInteger = false;
        }

        private void PopulateSqlFunctionMap()
        {
            SqlFunctionMap.Add(Concatenate, new FunctionMap(true, [typeof(string), typeof(string)], "CONCAT({0}, {1})"));
            SqlFunctionMap.Add(Length, new FunctionMap(true, [typeof(string)], "LENGTH({0})"));
            SqlFunctionMap.Add(ToLower, new FunctionMap(true, [typeof(string)], "LOWER({0})"));
            SqlFunctionMap.Add(ToUpper, new FunctionMap(true, [typeof(string)], "UPPER({0})"));
            // STRPOS is 1-based and gives 0 for a miss, so - 1 gives a 0-based index and -1 for a
            // miss. The search text is {0} and it is looked for in {1}.
            SqlFunctionMap.Add(Find, new FunctionMap(true, [typeof(string), typeof(string)], "(STRPOS({1}, {0}) - 1)"));
            SqlFunctionMap.Add(TrimStart, new FunctionMap(true, [typeof(string)], "LTRIM({0})"));
            SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, [typeof(string)], "RTRIM({0})"));
            SqlFunctionMap.Add(Trim, new FunctionMap(true, [typeof(string)], "TRIM({0})"));
            // The start index is shifted to 1-based. Example: Substring(s, 2, 3) becomes SUBSTR(s, 3, 3).
            SqlFunctionMap.Add(Substring, new FunctionMap(true, [typeof(string), typeof(long), typeof(long)], "SUBSTR({0}, ({1}) + 1, {2})"));
            SqlFunctionMap.Add(Substring, new FunctionMap(true, [typeof(string), typeof(long)], "SUBSTR({0}, ({1}) + 1)"));
            SqlFunctionMap.Add(Left, new FunctionMap(true, [typeof(string), typeof(long)], "LEFT({0}, {1})"));
            SqlFunctionMap.Add(Right, new FunctionMap(true, [typeof(string), typeof(long)], "RIGHT({0}, {1})"));
            SqlFunctionMap.Add(Reverse, new FunctionMap(true, [typeof(string)], "REVERSE({0})"));
            SqlFunctionMap.Add("Replace", new FunctionMap(true, [typeof(string), typeof(string), typeof(string)], "REPLACE({0}, {1}, {2})"));
            SqlFunctionMap.Add(StartsWith, new FunctionMap(true, [typeof(string), typeof(string)], "STARTS_WITH({0}, {1})"));
            SqlFunctionMap.Add(EndsWith, new FunctionMap(true, [typeof(string), typeof(string)], "ENDS_WITH({0}, {1})"));
            // True when {0} occurs in {1}.
            SqlFunctionMap.Add(Contains, new FunctionMap(true, [typeof(string), typeof(string)], "(STRPOS({1}, {0}) > 0)"));
            SqlFunctionMap.Add(ToString1, new FunctionMap(true, [typeof(object)], "CAST({0} AS STRING)"));
            SqlFunctionMap.Add(ToInteger, new FunctionMap(true, [typeof(object)], "CAST({0} AS INT64)"));
            SqlFunctionMap.Add(ToDecimal, new FunctionMap(true, [typeof(object)], "CAST({0} AS NUMERIC)"));
            SqlFunctionMap.Add(ToReal, new FunctionMap(true, [typeof(object)], "CAST({0} AS FLOAT64)"));
            SqlFunctionMap.Add(ToDate, new FunctionMap(true, [typeof(string)], "DATE({0})"));
            SqlFunctionMap.Add(Floor, new FunctionMap(true, [typeof(double)], "FLOOR({0})"));
            SqlFunctionMap.Add(Ceiling, new FunctionMap(true, [typeof(double)], "CEIL({0})"));
            SqlFunctionMap.Add(Round, new FunctionMap(true, [typeof(double)], "ROUND({0})"));
            SqlFunctionMap.Add(Now, new FunctionMap(true, Array.Empty<Type>(), "CURRENT_DATETIME()"));
            SqlFunctionMap.Add(UtcNow, new FunctionMap(true, Array.Empty<Type>(), "CURRENT_TIMESTAMP()"));
            SqlFunctionMap.Add(Day, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(DAY FROM {0})"));
            SqlFunctionMap.Add(Month, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(MONTH FROM {0})"));
            SqlFunctionMap.Add(Year, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(YEAR FROM {0})"));
            SqlFunctionMap.Add(Hour, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(HOUR FROM {0})"));
            SqlFunctionMap.Add(Minute, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(MINUTE FROM {0})"));
            SqlFunctionMap.Add(Second, new FunctionMap(true, [typeof(DateTime)], "EXTRACT(SECOND FROM {0})"));
            SqlFunctionMap.Add(If, new FunctionMap(true, [typeof(bool), typeof(object), typeof(object)], "CASE WHEN {0} THEN {1} ELSE {2} END"));
            SqlFunctionMap.Add(IsNullOrEmpty, new FunctionMap(true, [typeof(string)], "(({0}) IS NULL OR LENGTH({0}) = 0)"));
            SqlFunctionMap.Add(IsNull, new FunctionMap(true, [typeof(object)], "(({0}) IS NULL)"));
            SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, [typeof(object)], "(({0}) IS NOT NULL)"));
            SqlFunctionMap.Add(Coalesce, new FunctionMap(true, [typeof(object), typeof(object)], "COALESCE({0})") { IsVariableLength = true });
            // MD5 gives BYTES in BigQuery; TO_HEX turns it into the usual hex text.
            SqlFunctionMap.Add(ToMd5Hash, new FunctionMap(true, [typeof(string)], "TO_HEX(MD5({0}))"));

            TypeNameForCast.Add(DataType.Integer, "INT64");
            TypeNameForCast.Add(DataType.Real, "FLOAT64");
            TypeNameForCast.Add(DataType.Decimal, "NUMERIC");
            TypeNameForCast.Add(DataType.String, "STRING");
            TypeNameForCast.Add(DataType.Date, "DATETIME");
            TypeNameForCast.Add(DataType.DateTimeWithOffset, "TIMESTAMP");
            TypeNameForCast.Add(DataType.Null, "NULL");
        }
    }
}
