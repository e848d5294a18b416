/*
 * Holds the concrete accumulators handed out by the base class factory, each keeping only the
 * running state its result needs. Sum, average, count and the deviation family fold values into
 * totals as they arrive. First, last, min, max and the pass-through keep a single value. The
 * unique-based family passes every value to a UniqueList and reports one of its statistics. Sum,
 * average, first, last, min, max, concatenate and the deviation family skip null input, so a group
 * of only nulls keeps their starting state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Selmerel.Core;

#nullable enable
namespace Selmerel.Transfer;

/// <summary>
/// Pass-through accumulator: each Add overwrites the kept value, nulls included, so Value is
/// whatever arrived last.
/// </summary>
internal class AggregateFunctionNone : AggregateFunctionBase
{
    private object? _Value;

    public AggregateFunctionNone(DataType dataType) : base(dataType)
    {
        RawValues = new List<object?>();
    }

    public override void Reset()
    {
        RawValues.Clear();
        _Value = null;
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.None;
    public override List<object?> RawValues { get; }
    public override object? Value => _Value;

    /// <summary>
    /// Restores the single value that the base DoWrite serialized from Value.
    /// </summary>
    protected override void DoRead(BinaryReader reader)
    {
        _Value = ArraySerializer.ReadValue(reader);
    }

    public override void Add(object? value)
    {
        _Value = value;
    }
}

/// <summary>
/// Sums non-null values as doubles, so integer and decimal inputs come back as a double. An empty
/// or all-null group yields 0 rather than null.
/// </summary>
internal class AggregateFunctionSum : AggregateFunctionBase
{
    private double _Total;

    public AggregateFunctionSum(DataType dataType) : base(dataType)
    {
        RawValues = new List<object>();
    }

    public override void Reset()
    {
        RawValues.Clear();
        _Total = 0;
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Sum;
    public override List<object> RawValues { get; }
    public override object Value => _Total;

    protected override void DoRead(BinaryReader reader)
    {
        _Total = (double)ArraySerializer.ReadValue(reader);
    }

    public override void Add(object value)
    {
        if (value == null)
            return;

        // For example, adding 2, null and 3.5 leaves a total of 5.5.
        _Total += Convert.ToDouble(value);
    }
}

/// <summary>
/// Joins non-null values in arrival order, placing the optional Delimiter between them. Value is
/// always a string, and it is empty when nothing was added.
/// </summary>
internal class AggregateFunctionConcatenate : AggregateFunctionBase
{
    private StringBuilder _Result = new();

    public AggregateFunctionConcatenate() : base(DataType.String)
    {
        RawValues = new List<object>();
    }
    public override void Reset()
    {
        RawValues.Clear();
        _Result.Clear();
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Sum;
    public override List<object> RawValues { get; }
    public override object Value => _Result.ToString();

    public string? Delimiter { get; set; }

    protected override void DoRead(BinaryReader reader)
    {
        // Reading replaces the builder with the stored text, so any later Add continues after it.
        _Result = new StringBuilder((string)ArraySerializer.ReadValue(reader));
    }

    public override void Add(object? value)
    {
        if (value == null)
            return;

        // The delimiter goes only between items and is dropped when it is null or whitespace. With
        // "," as the delimiter, adding "a", null and "b" gives "a,b".
        if (_Result.Length > 0 && !string.IsNullOrWhiteSpace(Delimiter))
            _Result.Append(Delimiter);

        // StringBuilder.Append(object) writes the value's ToString form.
        _Result.Append(value);
    }
}

/// <summary>
/// Counts added values, ignoring nulls when countNulls is false. Value is a long whatever data type
/// the base receives.
/// </summary>
internal class AggregateFunctionCount : AggregateFunctionBase
{
    private readonly bool _CountNulls;
    private long _Count;

    public AggregateFunctionCount(bool countNulls) : base(DataType.Real)
    {
        RawValues = new List<object>();
        _CountNulls = countNulls;
    }

    public override void Reset()
    {
        RawValues.Clear();
        _Count = 0;
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Count;
    public override List<object> RawValues { get; }
    public override object Value => _Count;

    protected override void DoRead(BinaryReader reader)
    {
        _Count = (long)ArraySerializer.ReadValue(reader);
    }

    public override void Add(object value)
    {
        if (_CountNulls)
            _Count++;
        else
        {
            if (value != null)
                _Count++;
        }
    }
}

/// <summary>
/// Keeps a running total and count of non-null values. DateTime columns are averaged as tick counts
/// and turned back into a DateTime.
/// </summary>
internal class AggregateFunctionAverage : AggregateFunctionBase
{
    private long _Count = 0;
    private double _Total = 0;

    public AggregateFunctionAverage(DataType type) : base(type)
    {
        RawValues = new List<object>();
    }

    public override void Reset()
    {
        RawValues.Clear();
        _Count = 0;
        _Total = 0;
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Average;
    public override List<object> RawValues { get; }

    public override object Value
    {
        get
        {
            // An empty group yields null rather than 0, so a missing average stays distinct from a
            // zero one.
            if (_Count == 0)
                return null;

            var rawAverage = _Count == 0 ? 0 : _Total / _Count;
            if (Type == typeof(DateTime))
                return new DateTime(Convert.ToInt64(rawAverage));

            return rawAverage;
        }
    }

    protected override void DoWrite(BinaryWriter writer)
    {
        // The total and count are written in place of the final average, so the running state can
        // be restored and later values weighted correctly. DoRead expects the same order.
        ArraySerializer.Serialize(new object[] { _Total, _Count }, writer);
    }

    protected override void DoRead(BinaryReader reader)
    {
        var result = ArraySerializer.Deserialize(reader);
        _Total = (double)result[0];
        _Count = (long)result[1];
    }

    public override void Add(object value)
    {
        if (value == null) return;
        _Count++;

        // For DateTime columns the incoming value must already be a DateTime, because it is cast
        // directly.
        if (Type == typeof(DateTime))
            _Total += ((DateTime)value).Ticks;
        else
            _Total += Convert.ToDouble(value);
    }
}

/// <summary>
/// Keeps the first non-null value. Nulls before it and all later values are ignored.
/// </summary>
internal class AggregateFunctionFirst : AggregateFunctionBase
{
    private object _Value;

    public AggregateFunctionFirst(DataType dataType) : base(dataType)
    {
        RawValues = new List<object>();
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.First;
    public override List<object> RawValues { get; }
    public override object Value => _Value;

    public override void Reset()
    {
        RawValues.Clear();
        _Value = null;
    }

    protected override void DoRead(BinaryReader reader)
    {
        _Value = ArraySerializer.ReadValue(reader);
    }

    public override void Add(object value)
    {
        if (_Value == null && value != null)
            _Value = value;
    }
}

/// <summary>
/// Keeps the most recent non-null value, so a trailing null doesn't erase it, unlike the
/// pass-through accumulator.
/// </summary>
internal class AggregateFunctionLast : AggregateFunctionBase
{
    private object _Value;

    public AggregateFunctionLast(DataType dataType) : base(dataType)
    {
        RawValues = new List<object>();
    }

    public override void Reset()
    {
        RawValues.Clear();
        _Value = null;
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Last;

    public override List<object> RawValues { get; }

    public override object Value => _Value;

    protected override void DoRead(BinaryReader reader)
    {
        _Value = ArraySerializer.ReadValue(reader);
    }

    public override void Add(object value)
    {
        if (value != null)
            _Value = value;
    }
}

/// <summary>
/// Shared state for variance and standard deviation: the count, sum and sum of squares of non-null
/// values. The population variance is derived from these as the mean of squares minus the square of
/// the mean.
/// </summary>
internal abstract class AggregateFunctionDeviationBase : AggregateFunctionBase
{
    public int Count;
    private double SquaredSum;
    public double Sum;

    public override List<object> RawValues { get; }

    protected AggregateFunctionDeviationBase(DataType dataType) : base(dataType)
    {
        RawValues = new List<object>();
    }


    public override void Reset()
    {
        Count = 0;
        Sum = 0;
        SquaredSum = 0;
        RawValues.Clear();
    }

    private double Mean
    {
        get
        {
            if (Count != 0)
                return Sum / Count;

            return 0;
        }
    }


    /// <summary>
    /// For example, the values 2, 4 and 6 give SquaredSum 56, Sum 12 and Count 3, so the variance
    /// is 56/3 − 16 ≈ 2.667.
    /// </summary>
    protected double Variance => SquaredSum / Count - Math.Pow(Mean, 2);

    protected double StandardDeviation
    {
        get
        {
            // Magnitudes below 1e-7, which rounding in the subtraction can leave slightly
            // negative, are returned as they are. Taking the square root of a negative value would
            // give NaN.
            if (Math.Abs(Variance) >= 0.0000001)
                return Math.Sqrt(Variance);

            return Variance;
        }
    }

    protected override void DoRead(BinaryReader reader)
    {
        var results = ArraySerializer.Deserialize(reader);
        Count = (int)results[0];
        Sum = (double)results[1];
        SquaredSum = (double)results[2];
    }

    protected override void DoWrite(BinaryWriter writer)
    {
        // Count, Sum and SquaredSum are written in this order, which DoRead relies on. Count goes
        // out as an int and is read back with an int cast.
        ArraySerializer.Serialize(new object[] { Count, Sum, SquaredSum }, writer);
    }

    public override void Add(object value)
    {
        if (value == null)
            return;

        SquaredSum += Math.Pow(Convert.ToDouble(value), 2);
        Sum += Convert.ToDouble(value);
        Count++;
    }
}

internal class AggregateFunctionStandardDeviation : AggregateFunctionDeviationBase
{
    public AggregateFunctionStandardDeviation(DataType dataType) : base(dataType)
    {
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.StandardDeviation;

    public override object Value => StandardDeviation;
}

internal class AggregateFunctionVariance : AggregateFunctionDeviationBase
{
    public AggregateFunctionVariance(DataType dataType) : base(dataType)
    {
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Variance;

    public override object Value => Variance;
}

/// <summary>
/// Keeps the smallest non-null value. Each value is first converted to the column's system type, so
/// inputs of different types are compared as one type.
/// </summary>
internal class AggregateFunctionMin : AggregateFunctionBase
{
    private object _Value;

    public AggregateFunctionMin(DataType dataType) : base(dataType)
    {
        RawValues = new List<object>();
    }


    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Min;
    public override List<object> RawValues { get; }
    public override object Value => _Value;

    public override void Reset()
    {
        RawValues.Clear();
        _Value = null;
    }

    protected override void DoRead(BinaryReader reader)
    {
        _Value = ArraySerializer.ReadValue(reader);
    }

    public override void Add(object value)
    {
        if (value == null) return;
        // Convert.ChangeType throws when a value can't be converted, for example a non-numeric
        // string for a numeric column.
        var newValue = Convert.ChangeType(value, Type);

        if (_Value == null)
        {
            _Value = newValue;
            return;
        }

        // A positive comparison means the stored value is larger, so the new value replaces it. On
        // a tie the earlier value is kept.
        var dif = ((IComparable)_Value).CompareTo(newValue);
        if (dif > 0)
            _Value = newValue;
    }
}

/// <summary>
/// Mirrors the minimum accumulator but keeps the largest converted non-null value.
/// </summary>
internal class AggregateFunctionMax : AggregateFunctionBase
{
    private object _Value;

    public AggregateFunctionMax(DataType dataType) : base(dataType)
    {
        RawValues = new List<object>();
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.Max;
    public override List<object> RawValues { get; }

    public override object Value => _Value;

    protected override void DoRead(BinaryReader reader)
    {
        _Value = ArraySerializer.ReadValue(reader);
    }

    public override void Reset()
    {
        RawValues.Clear();
        _Value = null;
    }

    public override void Add(object value)
    {
        if (value == null) return;
        var newValue = Convert.ChangeType(value, Type);
        if (_Value == null)
        {
            _Value = newValue;
            return;
        }

        var dif = ((IComparable)_Value).CompareTo(newValue);
        // A negative comparison means the new value is larger. On a tie the first value seen
        // stays.
        if (dif < 0)
            _Value = newValue;
    }
}

/// <summary>
/// Base for accumulators computed from a UniqueList that every added value, null or not, is passed
/// to. Subclasses only choose which of the list's statistics Value reports.
/// </summary>
internal abstract class AggregateFunctionUniqueBase : AggregateFunctionBase
{
    protected AggregateFunctionUniqueBase(DataType dataType) : base(dataType)
    {
        UniqueList = new UniqueList(dataType, false);
    }

    protected UniqueList UniqueList { get; }

    public override List<object> RawValues { get; }

    public override void Reset()
    {
        UniqueList.Reset();
    }

    public override void Add(object value)
    {
        UniqueList.Add(value);
    }
}

/// <summary>
/// Reports how many distinct values the UniqueList holds.
/// </summary>
internal class AggregateFunctionDistinctCount : AggregateFunctionUniqueBase
{
    public AggregateFunctionDistinctCount(DataType dataType) : base(dataType)
    {
    }

    public override List<object> RawValues { get; }

    public override void Reset()
    {
        UniqueList.Reset();
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.None;

    public override object Value => UniqueList.DistinctCount;
}

internal class AggregateFunctionDistinctPercentage : AggregateFunctionUniqueBase
{
    public AggregateFunctionDistinctPercentage(DataType dataType) : base(dataType)
    {
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.None;

    public override object Value => UniqueList.DistinctPercentage;
}

internal class AggregateFunctionDuplicateCount : AggregateFunctionUniqueBase
{
    public AggregateFunctionDuplicateCount(DataType dataType) : base(dataType)
    {
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.None;

    public override object Value => UniqueList.DuplicateCount;
}

internal class AggregateFunctionDuplicatePercentage : AggregateFunctionUniqueBase
{
    public AggregateFunctionDuplicatePercentage(DataType dataType) : base(dataType)
    {
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.None;

    public override object Value => UniqueList.DuplicatePercentage;
}

/// <summary>
/// Reports the list's median converted back to the column's system type.
/// </summary>
internal class AggregateFunctionMedian : AggregateFunctionUniqueBase
{
    public AggregateFunctionMedian(DataType dataType) : base(dataType)
    {
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.None;

    public override object Value => Convert.ChangeType(UniqueList.Median, Type);
}

/// <summary>
/// Reports the list's most frequent value converted back to the column's system type.
/// </summary>
internal class AggregateFunctionMode : AggregateFunctionUniqueBase
{
    public AggregateFunctionMode(DataType dataType) : base(dataType)
    {
    }

    public override AggregateMapFunctionType FunctionType => AggregateMapFunctionType.None;

    public override object Value => Convert.ChangeType(UniqueList.Mode, Type);
}
