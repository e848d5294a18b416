/*
 * Keeps an entry's text in a mask format: fixed mask characters at set indexes, and the remaining
 * slots padded with InputPlaceholder up to MaxInputLength. Each text change runs ApplyMask, writes
 * the result back to Text and stores the text with mask and placeholder characters removed in
 * InputValue. _oldValue keeps the last masked text so that the next change can be detected as a
 * one-character delete.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class MaskedSelmerelEntry : SelmerelEntry
{
    public static readonly BindableProperty MaxInputLengthProperty =
        BindableProperty.Create(nameof(MaxInputLength), typeof(int), typeof(MaskedSelmerelEntry), 8);

    public static readonly BindableProperty MaskProperty =
        BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedSelmerelEntry), null,
        propertyChanged: OnMaskPropertyChanged);

    public static readonly BindableProperty InputPlaceholderProperty =
        BindableProperty.Create(nameof(InputPlaceholder), typeof(char), typeof(MaskedSelmerelEntry), null);

    public static readonly BindableProperty UnMaskedCharacterProperty =
        BindableProperty.Create(nameof(UnMaskedCharacter), typeof(char), typeof(MaskedSelmerelEntry), 'X',
        propertyChanged: OnUnMaskedCharacterPropertyChanged);

    /// <summary>
    /// Maps mask index to fixed character; null when Mask is null or empty, and ApplyMask then
    /// returns the text unformatted.
    /// </summary>
    private IDictionary<int, char> _positions;
    /// <summary>
    /// Stops the nested OnTextChanged call that the Text assignment below triggers.
    /// </summary>
    private bool _applyingMask;
    private string _oldValue;

    static void OnMaskPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((MaskedSelmerelEntry)bindable).SetPositions();
    }

    static void OnUnMaskedCharacterPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((MaskedSelmerelEntry)bindable).OnMaskChanged();
    }

    public string InputValue { get; set; }

    public int MaxInputLength
    {
        get => (int)GetValue(MaxInputLengthProperty);
        set => SetValue(MaxInputLengthProperty, value);
    }

    public string Mask
    {
        get => (string)GetValue(MaskProperty);
        set => SetValue(MaskProperty, value);
    }

    public char UnMaskedCharacter
    {
        get => (char)GetValue(UnMaskedCharacterProperty);
        set => SetValue(UnMaskedCharacterProperty, value);
    }

    public char InputPlaceholder
    {
        get => (char)GetValue(InputPlaceholderProperty);
        set => SetValue(InputPlaceholderProperty, value);
    }

    protected override void OnTextChanged(string oldValue, string newValue)
    {
        base.OnTextChanged(oldValue, newValue);

        if (_applyingMask)
        {
            return;
        }

        _applyingMask = true;

        var value = ApplyMask(newValue);
        Text = value;
        InputValue = RemoveMaskNullableString(value);

        _applyingMask = false;
    }

    public void SetInputValue(string value)
    {
        InputValue = value;
        // An empty value shows MaxInputLength placeholder characters with no mask characters; any
        // other value is masked.
        Text = string.IsNullOrEmpty(value) ? new string(InputPlaceholder, this.MaxInputLength) : ApplyMask(value);
    }

    private void SetPositions()
    {
        if (string.IsNullOrEmpty(Mask))
        {
            _positions = null;
            return;
        }

        var positions = new Dictionary<int, char>();
        for (var index = 0; index < Mask.Length; index++)
        {
            // Every mask character other than UnMaskedCharacter is fixed: mask "XX/XX" with 'X'
            // gives {2: '/'}.
            if (Mask[index] != UnMaskedCharacter)
            {
                positions.Add(index, Mask[index]);
            }
        }

        _positions = positions;
    }

    private void OnMaskChanged()
    {
        if (string.IsNullOrEmpty(Mask))
        {
            _positions = null;
            return;
        }

        // The raw value is taken with the old positions, before they are rebuilt, so the old mask
        // characters are the ones removed.
        var currentRawValue = RemoveMaskNullableString(Text);
        SetPositions();
        Text = ApplyMask(currentRawValue);
    }

    private string RemoveMaskNullableString(string text)
    {
        if (text == null || string.IsNullOrEmpty(text))
        {
            return text;
        }

        return RemoveMask(text);
    }

    private string RemoveMask(string text)
    {
        // Removes placeholders, then splits on each distinct fixed character and joins the pieces:
        // "12/3_" with placeholder '_' and mask "XX/XX" gives "123".
        text = text.Replace(InputPlaceholder.ToString(), "");

        if (_positions == null)
        {
            return text;
        }

        var charsToRemove = _positions.Select(c => c.Value).Distinct().ToArray();
        return string.Join(string.Empty, text.Split(charsToRemove));
    }

    private string ApplyMask(string text)
    {
        if (text != null && !string.IsNullOrWhiteSpace(text) && _positions != null)
        {
            // A change is a delete when the text is exactly one character shorter than the last
            // masked text and holds fewer than MaxInputLength input characters.
            var isDelete = (_oldValue?.Length - text.Length) == 1 &&
                           RemoveMask(text).Length < this.MaxInputLength;

            if (isDelete && InputValue.Length > 0)
            {
                InputValue = InputValue.Substring(0, InputValue.Length - 1);
            }

            // When the last masked text ended in a placeholder, the last input character is also
            // cut from the unmasked text.
            if (isDelete && _oldValue?.LastOrDefault() == this.InputPlaceholder)
            {
                text = RemoveMask(text);
                if (text.Length > 0)
                    text = text.Remove(text.Length - 1);
            }
            else if (text.Length == 1 && text.FirstOrDefault() != this.InputPlaceholder)
            {
                InputValue = text;
            }
            else if (InputValue?.Length < MaxInputLength && text.LastOrDefault() != InputPlaceholder && !isDelete)
            {
                InputValue += text.LastOrDefault();
            }

            text = RemoveMask(text);
            // Text one character over the limit loses its last character; shorter text is padded,
            // so "123" with MaxInputLength 5 and '_' gives "123__".
            if (text.Length > MaxInputLength)
            {
                text = text.Remove(text.Length - 1);
            }
            else
            {
                var charsToAdd = (MaxInputLength - text.Length);
                charsToAdd = charsToAdd < 0 ? 0 : charsToAdd;
                text += new string(InputPlaceholder, charsToAdd);
            }

            // With mask "XX/XXX", "123__" becomes "12/3__".
            foreach (var pos in _positions)
            {
                if (text.Length >= pos.Key + 1)
                {
                    var value = pos.Value.ToString();
                    if (text.Substring(pos.Key, 1) != value)
                    {
                        text = text.Insert(pos.Key, value);
                    }
                }
            }
        }
        else
        {
            InputValue = string.Empty;
        }

        // The returned text becomes the baseline for the next delete check, also when no mask was
        // applied.
        _oldValue = text;
        return text;
    }
}
