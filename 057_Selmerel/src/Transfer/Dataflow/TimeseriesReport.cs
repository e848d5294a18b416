/*
 * Defines an Excel report that spreads one aggregated measure across date buckets of a chosen unit
 * between a start date and an end date. Verify checks the date order, a maximum range length per
 * unit, the date field and that exactly one measure exists. BuildLayout then replaces the measure
 * with one generated column per bucket, keeps the group-by fields in front, and can add a row
 * total. TimeseriesColumnList keeps the buckets sorted by start so FindRange can binary-search for
 * the bucket that holds a date.
 */
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class TimeseriesReport : ExcelReport
{
    public TimeUnit    TimeUnit    { get; set; } = TimeUnit.Month;
    public DateTime    StartDate   { get; set; } = new(1997, 1, 1);
    public DateTime    EndDate     { get; set; } = new(1997, 12, 31);
    public bool        AddRowTotals    { get; set; } = true;
    public bool        AddColumnTotals { get; set; } = true;

    public TimeseriesReport()
    {
    }

    public TimeseriesReport(ExcelReport report) : base(report)
    {
        
    }

    public bool WriteGrandTotal { get; set; }

    public string DateField { get; set; }
    public override void Verify(string name, FlowDocumentVerifier verifier, BaseLayout layout)
    {
        base.Verify(name, verifier, layout);
        // Does not stop here; the remaining checks still add their own errors.
        if (StartDate >= EndDate)
        {
            verifier.AddError(name, "Start date must be less than end date.");
        }

        var timeSpan = EndDate - StartDate;
        // Approximate: a month counts as 30 days and a year as 365, so a 183-day range gives 6.1
        // months and fails the daily limit.
        var totalMonths = timeSpan.Days / 30.0;
        var totalYears = timeSpan.Days / 365.0;


        // Units without a case here get no range-length check.
        switch (TimeUnit)
        {
            case TimeUnit.Day:
                if (totalMonths > 6)
                {
                    verifier.AddError(name, "The date range for daily unit must be less than or equal to 6 months.");
                }
                break;
            case TimeUnit.Week:
                if (totalYears > 5)
                {
                    verifier.AddError(name, "The date range for weekly unit must be less than or equal to 5 years.");
                }
                break;
            case TimeUnit.Month:
                if (totalYears > 10)
                {
                    verifier.AddError(name, "The date range for monthly unit must be less than or equal to 10 years.");
                }
                break;
            case TimeUnit.Year:
                if (totalYears > 100)
                {
                    verifier.AddError(name, "The date range for yearly unit must be less than or equal to 100 years.");
                }
                break;
            case TimeUnit.Quarter:
                if (totalYears > 10)
                {
                    verifier.AddError(name, "The date range for quarterly unit must be less than or equal to 10 years.");
                }
                break;
        }

        if (string.IsNullOrWhiteSpace(DateField))
        {
            verifier.AddError(name, "Date field is required for Time Series Report.");
        }
        else
        {
            if (!layout.Fields.TryGet(DateField, out _))
            {
                verifier.AddError(name, "Date field '{0}' does not exist in the layout.", DateField);
            }
        }

        // Counts measure fields; BuildLayout relies on this check passing, because it uses the
        // first measure it finds.
        var measures = layout.Fields.Cast<ExcelLayoutField>().Where(item => item.AggregateFunction.IsMeasure()).ToArray();
        if (measures.Length != 1)
        {
            verifier.AddError(name, "Exactly one field must be selected for aggregation. Found {0} fields.", measures.Length);
        }
    }

    /// <summary>
    /// Throws for any unit other than the five handled.
    /// </summary>
    public TimeseriesColumnList BuildTimeseriesColumns(BaseField measure)
    {
        var items = TimeUnit switch
        {
            TimeUnit.Day => BuildDayColumns(measure),
            TimeUnit.Week => BuildWeekColumns(measure),
            TimeUnit.Month => BuildMonthColumns(measure),
            TimeUnit.Quarter => BuildQuarterColumns(measure),
            TimeUnit.Year => BuildYearColumns(measure),
            _ => throw new NotSupportedException($"Time unit '{TimeUnit}' is not supported.")
        };
        return new TimeseriesColumnList(items);
    }

    /// <summary>
    /// The first bucket starts on StartDate itself and ends on December 31; later buckets are whole
    /// years. Example: 1997-03-15 to 1998-06-30 gives 1997-03-15..1997-12-31 and
    /// 1998-01-01..1998-12-31, so the last bucket can extend past EndDate.
    /// </summary>
    private IReadOnlyList<TimeseriesColumn> BuildYearColumns(BaseField measure)
    {
        var items = new List<TimeseriesColumn>();
        for (var date = StartDate; date <= EndDate; )
        {
            var endDate = new DateTime(date.Year, 12, 31);
            items.Add(new TimeseriesColumn(date.ToString("yyyy"), date, endDate, date.ToString("yyyy"), measure));
            date = endDate.AddDays(1);
        }

        return items;
    }

    private IReadOnlyList<TimeseriesColumn> BuildQuarterColumns(BaseField measure)
    {
        var items = new List<TimeseriesColumn>();
        var date = StartDate;
        // Moves the start back to the first day of its quarter: May gives (5-1)/3*3+1 = 4, so May
        // 20 becomes April 1.
        date = new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);

        while (date <= EndDate)
        {
            // Quarter end is three months on, minus one day: April 1 gives June 30.
            var endDate = date.AddMonths(3).AddDays(-1);
            items.Add(new TimeseriesColumn(date.ToString("yyyy-MM"), date, endDate, $"{date:MMM yyyy} - {endDate:MMM yyyy}", measure));
            date = endDate.AddDays(1);
        }

        return items;
    }

    /// <summary>
    /// Starts on StartDate without moving it to the 1st, so the first bucket can be partial, such
    /// as Jan 15 to Jan 31; later buckets begin on the 1st, and the last one runs to month end even
    /// past EndDate.
    /// </summary>
    private IReadOnlyList<TimeseriesColumn> BuildMonthColumns(BaseField measure)
    {
        var items = new List<TimeseriesColumn>();
        for (var date = StartDate; date <= EndDate;)
        {
            var endDate = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            items.Add(new TimeseriesColumn(date.ToString("MMM_yyyy"), date, endDate, date.ToString("MMM yyyy"), measure));
            date = endDate.AddDays(1);
        }
        return items;
    }

    private IReadOnlyList<TimeseriesColumn> BuildWeekColumns(BaseField measure)
    {
        var items = new List<TimeseriesColumn>();
        for (var date = StartDate; date <= EndDate; )
        {
            // Weeks are 7-day blocks counted from StartDate, not aligned to any weekday; the last
            // block can end after EndDate.
            var endDate = date.AddDays(6);
            items.Add(new TimeseriesColumn(date.ToString("yyyy-MM-dd"), date, endDate, $"{date:MMM dd} - {endDate:MMM dd}", measure));
            date = endDate.AddDays(1);
        }

        return items;
    }

    private IReadOnlyList<TimeseriesColumn> BuildDayColumns(BaseField measure)
    {
        // Hard limit of 366 days, separate from the 6-month limit in Verify, which only records an
        // error.
        if (EndDate - StartDate > TimeSpan.FromDays(366))
        {
            throw new NotSupportedException("Day columns are not supported for date ranges greater than 1 year.");
        }

        var items = new List<TimeseriesColumn>();
        for (var date = StartDate; date <= EndDate; date = date.AddDays(1))
        {
            // Each day bucket starts and ends on the same date.
            items.Add(new TimeseriesColumn(date.ToString("yyyy-MM-dd"), date, date, date.ToString("MMM dd"), measure));
        }

        return items;
    }

    public override ExcelLayout BuildLayout(ExcelLayout layout)
    {
        // Works on a clone made by XML serialization, so the caller's layout keeps its own fields.
        var clone = layout.CloneWithXmlSerialization();
        var fields = clone.Fields.Cast<ExcelLayoutField>().ToArray();
        // First throws when no field is a measure; only the first measure feeds the columns.
        var measure = fields.First(item => item.AggregateFunction.IsMeasure());
        var columns = BuildTimeseriesColumns(measure);

        clone.Fields.Clear();
        // Keeps only the GroupBy fields as leading row fields; the measure field is replaced by
        // the generated date columns.
        clone.Fields.AddRange(fields.Where(item => item.AggregateFunction == AggregateMapFunctionType.GroupBy));
        clone.Fields.AddRange(columns.Select(item => item.BuildField()));
        
        // The row total is one more column covering the whole StartDate..EndDate range, with an
        // empty name and RowTotalText as its header.
        if (Style.AddRowTotal)
        {
            clone.Fields.Add(new TimeseriesColumn(string.Empty, StartDate, EndDate, RowTotalText, measure).BuildField());
        }

        return clone;
    }
}

