/*
 * Provides a DMX address input made of an integer entry limited to 1–512. When a non-empty list is
 * given, a combo box of those addresses sits beside the entry. Each side updates the other, and
 * ValueChanged reports the entry's old and new values.
 */
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin;

public class BlackoutAddressControl : Grid, IDmxAddressControl
{
    private readonly SelmerelIntegerEntry _entry;
    private readonly TextComboBox<int> _dmxAddressComboBox;

    public event Action<int?, int?> ValueChanged;

    public SelmerelEntry AddressEntry => _entry;

    public int? Value
    {
        get => _entry.Value;
        set => _entry.Value = value;
    }

    public int Step { get; set; }

    public BlackoutAddressControl(IEnumerable<int> list)
    {
        _entry = new SelmerelIntegerEntry(min: 1, max: 512, def: 1, value: null);
        _entry.ValueChanged += EntryValueChangedHandler;
        ViewExtensions.Children_Add(this, _entry, 0, 0);

        if (list != null && list.Any())
        {
            _dmxAddressComboBox = new TextComboBox<int>();
            _dmxAddressComboBox.ValueChanged += AddressComboBoxValueChangedHandler;
            var data = list.ToDictionary(x => x, x => x.ToString());
            _dmxAddressComboBox.Data = data;
            _dmxAddressComboBox.NoSelectableValue = -1;
            _dmxAddressComboBox.Value = data.First().Key;
            // The first listed address is preselected and copied into the entry text.
            _entry.Text = _dmxAddressComboBox.Value.ToString();
            ViewExtensions.Children_Add(this, _dmxAddressComboBox, 1, 0);
        }
    }

    private void EntryValueChangedHandler(int? oldValue, int? newValue)
    {
        // Only addresses present in the list are mirrored to the combo box; any other value leaves
        // it unchanged.
        if (_dmxAddressComboBox != null && newValue.HasValue && _dmxAddressComboBox.Data.Keys.Contains(newValue.Value))
        {
            _dmxAddressComboBox.Value = newValue.Value;
        }

        ValueChanged?.Invoke(oldValue, newValue);
    }

    private void AddressComboBoxValueChangedHandler()
    {
        // Setting the entry raises its change handler, which in turn raises this control's
        // ValueChanged.
        _entry.Value = _dmxAddressComboBox.Value;
    }
}
