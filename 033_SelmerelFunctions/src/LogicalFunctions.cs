/*
 * Gives mapping expressions conditional choice and null or emptiness tests. Typed If variants
 * return one of two values, Choose picks a value by index, the two Coalesce overloads pick the
 * first non-null value, and Exists, IsValidSqlDate and the null and string checks answer yes or no
 * questions. Every method is a static function with no shared state, and each is described to the
 * expression engine by its Function, Parameter and Category attributes. A null condition in any If
 * variant is treated as false.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Functions;

/// <summary>
/// Built-in functions that can be used in a mapping expression and expose some logical functionality.
/// </summary>
[RuleFunctionClass]
public static class LogicalFunctions
{
    /// <summary>
    /// All five conditional methods declare Name = "If" in their Function attribute and differ only
    /// in the type of the two values.
    /// </summary>
    [Function(@"Evaluates condition and if true, returns the result of thenExpr, else returns the result of elseExpr.", Name = "If",
        ReturnDescription = @"Returns the value of thenExpr or ElseExpr depending on the value of condition.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("condition", "Condition that is evaluated.")]
    [Parameter("thenValue", "The value of this parameter is returned if the result of 'condition' parameter is true.")]
    [Parameter("elseValue", "The value of this parameter is returned if the result of 'condition' parameter is false.")]
    public static long? If(bool? condition, long? thenValue, long? elseValue)
    {
        // Comparing against true sends both false and null to elseValue; condition null with then
        // 1 and else 2 returns 2.
        if (condition != true)
        {
            return elseValue;
        }

        return thenValue;
    }

    [Function(@"Evaluates condition and if true, returns the result of thenExpr, else returns the result of elseExpr.",
        Name = "If", ReturnDescription = @"Returns the value of thenExpr or ElseExpr depending on the value of condition.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("thenValue", "The value of this parameter is returned if the result of 'condition' parameter is true.")]
    [Parameter("elseValue", "The value of this parameter is returned if the result of 'condition' parameter is false.")]
    public static double? If(bool? condition, double? thenValue, double? elseValue)
    {
        // Same rule as the long variant: only a condition of exactly true selects thenValue.
        if (condition != true)
        {
            return elseValue;
        }

        return thenValue;
    }

    [Function(@"Evaluates condition and if true, returns the result of thenExpr, else returns the result of elseExpr.",
        Name = "If", ReturnDescription = @"Returns the value of thenExpr or ElseExpr depending on the value of condition.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("thenValue", "The value of this parameter is returned if the result of 'condition' parameter is true.")]
    [Parameter("elseValue", "The value of this parameter is returned if the result of 'condition' parameter is false.")]
    public static DateTime? IfDateTime(bool? condition, DateTime? thenValue, DateTime? elseValue)
    {
        // The chosen value is passed through unchanged, so a null thenValue gives a null result
        // even when condition is true.
        if (condition != true)
        {
            return elseValue;
        }

        return thenValue;
    }

    [Function(@"Evaluates condition and if true, returns the result of thenExpr, else returns the result of elseExpr.",
        Name = "If", ReturnDescription = @"Returns the value of thenExpr or ElseExpr depending on the value of condition.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("thenValue", "The value of this parameter is returned if the result of 'condition' parameter is true.")]
    [Parameter("elseValue", "The value of this parameter is returned if the result of 'condition' parameter is false.")]
    public static bool? IfBoolean(bool? condition, bool? thenValue, bool? elseValue)
    {
        // The result can be true, false or null, depending only on which value is chosen.
        if (condition != true)
        {
            return elseValue;
        }

        return thenValue;
    }

    [Function(@"Evaluates condition and if true, returns the result of thenExpr, else returns the result of elseExpr.",
        Name = "If", ReturnDescription = @"Returns the value of thenExpr or ElseExpr depending on the value of condition.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("thenValue", "The value of this parameter is returned if the result of 'condition' parameter is true.")]
    [Parameter("elseValue", "The value of this parameter is returned if the result of 'condition' parameter is false.")]
    public static string IfString(bool? condition, string thenValue, string elseValue)
    {
        // Either string may be null and is returned as it is.
        if (condition != true)
        {
            return elseValue;
        }

        return thenValue;
    }

    [Function(@"Searches for lookFor string in a comma separated string, lookIn. If lookFor is found, in the list, returns true. Otherwise, returns false.",
        ReturnDescription = @"Returns true if value1 exists in value2 where value2 is a comma separated list")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("lookFor", "String to look for")]
    [Parameter("lookIn", "A comma separated list of items that should be searched")]
    public static bool Exists(string lookFor, string lookIn)
    {
        // Null on either side is never a match, even when both are null.
        if (lookFor is null || lookIn is null)
        {
            return false;
        }

        // Whole-string equality returns before splitting, and it also matches a lookFor that
        // itself contains commas, such as "a,b" in "a,b".
        if (lookFor == lookIn)
        {
            return true;
        }

        // Split keeps spaces and empty entries, and the comparison is ordinal and case-sensitive,
        // so "b" is found in "a,b" but not in "a, b" or "a,B".
        var items = lookIn.Split(',');

        return items.Any(value => value == lookFor);
    }

    [Function(@"Checks if a date time value is a valid SQL Date time value.", ReturnDescription = @"Returns true if the specified date time value is within the range of a valid SQL Server date.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("date", "DateTime value to be checked")]
    public static bool IsValidSqlDate(DateTime? date)
    {
        if (!date.HasValue)
        {
            // A missing date counts as invalid and does not throw.
            return false;
        }

        // Both bounds of SqlDateTime's range are inclusive.
        return date >= SqlDateTime.MinValue.Value && date <= SqlDateTime.MaxValue.Value;
    }

    [Function(@"Determines whether a value is null. This function accepts values of all types", AcceptsRawParams = true,
        ReturnDescription = @"Returns true if the specified parameter represents a null value.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("val", "Expression that will be evaluated.")]
    public static bool IsNull(object val)
    {
        // Only a null reference counts; an empty string or a zero is not null.
        return val is null;
    }

    [Function(@"Determines whether a value is not null. This function accepts values of all types.",
        AcceptsRawParams = true, ReturnDescription = @"Returns true if the specified parameter does NOT represent a null value.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("val", "Expression that will be checked.")]
    public static bool IsNotNull(object val)
    {
        // The exact opposite of IsNull for every input.
        return val is not null;
    }

    [Function(@"Determines whether a string is null or zero length.", ReturnDescription = @"Returns true if the specified parameter contains a null value or string length is zero.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("val", "expression that will be evaluated.")]
    public static bool IsNullOrEmpty(string val)
    {
        // An empty string and null both give true, but "  " gives false.
        return string.IsNullOrEmpty(val);
    }

    [Function(@"Determines whether a string is null, zero length or contains only white space characters. White space characters are space, tab, return, and linefeed.",
        ReturnDescription = @"Returns true if the specified string contains null value, zero length string, or a string with only white space characters.")]
    [Selmerel.Core.Category("Logical")]
    [Parameter("val", "expression that will be evaluated.")]
    public static bool IsNullOrWhitespace(string val)
    {
        // string.IsNullOrWhiteSpace checks each character with char.IsWhiteSpace, so other Unicode
        // space characters count as well.
        return string.IsNullOrWhiteSpace(val);
    }

    [Function("Uses the value of first parameter to return the value of a case value parameter. If the driver value is zero,\r\n" +
            "value of the first case value parameter is returned. For driver value of one, second case value parameter is returned and so on. If\r\n" +
            "value there is no matching choose value to return, default parameter is returned.", IsVariableLengthArgs = true)]
    [Parameter("driver", "An integer value that indicates which case value to return.")]
    [Parameter("default", "If no matching driver value is found, Choose returns this value.")]
    [Parameter("caseValues", "A series of case values.")]
    [Selmerel.Core.Category("Logical")]
    public static object Choose(long driver, object @default, params object[] caseValues)
    {
        // driver is zero-based: with three case values, driver 2 returns the third one, while 3 or
        // -1 returns @default. Because the length test comes first, any index that reaches the
        // array is in range.
        if (caseValues.Length <= driver || driver < 0)
        {
            return @default;
        }

        // C# allows a long index into an array.
        return caseValues[driver];
    }

    [Function(@"Returns the first non-null value from specified parameters. Returns null if both parameters are null.",
        AllParametersMustBeSameType = true)]
    [Parameter("value1", @"First expression", UseForReturnType = true)]
    [Parameter("value2", @"Second expression.")]
    [Selmerel.Core.Category("Logical")]
    public static object Coalesce(object value1, object value2)
    {
        // Only null is skipped; a 0 or an empty string in value1 is returned.
        return value1 ?? value2;
    }

    [Function(@"Returns the first non-null value from specified parameters. Returns null if all parameters are null.", IsVariableLengthArgs = true)]
    [Parameter("value", @"First expression", UseForReturnType = true)]
    [Parameter("values", @"Values to coalesce")]
    [Selmerel.Core.Category("Logical")]
    public static object Coalesce(object value, params object[] values)
    {
        var result = value;

        // A non-null value is returned without inspecting values, and a null values array leaves
        // the result null.
        if (value is null && values != null)
        {
            // The first non-null element wins, or null if every element is null; for null, null,
            // 5, 7 the result is 5.
            result = values.FirstOrDefault(item => item is not null);
        }

        return result;
    }
}