/// <summary>
/// Ordered list of buckets that supports locating the bucket for a date.
/// </summary>
public class TimeseriesColumnList : IEnumerable<TimeseriesColumn>
{
    private readonly List<TimeseriesColumn> Columns;
    public TimeseriesColumnList(IEnumerable<TimeseriesColumn> columns) 
    {
        // Copies the input, then sorts by Start; FindRange's binary search needs this order and
        // non-overlapping ranges, which the generated buckets have.
        Columns = [..columns];

        // Sort columns by start date
        Columns.Sort((a, b) => a.Start.CompareTo(b.Start));
    }
    
    /// <summary>
    /// Returns the index of the column whose Start..End holds target, inclusive at both ends, or
    /// -1. Example with columns Jan, Feb, Mar: Feb 10 hits mid 1 and returns 1; Apr 2 moves right
    /// past Feb and Mar and returns -1.
    /// </summary>
    public int FindRange(DateTime target)
    {
        int left = 0, right = Columns.Count - 1;

        while (left <= right)
        {
            // This form of the midpoint cannot overflow the way (left + right) / 2 can.
            int mid = left + (right - left) / 2;
            var date = Columns[mid];
            // Check if the target is within the current range
            if (date.Start <= target && target <= date.End)
            {
                return mid;
            }

            // Move left if the target is less than the start of the current range
            if (date.Start > target)
            {
                right = mid - 1;
            }
            else // Move right if the target is greater than the end of the current range
            {
                left = mid + 1;
            }
        }

        return -1; // Target not found in any range
    }

    public IEnumerator<TimeseriesColumn> GetEnumerator() => Columns.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// One date bucket: its column name and header, its date range, and the measure field used as a
/// template.
/// </summary>
public class TimeseriesColumn(string name, DateTime startDate, DateTime endDate, string header, BaseField field) : DateRange(startDate, endDate), INamed
{
    public string Name { get; set; } = name;
    public DateTime StartDate { get; set; } = startDate;
    public DateTime EndDate { get; set; } = endDate;
    public string Header { get; set; } = header;
    public BaseField Field { get; set; } = field;

    /// <summary>
    /// Clones the template field and sets its header and name, using the column's own values when
    /// the arguments are null.
    /// </summary>
    public BaseField BuildField(string name = null, string header = null)
    {
        var f = Field.CloneWithXmlSerialization();
        f.Header = header ?? Header;
        f.Name = name ?? Name;
        return f;
    }

    /// <summary>
    /// Inclusive at both ends, using the settable StartDate and EndDate properties.
    /// </summary>
    public bool IsDateInRange(DateTime date)
    {
        return date >= StartDate && date <= EndDate;
    }
}    
