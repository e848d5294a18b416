/*
 * Entry for a double bounded by a minimum and a maximum. Text is checked loosely while it is
 * typed, and rejected input restores the previous text; on completion it is parsed strictly, and
 * an out-of-range number is clamped to the nearer bound and the text is rewritten. The Value
 * setter throws on out-of-range values, while the getter clamps whatever is stored.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class SelmerelDoubleEntry : SelmerelEntry
{
    private readonly double _min;
    private readonly double _max;
    private readonly double _def;
    private double _value;

    public double Value
    {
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
        }
    }

    public SelmerelDoubleEntry(double min, double max, double def, double value)
    {
        _min = min;
        _max = max;
        _def = def;
        Value = value;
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
        base.OnCompleted();
    }

    void UpdateTextFromValue()
    {
        Text = FormatValue(_value);
    }

    protected virtual string FormatValue(double value)
    {
        return value.ToString();
    }

    bool ParseValue(string text, bool strict)
    {
        // Each parse first resets the value to the default, so empty or partial text leaves the
        // default in place.
        _value = _def;

        if (String.IsNullOrEmpty(text))
            return true;

        text = text.Replace(",", ".");

        // До ввода остальных цифр
        if (text.Equals("."))
            return true;

        // A lone minus sign is accepted only when negative values are allowed.
        if (_min < 0 && text.Equals("-"))
            return true;

        // To avoid big value in entry which goes out of int bounds
        if (text.Length > 10)
            return false;

        if (!EntryHelper.TryParseDoubleValue(Text, out var value))
            return false;
        // Loose checks stop here, so out-of-range values can be typed and are clamped only on
        // completion: with range 0..100, "150" becomes 100.
        if (!strict)
            return true;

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
