/*
 * Groups time-series records into periods and reduces each period to one record using a chosen
 * statistic. AggregateTimeSeries picks an AggregateOperation from the aggregate type. Each Execute
 * call folds one processed record into the shared AggregateObject, or buffers it, and stamps that
 * object with the record's time. It then asks Release whether the next date leaves the current
 * period. The yearly, quarterly, monthly, weekly and daily subclasses answer by comparing the
 * current date with GetNextDate for the dataset frequency, while the base answers true for every
 * record. When a period closes, the operation finalizes its values in place and resets its own
 * counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class AggregateTimeSeries
{
    /// <summary>
    /// The wrapper and its operation hold the same record reference, so SetRecordObject below has
    /// to update both.
    /// </summary>
    protected RecordObject AggregateObject;
    protected TimeFrequency DatasetFrequency;
    protected AggregateOperation operation;

    /// <summary>
    /// The record passed in seeds the operation: sum, minimum, maximum and mean start from its
    /// values, and variance, standard deviation and median keep it as their first sample. Any other
    /// type throws NotImplementedException.
    /// </summary>
    public AggregateTimeSeries(TimeSeriesAggregateType type, RecordObject record)
    {
        AggregateObject = record;
        operation = type switch
        {
            TimeSeriesAggregateType.Sum => new AggregateOperationSum(AggregateObject),
            TimeSeriesAggregateType.Minimum => new AggregateOptionMinimum(AggregateObject),
            TimeSeriesAggregateType.Maximum => new AggregateOptionMaximum(AggregateObject),
            TimeSeriesAggregateType.Mean => new AggregateOperationAverage(AggregateObject),
            TimeSeriesAggregateType.Median => new AggregateOperationMedian(AggregateObject),
            TimeSeriesAggregateType.Variance => new AggregateOperationVariance(AggregateObject),
            TimeSeriesAggregateType.StandardDeviation => new AggregateOperationStandardDeviation(AggregateObject),
            _ => throw new NotImplementedException()
        };
    }

    public void SetRecordObject(RecordObject record)
    {
        AggregateObject = record;
        operation.SetRecordObject(AggregateObject);
    }

    public void SetOperation(AggregateOperation operation)
        => this.operation = operation;

    /// <summary>
    /// The subclasses' Release passes this value to GetNextDate, so it should be set before Execute
    /// is called.
    /// </summary>
    public void SetFrequency(TimeFrequency frequency)
        => DatasetFrequency = frequency;

    public RecordObject GetRecordObject()
    {
        return AggregateObject;
    }

    /// <summary>
    /// Returns true when this record closed its period, and the finished values can then be read
    /// through GetRecordObject. The time cell is read through ToString and DateTime.Parse, so its
    /// text must parse as a date. After the call, the aggregate's time column holds the latest
    /// record's time.
    /// </summary>
    public virtual bool Execute(INeedsTimeSeriesVariable tsm, RecordObject processedObject)
    {
        var current = DateTime.Parse(processedObject.GetValue(tsm.Tindex).ToString());
        operation.Execute(processedObject, tsm.Tindex);
        AggregateObject.SetValue(tsm.Tindex, current);
        if(Release(current))
        {
            operation.Release(tsm.Tindex);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The base closes a period after every record, so each input record is reduced on its own.
    /// </summary>
    protected virtual bool Release(DateTime current)
    {
        return true;
    }

    /// <summary>
    /// Finalizes the current partial period directly, without any date check.
    /// </summary>
    public void InterruptOperation(int index)
        => operation.Release(index);
}

internal class AggregateTimeSeriesYearly : AggregateTimeSeries
{
    public AggregateTimeSeriesYearly(TimeSeriesAggregateType type, RecordObject record) : base(type, record) { }

    protected override bool Release(DateTime current)
    {
            // A period ends when the next sample falls in the following year, for example a
            // current year Y with a next date in Y + 1.
            var nextDate = current.GetNextDate(DatasetFrequency).Year;

            return nextDate == current.Year + 1;
    }
}

internal class AggregateTimeSeriesMonthly : AggregateTimeSeries
{
    public AggregateTimeSeriesMonthly(TimeSeriesAggregateType type, RecordObject record) : base(type, record) { }

    protected override bool Release(DateTime current)
    {
            var nextDate = current.GetNextDate(DatasetFrequency).Month;

            // The modulo wraps December to January: month 12 gives (12 % 12) + 1 = 1, and month 5
            // expects 6.
            return nextDate == (current.Month % 12) + 1;
    }
}
internal class AggregateTimeSeriesDaily : AggregateTimeSeries
{
    public AggregateTimeSeriesDaily(TimeSeriesAggregateType type, RecordObject record) : base(type, record) { }

    protected override bool Release(DateTime current)
    {
            var nextDate = current.GetNextDate(DatasetFrequency).Day;

            // Any change in the day of the month ends the period, so a next date with the same day
            // number stays in the group.
            return nextDate != current.Day;
    }
}
internal class AggregateTimeSeriesQuarterly : AggregateTimeSeries
{
    public AggregateTimeSeriesQuarterly(TimeSeriesAggregateType type, RecordObject record) : base(type, record) { }

    protected override bool Release(DateTime current)
    {
            var nextDate = current.GetNextDate(DatasetFrequency).Quarter();

            // Quarter 4 wraps to (4 % 4) + 1 = 1, and quarter 2 expects 3.
            return nextDate == (current.Quarter() % 4) + 1;
    }
}
internal class AggregateTimeSeriesWeekly : AggregateTimeSeries
{
    public AggregateTimeSeriesWeekly(TimeSeriesAggregateType type, RecordObject record) : base(type, record) { }

    protected override bool Release(DateTime current)
    {
            var nextDate = current.GetNextDate(DatasetFrequency).GetWeekOfYear();

            // week is the last week number of the current year: 53 when the year starts on a
            // Thursday or is a leap year starting on a Wednesday, otherwise 52.
            var week = 52;

            if (DateTime.IsLeapYear(current.Year))
            {
                if (current.StartOfYear().DayOfWeek == DayOfWeek.Wednesday)
                {
                    week = 53;
                }
            }

            if (current.StartOfYear().DayOfWeek == DayOfWeek.Thursday)
            {
                week = 53;
            }

            // In a 52-week year, week 52 gives (52 % 52) + 1 = 1, so the group closes when the
            // next date is in week 1; week 10 expects 11.
            return nextDate == (current.GetWeekOfYear() % (week)) + 1;
    }
}

internal class AggregateOperation
{
    protected RecordObject AggregateObject;

    public AggregateOperation(RecordObject record)
    {
        AggregateObject = record;
    }

    public void SetRecordObject(RecordObject record)
        => AggregateObject = record;


    public virtual void Execute(RecordObject processedObject, int index)
    { }

    public virtual void Release(int index)
    { }

    /// <summary>
    /// A null on either side counts as 0, and both values are parsed from their text, so any value
    /// whose ToString is a number can be summed. For example, processed 3 and aggregate null give
    /// 3.
    /// </summary>
    protected void Add(RecordObject processedObject, int index)
    {
        var lhs = processedObject.GetValue(index) ?? 0;
        var rhs = AggregateObject.GetValue(index) ?? 0;
        var result = double.Parse(lhs.ToString());
        result += double.Parse(rhs.ToString());
        AggregateObject.SetValue(index, result);
    }

    /// <summary>
    /// Computes the sample variance with an n - 1 denominator; the mean is taken over the list, and
    /// a null or non-numeric cell becomes 0. For example, values 2 and 4 with n = 2 give mean 3,
    /// squared deviations summing to 2, and a result of 2. When n is 1 it returns 0.
    /// </summary>
    protected double ComputeVariance(List<RecordObject> RecordObjects, int n, int index)
    {
        var avg = RecordObjects.Select(x => x[index].TryGetDouble() ?? 0).Average();

        var sum = RecordObjects.Select(x => x[index].TryGetDouble() ?? 0).Sum(d => Math.Pow(d - avg, 2));
        if (n <= 1)
            return 0;
        else
            return (sum / (n - 1));
    }
}

internal class AggregateOperationSum : AggregateOperation
{
    public AggregateOperationSum(RecordObject record) : base(record) { }

    public override void Execute(RecordObject processedObject, int index)
    {
        // Every column except the time index is added onto the aggregate, which already holds the
        // seed values or earlier sums.
        for (var i = 0; i < processedObject.Values.Length; i++)
            if (i != index)
                Add(processedObject, i);
    }
}

internal class AggregateOperationAverage : AggregateOperation
{
    /// <summary>
    /// Starts at 1 because the seed record's values are already in the sums.
    /// </summary>
    private int RecordCount = 1;

    public AggregateOperationAverage(RecordObject record) : base(record) { }

    public override void Execute(RecordObject processedObject, int index)
    {
        for (var i = 0; i < processedObject.Values.Length; i++)
            if (i != index)
            {
                Add(processedObject, i);
            }

        RecordCount++;
    }

    /// <summary>
    /// Divides each sum by the record count. For example, a seed of 2 followed by 4 and 6 gives a
    /// sum of 12 over a count of 3, which is a mean of 4. The count returns to 1 for the next
    /// period.
    /// </summary>
    public override void Release(int index)
    {
        // compute avg
        for (var i = 0; i < AggregateObject.Values.Length; i++)
        {
            if (i != index)
            {
                var value = AggregateObject.GetValue(i) ?? 0;
                var avg = double.Parse(value.ToString()) / RecordCount;
                AggregateObject.SetValue(i, avg);
            }
        }

        RecordCount = 1;
    }
}

internal class AggregateOptionMinimum : AggregateOperation
{
    public AggregateOptionMinimum(RecordObject record) : base(record) { }

    public override void Execute(RecordObject processedObject, int index)
    {
        for (var i = 0; i < processedObject.Values.Length; i++)
            if (i != index)
            {
                // Keeps the smaller of the incoming and running values, and a null cell on either
                // side takes part as 0.
                var min = GetMinimum(processedObject, i);
                AggregateObject.SetValue(i, min);
            }
    }

    private double GetMinimum(RecordObject processedObject, int index)
    {
        var lhs = processedObject.GetValue(index) ?? 0;
        var lhsResult = double.Parse(lhs.ToString());

        var rhs = AggregateObject.GetValue(index) ?? 0;
        var rhsResult = double.Parse(rhs.ToString());

        return lhsResult < rhsResult ? lhsResult : rhsResult;
    }
}

internal class AggregateOptionMaximum : AggregateOperation
{
    public AggregateOptionMaximum(RecordObject record) : base(record) { }

    public override void Execute(RecordObject processedObject, int index)
    {
        for (var i = 0; i < processedObject.Values.Length; i++)
            if (i != index)
            {
                // Keeps the larger of the incoming and running values, and a null cell on either
                // side takes part as 0.
                var max = GetMaximum(processedObject, i);
                AggregateObject.SetValue(i, max);
            }
    }

    private double GetMaximum(RecordObject processedObject, int index)
    {
        var lhs = processedObject.GetValue(index) ?? 0;
        var lhsResult = double.Parse(lhs.ToString());

        var rhs = AggregateObject.GetValue(index) ?? 0;
        var rhsResult = double.Parse(rhs.ToString());

        return lhsResult > rhsResult ? lhsResult : rhsResult;
    }
}

internal class AggregateOperationVariance : AggregateOperation
{
    /// <summary>
    /// Holds the samples of the current period, starting with the seed record; RecordCount starts
    /// at 1 to count that seed.
    /// </summary>
    private readonly List<RecordObject> RecordObjects;
    private int RecordCount = 1;

    public AggregateOperationVariance(RecordObject record) : base(record)
    {
        RecordObjects = [record];
    }

    public override void Execute(RecordObject processedObject, int index)
    {
        // Buffers a new RecordObject built from the processed record, because variance needs every
        // sample rather than a running total.
        RecordObjects.Add(new(processedObject));
        RecordCount++;
    }

    public override void Release(int index)
    {
        for (var i = 0; i < AggregateObject.Values.Length; i++)
        {
            if (i != index)
            {
                var variance = ComputeVariance(RecordObjects, RecordCount, i);
                AggregateObject.SetValue(i, variance);
            }
        }

        RecordObjects.Clear();
        RecordCount = 1;
    }
}

internal class AggregateOperationStandardDeviation : AggregateOperation
{
    private readonly List<RecordObject> RecordObjects;
    private int RecordCount = 1;

    public AggregateOperationStandardDeviation(RecordObject record) : base(record)
    {
        RecordObjects = [record];
    }

    public override void Execute(RecordObject processedObject, int index)
    {
        RecordObjects.Add(new(processedObject));
        RecordCount++;
    }

    public override void Release(int index)
    {
        for (var i = 0; i < AggregateObject.Values.Length; i++)
            if (i != index)
            {
                // Takes the square root of the same sample variance; for example, a variance of 2
                // gives about 1.414.
                var variance = Math.Sqrt(ComputeVariance(RecordObjects, RecordCount, i));
                AggregateObject.SetValue(i, variance);
            }

        RecordObjects.Clear();
        RecordCount = 1;
    }
}

internal class AggregateOperationMedian : AggregateOperation
{
    private readonly List<RecordObject> RecordObjects;

    private int RecordCount = 1;

    public AggregateOperationMedian(RecordObject record) : base(record)
    {
        RecordObjects = [record];
    }

    public override void Execute(RecordObject processedObject, int index)
    {
        RecordObjects.Add(new(processedObject));
        RecordCount++;
    }

    public override void Release(int index)
    {
        for (var i = 0; i < AggregateObject.Values.Length; i++)
            if (i != index)
            {
                var median = GetMedian(i);
                AggregateObject.SetValue(i, median);
            }

        RecordObjects.Clear();
        RecordCount = 1;
    }

    private double GetMedian(int index)
    {
        // Sorts the column's values in ascending order, with nulls as 0. For an odd RecordCount of
        // 3 it takes index (3 - 1) / 2 = 1; for an even count of 4 it averages indices 2 and 1.
        var values = RecordObjects.Select(x => x[index].TryGetDouble() ?? 0).OrderBy(d => d).ToList();
        if (IsEven(RecordCount))
        {
            var lower = values[RecordCount / 2];
            var higher = values[(RecordCount - 1) / 2];

            return (lower + higher) / 2;
        }
        else
        {
            return values[(RecordCount - 1) / 2];
        }
    }

    private bool IsEven(int recordCount)
        => recordCount % 2 == 0;
}
