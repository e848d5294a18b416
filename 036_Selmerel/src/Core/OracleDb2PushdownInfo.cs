/*
 * Configures SQL pushdown for Oracle and Db2. The constructor fills the inherited SqlFunctionMap
 * with SQL templates and TypeNameForCast with type names, then sets provider flags. Each template
 * is a format string whose {n} slots take the rendered arguments in order, and it is registered
 * under a function name with a parameter type list, so one name can carry several overloads. The
 * overrides for string conversion and for date and time formatting build SqlFunction trees around
 * TO_CHAR instead of using templates.
 */
using Selmerel.Core;

namespace Selmerel.Core;

/// <summary>
/// This is for Oracle and Db2 provider pushdown.
/// </summary>
// ReSharper disable once IdentifierTypo
public class OracleDb2PushdownInfo : DbProviderPushdownInfo
{
    /// <summary>
    /// Default constructor
    /// </summary>
    public OracleDb2PushdownInfo()
    {
        // Both maps are filled first; the flag assignments below run after the base constructor,
        // so they override any value it set.
        PopulateSqlFunctionMap();
        PopulateAggregateFunctions();
        SupportsPartialRecordDistinct = false;
        RequiresAliasInDerivedTable = false;
        UseMergeForUpdate = true;
        UseMergeForUpsert = true;
        UseJoinInSyncUpdate = false;
    }

