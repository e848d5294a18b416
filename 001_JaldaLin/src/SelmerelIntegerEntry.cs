/*
 * Entry for a nullable integer bounded by public Min and Max. Typed text is checked loosely, and
 * rejected input restores the previous text; on completion it is parsed strictly and clamped to
 * the bounds, and ValueChanged is raised when the value differs from the one held when the entry
 * got focus. With ReplaceEmptyValue, empty text reverts to that focused value.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class SelmerelIntegerEntry : SelmerelEntry
{
    public readonly int Min;
    public readonly int Max;
    private readonly int _def;
    private int? _value;
    /// <summary>
    /// Value held when the entry last got focus; the baseline for ValueChanged and for restoring
    /// empty text.
    /// </summary>
    private int? _oldValue;

    public bool ReplaceEmptyValue { get; set; }

    public event Action<int?, int?> ValueChanged;

    public int? Value
    {
        get =>
            _value.HasValue
                ? _value < Min
                    ? Min
                    : _value > Max
                        ? Max
                        : _value
                : null;
        set
        {
            if (value != null && value < Min)
            {
                throw new ArgumentException();
            }
            if (value != null && value > Max)
            {
                throw new ArgumentException();
            }

            _value = value;
            UpdateTextFromValue();
        }
    }

    private void OnValueChanged(int? oldValue, int? newValue)
    {
        ValueChanged?.Invoke(oldValue, newValue);
    }

    public SelmerelIntegerEntry(int min, int max, int def, int? value)
    {
        Min = min;
        Max = max;
        _def = def;
        // A null initial value leaves the entry empty without calling the setter.
        if (value != null)
        {
            Value = value;
        }

        Keyboard = min < 0 ? Keyboard.Plain : Keyboard.Numeric;
        SelectAllOnFocus = true;
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);

        var result = ParseValue(e.NewTextValue, strict: false);
        if (!result)
        {
            Text = e.OldTextValue;
        }
    }

    protected override void OnFocused(object sender, FocusEventArgs e)
    {
        base.OnFocused(sender, e);

        _oldValue = Value;
    }

    public override void OnCompleted()
    {
        if (string.IsNullOrEmpty(Text) && ReplaceEmptyValue)
        {
            // With ReplaceEmptyValue, empty text on completion is put back to the focused value,
            // and editing is not ended and no event is raised.
            Text = _oldValue?.ToString();
            return;
        }

        var oldValue = _oldValue;
        ParseValue(Text, strict: true);
        var newValue = Value;

        if (oldValue != newValue)
        {
            OnValueChanged(oldValue, newValue);
        }
        base.OnCompleted();
    }

    void UpdateTextFromValue()
    {
        Text = _value?.ToString();
    }

    bool ParseValue(string text, bool strict)
    {
        // Resets to the default first, so empty text completes as _def, not null.
        _value = _def;
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }
        if (Min < 0 && text.Equals("-"))
        {
            return true;
        }

        // The limit is the longer digit string of the two bounds: 6 for -12345..999. Longer text
        // is rejected before parsing.
        if (text.Length > Math.Max(Max.ToString().Length, Min.ToString().Length))
        { // To avoid big value in entry which goes out of int bounds
            return false;
        }

        var isParsed = Int32.TryParse(text, out var value);

        if (!isParsed)
        {
            return false;
        }
        if (!strict)
        {
            return true;
        }

        if (value < Min)
        {
            _value = Min;
            UpdateTextFromValue();
        }
        else if (value > Max)
        {
            _value = Max;
            UpdateTextFromValue();
        }
        else
        {
            _value = value;
        }

        return true;
    }
}
