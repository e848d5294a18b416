/*
 * Declares the rule functions of the "Collection" category as static signatures. Each method
 * carries a CollectionFunction attribute that names a type per value type, so one rule name such
 * as Sum, First or ItemAt is overloaded over long, double, decimal, DateTime, TimeSpan, string or
 * bool. The bodies compute nothing from their arguments, and each takes a single value rather than
 * a collection. What each signature exposes is the per-item value, the condition or index, and the
 * type its attribute pairs with it. The methods share no state.
 */
using System;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Functions;

/// <summary>
/// Represents a collection of aggregate functions
/// </summary>
[RuleFunctionClass]
public class CollectionFunctions
{
    /// <summary>
    /// Sum has double, long and decimal overloads, and each pairs with its own SumIf type;
    /// condition defaults to true, so a rule may call Sum with the value alone.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(SumIfDouble))]
    [Category("Collection")]
    public static double? Sum(double? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }


    /// <summary>
    /// Only the value's type separates this signature from the double and decimal ones, and that
    /// type decides whether SumIfLong, SumIfDouble or SumIfDecimal is the attribute's type.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(SumIfLong))]
    [Category("Collection")]
    public static long? Sum(long? value, bool condition = true)
    {
        // Dummy function body
        return 0;
    }

    [RulesEngine.CollectionFunction(typeof(SumIfDecimal))]
    [Category("Collection")]
    public static decimal? Sum(decimal? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// Count takes object, so one signature accepts a value of any type, where Sum, Min and Max
    /// need an overload per type; condition again defaults to true.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(CountIf))]
    [Category("Collection")]
    public static long? Count(object value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// DistinctCount has no condition parameter, so unlike Count its arguments give no per-item
    /// filter.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(DistinctCount))]
    [Category("Collection")]
    public static long? DistinctCount(object value)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// Any and All take only a condition and no value, and declare a nullable bool as their result.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(Any))]
    [Category("Collection")]
    public static bool? Any(bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(All))]
    [Category("Collection")]
    public static bool? All(bool condition)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// Min and Max pass a Name, "MinValue" or "MaxValue", to the attribute that differs from the
    /// method's own name; no other function here sets Name. Each has five overloads, for double,
    /// decimal, DateTime, string and TimeSpan, and none for long or bool.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(MinDouble), Name = "MinValue")]
    [Category("Collection")]
    public static double? Min(double? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(MinDecimal), Name = "MinValue")]
    [Category("Collection")]
    public static decimal? Min(decimal? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(MinDate), Name = "MinValue")]
    [Category("Collection")]
    public static DateTime? Min(DateTime? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// String is already a reference type, so this overload returns string instead of a Nullable
    /// wrapper.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(MinString), Name = "MinValue")]
    [Category("Collection")]
    public static string Min(string value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(MinTimeSpan), Name = "MinValue")]
    [Category("Collection")]
    public static TimeSpan? Min(TimeSpan? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// Max mirrors Min overload for overload, pairing each value type with the matching Max type
    /// under the shared name MaxValue.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(MaxDouble), Name = "MaxValue")]
    [Category("Collection")]
    public static double? Max(double? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(MaxDecimal), Name = "MaxValue")]
    [Category("Collection")]
    public static decimal? Max(decimal? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(MaxDate), Name = "MaxValue")]
    [Category("Collection")]
    public static DateTime? Max(DateTime? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(MaxString), Name = "MaxValue")]
    [Category("Collection")]
    public static string Max(string value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(MaxTimeSpan), Name = "MaxValue")]
    [Category("Collection")]
    public static TimeSpan? Max(TimeSpan? value, bool condition = true)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// IndexOf returns a plain long, not a nullable one, and gives condition no default, so every
    /// call must pass it; its body returns -1.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(IndexOf))]
    [Category("Collection")]
    public static long IndexOf(bool condition)
    {
        // Dummy function body
        return -1;
    }

    /// <summary>
    /// First and Last, unlike Sum, Count, Min and Max, give condition no default, so every call
    /// must pass one. First has seven overloads: long, double, string, decimal, DateTime, TimeSpan
    /// and bool.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(FirstIfLong))]
    [Category("Collection")]
    public static long? First(long? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(FirstIfDouble))]
    [Category("Collection")]
    public static double? First(double? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(FirstIfString))]
    [Category("Collection")]
    public static string First(string value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(FirstIfDecimal))]
    [Category("Collection")]
    public static decimal? First(decimal? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(FirstIfDate))]
    [Category("Collection")]
    public static DateTime? First(DateTime? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(FirstIfTimeSpan))]
    [Category("Collection")]
    public static TimeSpan? First(TimeSpan? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(FirstIfBoolean))]
    [Category("Collection")]
    public static bool? First(bool? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// Last has six overloads, for long, double, decimal, DateTime, TimeSpan and bool, and none for
    /// string.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(LastIfLong))]
    [Category("Collection")]
    public static long? Last(long? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(LastIfDouble))]
    [Category("Collection")]
    public static double? Last(double? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(LastIfDecimal))]
    [Category("Collection")]
    public static decimal? Last(decimal? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(LastIfDate))]
    [Category("Collection")]
    public static DateTime? Last(DateTime? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(LastIfTimeSpan))]
    [Category("Collection")]
    public static TimeSpan? Last(TimeSpan? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// The bool overload pairs with LastIfBase, while each other Last overload pairs with a type
    /// named after its value type.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(LastIfBase))]
    [Category("Collection")]
    public static bool? Last(bool? value, bool condition)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// ItemAt takes an int index in place of a condition, with no default, across seven value
    /// types: long, string, double, decimal, DateTime, TimeSpan and bool.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(ItemAtLong))]
    [Category("Collection")]
    public static long? ItemAt(long? value, int index)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(ItemAtString))]
    [Category("Collection")]
    public static string ItemAt(string value, int index)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(ItemAtDouble))]
    [Category("Collection")]
    public static double? ItemAt(double? value, int index)
    {
        // Dummy function body
        return 0;
    }

    [RulesEngine.CollectionFunction(typeof(ItemAtDecimal))]
    [Category("Collection")]
    public static decimal? ItemAt(decimal? value, int index)
    {
        // Dummy function body
        return 0;
    }

    [RulesEngine.CollectionFunction(typeof(ItemAtDate))]
    [Category("Collection")]
    public static DateTime? ItemAt(DateTime? value, int index)
    {
        // Dummy function body
        return null;
    }

    /// <summary>
    /// This overload's parameter is named TimeSpan rather than value, so a call with named
    /// arguments must use that name.
    /// </summary>
    [RulesEngine.CollectionFunction(typeof(ItemAtTimeSpan))]
    [Category("Collection")]
    public static TimeSpan? ItemAt(TimeSpan? TimeSpan, int index)
    {
        // Dummy function body
        return null;
    }

    [RulesEngine.CollectionFunction(typeof(ItemAtBoolean))]
    [Category("Collection")]
    public static bool? ItemAt(bool? value, int index)
    {
        // Dummy function body
        return null;
    }
}