    /// <summary>
    /// Registers the Oracle/Db2 templates. Where C# and SQL differ, such as zero-based string
    /// positions, the template text does the adjusting, not code.
    /// </summary>
    private void PopulateSqlFunctionMap()
    {
        // String
        SqlFunctionMap.Add(TrimStart, new FunctionMap(true, new[] { typeof(string) }, "LTRIM({0})"));
        SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, new[] { typeof(string) }, "RTRIM({0})"));
        // Shifts the zero-based start to SQL's one-based SUBSTR: Substring(s, 2, 3) becomes
        // SUBSTR(s, (2) + 1 , 3), the third through fifth characters. The parentheses around {1}
        // keep an expression argument such as i - 1 grouped before the + 1.
        SqlFunctionMap.Add(Substring, new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(long) },
            "SUBSTR({0}, ({1}) + 1 , {2})"));
        // Registered under the same name as the entry above but with a two-element type list, so a
        // lookup by name and types picks this one when no length is given.
        SqlFunctionMap.Add(Substring,
            new FunctionMap(true, new[] { typeof(string), typeof(long) }, "SUBSTRING({0}, ({1}) + 1)"));
        SqlFunctionMap.Add(Length, new FunctionMap(true, new[] { typeof(string) }, "LENGTH({0})"));
        SqlFunctionMap.Add(ToLower, new FunctionMap(true, new[] { typeof(string) }, "LOWER({0})"));
        SqlFunctionMap.Add(ToUpper, new FunctionMap(true, new[] { typeof(string) }, "UPPER({0})"));
        SqlFunctionMap.Add(Left, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "LEFT({0},{1})"));
        SqlFunctionMap.Add(Right, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "RIGHT({0},{1})"));
        SqlFunctionMap.Add(Reverse, new FunctionMap(true, new[] { typeof(string) }, "REVERSE({0})"));
        SqlFunctionMap.Add(ReplaceAll,
            new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string) }, "REPLACE({0},{1},{2})"));

        //Date
        SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(double) }, "FLOOR({0})"));
        // Now and UtcNow take no arguments, so their type arrays are empty and their templates
        // have no slots.
        SqlFunctionMap.Add(Now, new FunctionMap(true, Array.Empty<Type>(), "SYSDATE"));
        SqlFunctionMap.Add(UtcNow, new FunctionMap(true, Array.Empty<Type>(), "SYS_EXTRACT_UTC(SYSTIMESTAMP)"));
        SqlFunctionMap.Add(Day, new FunctionMap(true, new[] { typeof(DateTime) }, "EXTRACT(DAY FROM {0})"));
        SqlFunctionMap.Add(Month, new FunctionMap(true, new[] { typeof(DateTime) }, "EXTRACT(MONTH FROM {0})"));
        SqlFunctionMap.Add(Year, new FunctionMap(true, new[] { typeof(DateTime) }, "EXTRACT(YEAR FROM {0})"));
        // Day, Month and Year use EXTRACT, but Hour, Minute and Second go through TO_CHAR, so they
        // produce two-digit text such as '07' rather than a number.
        SqlFunctionMap.Add(Hour, new FunctionMap(true, new[] { typeof(DateTime) }, "TO_CHAR({0}, 'HH24')"));
        SqlFunctionMap.Add(Minute, new FunctionMap(true, new[] { typeof(DateTime) }, "TO_CHAR({0},'MI') "));
        SqlFunctionMap.Add(Second, new FunctionMap(true, new[] { typeof(DateTime) }, "TO_CHAR({0},'SS')"));
        SqlFunctionMap.Add(MD5Hash,
            new FunctionMap(true, new[] { typeof(string) },
                "DBMS_OBFUSCATION_TOOLKIT.MD5(INPUT =>UTL_RAW.CAST_TO_RAW({0}))"));
        // The result is eight-digit TO_CHAR text; this template applies no numeric cast.
        SqlFunctionMap.Add(DateToIntegerYYYYMMDD,
            new FunctionMap(true, new[] { typeof(DateTime) }, "TO_CHAR({0}, 'YYYYMMDD')"));

        // Conditional
        SqlFunctionMap.Add(If,
            new FunctionMap(true, new[] { typeof(bool), typeof(object), typeof(object) },
                "CASE WHEN {0} THEN {1} ELSE {2} END"));
        SqlFunctionMap.Add(IsNull, new FunctionMap(true, new[] { typeof(string) }, "(({0}) IS NULL)"));
        SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, new[] { typeof(object) }, "(({0}) is not null)"));
        SqlFunctionMap.Add(IsNullOrEmpty,
            new FunctionMap(true, new[] { typeof(string) }, "(({0}) IS NULL OR LENGTH({0}) = 0)"));
        // Choose and Coalesce have only a {0} slot even though they list two parameter types;
        // IsVariableLength marks them as taking an open-ended argument list.
        SqlFunctionMap.Add(Choose,
            new FunctionMap(true, new[] { typeof(long), typeof(object), typeof(object) }, "CHOOSE({0})")
                { IsVariableLength = true });
        SqlFunctionMap.Add(Coalesce,
            new FunctionMap(true, new[] { typeof(object), typeof(object) }, "COALESCE({0})")
                { IsVariableLength = true });

        // Other
        SqlFunctionMap.Add(Concatenate,
            new FunctionMap(true, new[] { typeof(string), typeof(string) }, "CONCAT({0},{1})"));
        // INSTR is one-based and returns 0 on a miss, so subtracting 1 gives a C#-style index.
        // Find('c', 'abc') gives INSTR('abc','c')-1 = 2, and a miss gives -1. The first argument
        // is the text sought and the second is the text searched.
        SqlFunctionMap.Add(Find, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "(INSTR({1},{0})-1)"));
        // The zero-based start {2} is also shifted by one, and the final 1 asks INSTR for the
        // first occurrence from that point.
        SqlFunctionMap.Add(Find,
            new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(long) },
                "(INSTR({1},{0},({2}) + 1, 1) - 1)"));
        SqlFunctionMap.Add(STR_ToString, new FunctionMap(true, new[] { typeof(object) }, "TO_CHAR({0})"));
        SqlFunctionMap.Add(STR_ToString,
            new FunctionMap(true, new[] { typeof(object), typeof(string) }, "TO_CHAR({0},{1})"));
        SqlFunctionMap.Add(ToString1, new FunctionMap(true, new[] { typeof(object) }, "TO_CHAR({0})"));
        SqlFunctionMap.Add(ToString1, new FunctionMap(true, new[] { typeof(object), typeof(string) }, "TO_CHAR({0},{1})"));
        SqlFunctionMap.Add(ToMd5Hash,
            new FunctionMap(true, new[] { typeof(string) },
                "DBMS_OBFUSCATION_TOOLKIT.MD5(INPUT =>UTL_RAW.CAST_TO_RAW({0}))"));
        SqlFunctionMap.Add(ToInteger, new FunctionMap(true, new[] { typeof(object) }, "CAST({0} AS BIGINT)"));
        SqlFunctionMap.Add(ToDecimal, new FunctionMap(true, new[] { typeof(object) }, "CAST({0} AS DECIMAL)"));
        SqlFunctionMap.Add(ToReal, new FunctionMap(true, new[] { typeof(object) }, "TO_NUMBER({0})"));
        SqlFunctionMap.Add(ToDate, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "TO_DATE({0},{1})"));
        // With one argument, the input must match the fixed 'YYYY-MM-DD HH24:MI:SS' pattern.
        SqlFunctionMap.Add(ToDate,
            new FunctionMap(true, new[] { typeof(string) }, "TO_DATE({0},'YYYY-MM-DD HH24:MI:SS')"));
        // StartsWith, EndsWith and Contains return 1 or 0, not a boolean. Contains nests CONCAT
        // because Oracle's CONCAT takes only two arguments, and it tests {1} against {0}, the
        // reverse of StartsWith's order.
        SqlFunctionMap.Add(StartsWith,
            new FunctionMap(true, new[] { typeof(string), typeof(string) },
                "CASE WHEN {0} LIKE CONCAT({1},'%') THEN 1 ELSE 0 END "));
        SqlFunctionMap.Add(EndsWith,
            new FunctionMap(true, new[] { typeof(string), typeof(string) },
                "CASE WHEN {0} LIKE CONCAT('%',{1}) THEN 1 ELSE 0 END"));
        SqlFunctionMap.Add(Contains,
            new FunctionMap(true, new[] { typeof(string), typeof(string) },
                "CASE WHEN {1} LIKE CONCAT(CONCAT('%', {0}),'%') THEN 1  ELSE 0 END"));
        // This entry is keyed on int rather than long and shifts the start the same way as the
        // long overload above.
        SqlFunctionMap.Add(Substring,
            new FunctionMap(true, new[] { typeof(string), typeof(int), typeof(int) }, "SUBSTR({0},({1}) + 1,{2})"));
        SqlFunctionMap.Add(Trim, new FunctionMap(true, new[] { typeof(string) }, "trim({0})"));
        SqlFunctionMap.Add(IndexOf,
            new FunctionMap(true, new[] { typeof(string), typeof(string) }, "INSTR( {0}, {1})"));
        SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(double) }, "FLOOR({0})"));
        SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new[] { typeof(double) }, "CEIL({0})"));
        SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(double) }, "ROUND({0})"));

        // SQL type names this provider supplies for each DataType when casting.
        TypeNameForCast.Add(DataType.Integer, "INTEGER");
        TypeNameForCast.Add(DataType.Real, "DOUBLE");
        TypeNameForCast.Add(DataType.Decimal, "DECIMAL");
        TypeNameForCast.Add(DataType.String, "VARCHAR");
        TypeNameForCast.Add(DataType.Date, "DATE");
        TypeNameForCast.Add(DataType.TimeStamp, "TIMESTAMP");
    }

    public override SqlExpression Convert(SqlExpression expression, DataType current, DataType target)
    {
        //we're converting to a string in Oracle through to_char because the standard CAST converts things into
        //chars and we get blank spaces if the entire variable was not populated. TO_CHAR only trims empty spaces.
        //if someday something changes and this becomes a problem, we can remove this but strangely no issues have so far.
        if (target == DataType.String)
        {
            // Only the expression is passed, so TO_CHAR uses its default format; the current type
            // plays no part when the target is string.
            return new SqlFunction("TO_CHAR", expression);
        }

        return base.Convert(expression, current, target);
    }

    public override SqlExpression DateToyyyymmdd(SqlExpression expression)
    {
        // The output is eight-digit text with year, month and day in that order.
        return new SqlFunction("TO_CHAR", expression, new SqlConstant("yyyymmdd", DataType.Unknown));
    }

    public override SqlExpression TimeTohhmmss(SqlExpression time)
    {
        // TO_CHAR renders the time as HH24:MI:SS and REPLACE strips the colons, so 14:05:09
        // becomes the text 140509.
        SqlFunction toChar = new SqlFunction("TO_CHAR", time, new SqlConstant("HH24:MI:SS", DataType.Unknown));

        return new SqlFunction("REPLACE", toChar, new SqlConstant(":", DataType.Unknown),
            new SqlConstant("", DataType.Unknown));
    }
}
