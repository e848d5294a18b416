/*
 * Adds the fixed characters of a mask to an Entry as the user types. Setting Mask turns every
 * character other than 'X' into a fixed position; each text change then limits the text to the
 * mask length and inserts any fixed character missing at its index.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class MaskedBehavior : Behavior<Entry>
{
    string _mask = "";

    public string Mask
    {
        get => _mask;
        set
        {
            _mask = value;
            SetPositions();
        }
    }

    /// <summary>
    /// Null when Mask is null or empty, which turns the text handler off.
    /// </summary>
    IDictionary<int, char> _positions; // an index => value dictionary

    protected override void OnAttachedTo(Entry entry)
    {
        entry.TextChanged += OnEntryTextChanged;
        base.OnAttachedTo(entry);
    }

    protected override void OnDetachingFrom(Entry entry)
    {
        entry.TextChanged -= OnEntryTextChanged;
        base.OnDetachingFrom(entry);
    }

    void SetPositions()
    {
        if (string.IsNullOrEmpty(Mask))
        {
            _positions = null;
            return;
        }

        var positions = new Dictionary<int, char>();
        for (var i = 0; i < Mask.Length; i++)
        {
            if (Mask[i] != 'X')
            {
                positions.Add(i, Mask[i]);
            }
        }

        _positions = positions;
    }

    void OnEntryTextChanged(object sender, TextChangedEventArgs args)
    {
        var entry = sender as Entry;
        var text = entry.Text;

        if (string.IsNullOrWhiteSpace(text) || _positions == null)
        {
            return;
        }

        // Only the last character is dropped when the text is too long; setting Text raises
        // TextChanged again.
        if (text.Length > _mask.Length)
        {
            entry.Text = text.Remove(text.Length - 1);
            return;
        }

        // With mask "XX-XX" and text "123", index 2 holds '3', so '-' is inserted, giving "12-3".
        foreach (KeyValuePair<int, char> pos in _positions)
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

        if (entry.Text != text)
        {
            entry.Text = text;
        }
    }
}
