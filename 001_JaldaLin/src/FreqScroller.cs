/*
 * FloatScroller formatting values with PwmData.FormatFreq; typed frequencies can rebuild its list.
 */
namespace JaldaLin;

class FreqScroller : FloatScroller
{
    public event System.Action CustomValueSelected;

    protected override string FormatString(float value) => PwmData.FormatFreq(value);

    protected override void OnEntryUnfocused(string text)
    {
        // Unparsable text leaves the selection unchanged and raises no event.
        if (!EntryHelper.TryParseFloatValue(text, out var rawValue)) return;

        var index = Array.IndexOf(Data, rawValue);
        if (index >= 0 && index < Data.Length)
        {
            SelectedValue = rawValue;
        }
        else
        {
            // Values not already in the list are clamped to 200–2410 and the list is rebuilt
            // around them; 2500 becomes 2410.
            if (rawValue < 200f) rawValue = 200f;
            if (rawValue > 2410f) rawValue = 2410f;

            SetFrequency(rawValue, 2410f);
            SelectedValue = rawValue;
        }

        CustomValueSelected?.Invoke();
    }

    public void SetFrequency(float freq, float MAX)
    {
        //range -1Hz to +1Hz
        var l = new List<float>();
        // About 200 steps of 0.01 from freq-1 up to just below freq+1, keeping only values between
        // 200 and MAX.
        for (float incr = -1; incr < 1; incr += 0.01f)
        {
            var val = freq + incr;
            if (val <= MAX && val >= 200)
                l.Add(val);
        }

        Data = [.. l];
    }
}
