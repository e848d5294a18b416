/*
 * A four-column time picker with an hour wheel, a colon label, a minute wheel and an AM/PM wheel
 * that is visible only in 12-hour mode. InitData fills parallel lists of numbers and two-digit
 * strings, so a wheel index maps straight to a number. SetTime turns the public Hour and Minute
 * (24-hour form) into wheel indices, converting to 12-hour form when needed. Any index change runs
 * PickerIndexChangedHandler, which converts back, stores Hour and Minute and raises Changed.
 * Callers set Hour and Minute first and then call SetTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;

namespace JaldaLin {
    
    public class SelmerelTimePicker : Grid {
        /// <summary>
        /// Numeric hour and minute values, kept at the same positions as the strings in _hours and
        /// _minutes, so an index from a wheel is looked up here.
        /// </summary>
        List<int> _ihours;
        List<int> _iminutes;

        List<string> _hours;
        List<string> _minutes;
        List<string> _ampm;

        readonly PickerView _hoursPicker;
        readonly PickerView _minutesPicker;
        readonly PickerView _apmPicker;

        /// <summary>
        /// Current time in 24-hour form, written by the index handler and read by SetTime as the
        /// time to show.
        /// </summary>
        public int Hour;
        public int Minute;

        public event Action Changed;

        public SelmerelTimePicker() {
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1,   GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1,   GridUnitType.Auto) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1,   GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1,   GridUnitType.Star) });

            _hoursPicker = new PickerView {
                HorizontalOptions = LayoutOptions.Fill,
                BindingContext = this
            };
            this.Children_Add(_hoursPicker, 0, 0);

            var colonLabel = new SelmerelLabel {
                Text = ":",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            this.Children_Add(colonLabel, 1, 0);
            
            _minutesPicker = new PickerView {
                HorizontalOptions = LayoutOptions.Fill,
                BindingContext = this
            };
            this.Children_Add(_minutesPicker, 2, 0);

            _apmPicker = new PickerView {
                HorizontalOptions = LayoutOptions.Fill,
                BindingContext = this,
                IsVisible = !Localization.Time24Format
            };
            
            InitData();

            // Handlers are attached only after InitData, so the index resets made there do not
            // raise Changed, and Hour and Minute keep their defaults until the first change or
            // SetTime.
            _hoursPicker.IndexChanged   = PickerIndexChangedHandler;
            _minutesPicker.IndexChanged = PickerIndexChangedHandler;
            _apmPicker.IndexChanged     = PickerIndexChangedHandler;

            this.Children_Add(_apmPicker, 3, 0);
        }

        void InitData() {
            // In 12-hour mode the hour list is 1..12, so index 0 means hour 1. In 24-hour mode it
            // is 0..23.
            var hours   = Localization.Time24Format ? Enumerable.Range(0, 24) : Enumerable.Range(1, 12);
            var minutes = Enumerable.Range(0, 60);

            var hoursWithZero   = hours.Select(i => $"{i:00}");
            var minutesWithZero = minutes.Select(i => $"{i:00}");

            _ihours   = hours.ToList();
            _iminutes = minutes.ToList();

            _hours   = hoursWithZero.ToList();
            _minutes = minutesWithZero.ToList();
            
            _ampm = new List<string> { "AM", "PM" };

            _hoursPicker.ItemsSource   = _hours;
            _minutesPicker.ItemsSource = _minutes;
            _apmPicker.ItemsSource     = _ampm;

            _hoursPicker.SelectedIndex   = 0;
            _minutesPicker.SelectedIndex = 0;
            _apmPicker.SelectedIndex     = 0;
        }

        public void SetTime() {
            var hour   = Hour;
            var minute = Minute;
            var apm    = 0;

            if (!Localization.Time24Format) {
                // Maps 24-hour values to a 12-hour value and an AM/PM index: 0 becomes 12 AM, 12
                // becomes 12 PM, 15 becomes 3 PM, and 1–11 stay as they are with AM.
                switch (hour) {
                    case 0: hour = 12; break;
                    case 12: apm = 1; break;
                    case > 12:
                        hour -= 12;
                        apm =  1;
                        break;
                }
            }

            // IndexOf gives -1 when the value is not offered by the wheel, for example minute 60.
            var hi = _ihours.IndexOf(hour);
            var mi = _iminutes.IndexOf(minute);
            if (hi == -1 || mi == -1)
                System.Diagnostics.Debugger.Break();
            
            _hoursPicker.SelectedIndex   = hi;
            _minutesPicker.SelectedIndex = mi;
            _apmPicker.SelectedIndex     = apm;
        }

        void PickerIndexChangedHandler() {
            var hourIndex   = _hoursPicker.SelectedIndex;
            var minuteIndex = _minutesPicker.SelectedIndex;
            var apmIndex    = _apmPicker.SelectedIndex;

            var hour   = _ihours[hourIndex];
            var minute = _iminutes[minuteIndex];

            // hour % 12 folds 12 to 0, so 12 AM gives 0, 12 PM gives 0 + 12 = 12, and 3 PM gives 3
            // + 12 = 15.
            if (!Localization.Time24Format)
                hour = hour % 12 + 12 * apmIndex; // resulting hour between 0 and 23

            Hour   = hour;
            Minute = minute;
            
            Console.WriteLine($"PICKER: HOUR:{Hour}, MINUTE:{Minute}");
            
            Changed?.Invoke();
        }
    }
}
