/*
 * Edits a duration as whole minutes plus fractional seconds, kept between a minimum and maximum in
 * seconds. The constructor splits the rounded start value into the two entries and hides the
 * minutes entry when the maximum is under a minute. Leaving either entry snaps an out-of-range
 * total to the nearest bound, and GetSeconds clamps again on read.
 */
namespace JaldaLin;

/// <summary>
/// A special entry for Time Input 
/// with Seconds and Minutes
/// </summary>
public class TimeValueEntryPopup : BaseEntryPopup
{
    private readonly double _min;
    private readonly double _max;
    private readonly SelmerelIntegerEntry _minutes;
    private readonly SelmerelDoubleEntry _seconds;

    public static TimeValueEntryPopup CreateFor16Bit(string title, int speed16bit, double minSeconds, double maxSeconds)
    {
        // Input counts hundredths of a second: 12345 gives 2 minutes and 345/100 = 3.45 seconds,
        // so 123.45 s total.
        int mins = speed16bit / 6000;
        double secs = (speed16bit % 6000) / 100.0;

        var totalSeconds = Utils.GetTotalSeconds(mins, secs);
        
        return new TimeValueEntryPopup(totalSeconds, minSeconds, maxSeconds)
        {
            Title = title
        };
    }

    private double EntrySeconds => Utils.GetTotalSeconds(_minutes.Value!.Value, _seconds.Value);

    public double GetSeconds()
    {
        // Clamps to [_min, _max] regardless of what the unfocus handler did.
        return Math.Min(Math.Max(EntrySeconds, _min), _max);
    }

    private TimeValueEntryPopup(double value, double min, double max) : base(true)
    {
        _min = min;
        _max = max;

        value = Math.Round(value, 2);

        var valueMinutes = Utils.GetMinutes(value);
        var valueSeconds = Utils.GetSeconds(value);

        var maxMinutes = Utils.GetMinutes(_max);

        _minutes = new SelmerelIntegerEntry(0, maxMinutes, 0, valueMinutes);
        // The minutes entry always exists and feeds EntrySeconds, even when it is not shown.
        if (maxMinutes > 0)
        {
            AddLabel($"{Localization.Current.general_time_minutes}: ");
            AddEntry(_minutes);
        }    
        
        AddLabel($"{Localization.Current.general_time_seconds}: ");
        _seconds = AddEntry(new SelmerelDoubleEntry(0, 999, 0, valueSeconds));

        _minutes.Unfocused += EntryUnfocusedHandler;
        _seconds.Unfocused += EntryUnfocusedHandler;
    }

    private void EntryUnfocusedHandler(object? sender, FocusEventArgs e)
    {
        // check the bounds next time a user entry is complete
        if (EntrySeconds < _min)
        {
            _minutes.Value = Utils.GetMinutes(_min);
            _seconds.Value = Utils.GetSeconds(_min);
        }
        else if (EntrySeconds > _max)
        {
            _minutes.Value = Utils.GetMinutes(_max);
            _seconds.Value = Utils.GetSeconds(_max);
        }
        // else we have valid time format
    }

    private static class Utils
    {
        public static double GetTotalSeconds(int min, double sec)
        {
            return (min*60) + sec;
        }

        public static int GetMinutes(double totalSeconds)
        {
            // The cast truncates before the integer division, so 123.45 gives 123 / 60 = 2.
            return (int)totalSeconds / 60;
        }

        public static double GetSeconds(double totalSeconds)
        {
            int mins = GetMinutes(totalSeconds);
            // The remainder keeps the fraction: 123.45 - 2*60 = 3.45.
            return totalSeconds - (mins * 60);
        }
    }
}
