/*
 * Entry for a long value bounded by a minimum and a maximum: checked loosely while typing, and
 * parsed strictly with clamping on completion. ValueChanged takes no arguments and fires on every
 * Value assignment and every completion, whether or not the value changed.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class SelmerelLongEntry : SelmerelEntry
{
    private readonly long _min;
    private readonly long _max;
    private readonly long _def;
    private long _value;

    public event Action ValueChanged;
    public long Value
    {
        // Reads are clamped, so a default outside the bounds is reported as the nearer bound.
        get => _value < _min ? _min : _value > _max ? _max : _value;
        set
        {
            if (value < _min)
            {
                throw new ArgumentException();
            }
            if (value > _max)
            {
                throw new ArgumentException();
            }

            _value = value;
            UpdateTextFromValue();
            OnValueChanged();
        }
    }

    private void OnValueChanged()
    {
        ValueChanged?.Invoke();
    }

    public SelmerelLongEntry(long min, long max, long def, long? value)
    {
        _min = min;
        _max = max;
        _def = def;
        if (value != null)
        {
            // A null initial value leaves the text empty and the stored value at 0, which is read
            // through clamping.
            Value = value.Value;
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

    public override void OnCompleted()
    {
        ParseValue(Text, strict: true);
        OnValueChanged();
        base.OnCompleted();
    }

    void UpdateTextFromValue()
    {
        Text = _value.ToString();
    }

    bool ParseValue(string text, bool strict)
    {
        // Every parse resets to the default, so while typing Value is the default until completion
        // stores the parsed number.
        _value = _def;

        if (String.IsNullOrEmpty(text))
            return true;

        if (_min < 0 && text.Equals("-"))
            return true;

        // Lengths are compared as strings: range 0..99999 allows up to 5 characters.
        if (text.Length > Math.Max(_max.ToString().Length, _min.ToString().Length))
        { // To avoid big value in entry which goes out of long bounds
            return false;
        }

        var isParsed = long.TryParse(text, out var value);

        if (!isParsed)
            return false;

        if (!strict)
            return true;

        // An out-of-range number is replaced by the nearer bound, and the text is rewritten to
        // match.
        if (value < _min)
        {
            _value = _min;
            UpdateTextFromValue();
        }
        else if (value > _max)
        {
            _value = _max;
            UpdateTextFromValue();
        }
        else
        {
            _value = value;
        }

        return true;
    }
}
