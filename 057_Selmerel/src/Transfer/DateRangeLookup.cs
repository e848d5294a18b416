/*
 * Finds which of a set of date ranges holds a given instant, using binary search over the ranges
 * after sorting them by start.
 */
namespace Selmerel.Transfer;

public class DateRange
{
    public DateRange(DateTime start, DateTime end)
    {
        Start = start;
        End = end;
    }

    public DateTime Start { get; set; }
    public DateTime End { get; set; }
}

public class DateRangeLookup
{
    private List<DateRange> _ranges;

    public DateRangeLookup(List<DateRange> ranges)
    {
        _ranges = ranges;
        // Sorts the caller's list in place. The halving below assumes the ranges do not overlap.
        _ranges.Sort((a, b) => a.Start.CompareTo(b.Start));
    }

    /// <summary>
    /// Returns null when no range holds the target, which includes an empty list.
    /// </summary>
    public DateRange FindRange(DateTime target)
    {
        int left = 0;
        int right = _ranges.Count - 1;

        while (left <= right)
        {
            int mid = left + (right - left) / 2;

            if (_ranges[mid].Start <= target && target <= _ranges[mid].End)
            {
                return _ranges[mid];
            }

            if (_ranges[mid].Start > target)
            {
                right = mid - 1;
            }
            else
            {
                left = mid + 1;
            }
        }

        return null;
    }
}
