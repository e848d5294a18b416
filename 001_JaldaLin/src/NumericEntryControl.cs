/*
 * Builds a numeric stepper: a decrement button, a centred numeric entry and an increment button in
 * a five-column grid. Button presses and text committed when the entry loses focus all go through
 * the Value setter. That setter wraps out-of-range numbers, lets ValueChanging subscribers cancel,
 * raises ValueChanged and rewrites the entry text through the optional formatter.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin
{
    public class NumericEntryControl : Grid
    {
        /// <summary>
        /// Takes the current value and a flag that is true when called from the Value setter and
        /// false when the entry gains focus or rejects typed text; when no formatter is given, the
        /// plain integer is shown.
        /// </summary>
        private readonly Func<int, bool, string> _formatter;

        protected readonly SelmerelEntry _entry;
        private readonly SelmerelButton _incrementButton;
        private readonly SelmerelButton _decrementButton;

        private int _step;
        public int MinimumValue = 0;
        public int IncrementOffset = 0;

        private int? _value;

        public event EventHandler<ValueChangingEventArgs> ValueChanging;
        public event Action<int?, int?> ValueChanged;

        public int? Value
        {
            get => _value;
            set
            {
                var newValue = value;
                // Out-of-range input wraps to the opposite end instead of clamping: with the
                // defaults 0..100, -3 becomes 100 and 150 becomes 0. A null value fails both
                // comparisons and is stored as null.
                if(value < MinimumValue)
                {
                    newValue = MaximumValue;
                }
                else if(value > MaximumValue)
                {
                    newValue = MinimumValue;
                }

                // If a subscriber sets Cancel, the old value stays and the entry text is rewritten
                // from it, so the rejected input disappears.
                if(ValueChanging != null)
                {
                    var changingEventArgs = new ValueChangingEventArgs();
                    this.ValueChanging(this, changingEventArgs);
                    if(changingEventArgs.Cancel)
                    {
                        FormatEntryText(true);
                        return;
                    }
                }

                var oldValue = _value;
                _value = newValue;
                this.ValueChanged?.Invoke(oldValue, newValue);
                FormatEntryText(true);
            }
        }

        public int Step
        {
            get => _step;
            set
            {
                // Step is kept within 1..MaximumValue, with the upper bound checked first;
                // assigning it also resets Value to MinimumValue.
                if(value > MaximumValue)
                {
                    _step = MaximumValue;
                }
                else if(value < 1)
                {
                    _step = 1;
                }
                else
                {
                    _step = value;
                }

                Value = MinimumValue;
                _decrementButton.Text = $"-{value}";
                _incrementButton.Text = $"+{value}";
            }
        }
        public int MaximumValue = 100;

        public NumericEntryControl(Func<int, bool, string> formatter = null)
        {
            _formatter = formatter;
            HeightRequest = SelmerelSizes.StandardHeight;
            ColumnSpacing = 5;
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // Weights 1,1,2,1,1 give each button two single columns and the entry the
            // double-weight middle column, so each control gets about a third of the width.
            ColumnDefinition weightedCol = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            ColumnDefinitions.Add(weightedCol);
            ColumnDefinitions.Add(weightedCol);
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            ColumnDefinitions.Add(weightedCol);
            ColumnDefinitions.Add(weightedCol);

            _decrementButton = new SelmerelButton();
            _decrementButton.Clicked += DecrementButtonClickedHandler;
            Children.Add(_decrementButton);
            Grid.SetColumnSpan(_decrementButton, 2);

            _entry = new SelmerelEntry()
            {
                TextColor = SelmerelColors.White,
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = SelmerelColors.Transparent,
                SelectAllOnFocus = true
            };
            _entry.Focused += EntryFocusedHandler;
            _entry.Unfocused += EntryUnfocusedHandler;
            this.Children_Add(_entry, 2);

            _incrementButton = new SelmerelButton();
            _incrementButton.Clicked += IncrementButtonClickedHandler;
            this.Children_Add(_incrementButton, 3);
            Grid.SetColumnSpan(_incrementButton, 2);
        }

        private void EntryFocusedHandler(object sender, FocusEventArgs e)
        {
            FormatEntryText();
        }

        private void EntryUnfocusedHandler(object sender, FocusEventArgs e)
        {
            // Typed text is applied only when focus leaves; a parsed number still goes through the
            // wrap and cancel rules in Value, and any other text is replaced by the current value.
            if(int.TryParse((sender as Entry).Text, out int value))
            {
                Value = value;
            }
            else
            {
                FormatEntryText();
            }
        }

        private void IncrementButtonClickedHandler(object sender, EventArgs e)
        {
            OnIncrement(true);
        }

        private void DecrementButtonClickedHandler(object sender, EventArgs e)
        {
            OnIncrement(false);
        }

        private void FormatEntryText(bool formatLabels = false)
        {
            if(!Value.HasValue)
                return;

            _entry.Text = _formatter?.Invoke(Value.Value, formatLabels) ?? Value.ToString();
        }

        protected virtual void OnIncrement(bool increment)
        {
            var increasedVal = Value + ((increment ? 1 : -1) * (Step + IncrementOffset));

            if(increment)
            {
                // With IncrementOffset 0, MaximumValue 100 and Step 5: Value 95 gives remaining 6
                // and moves to 100; Value 96 gives 5 and computes 101, which the setter wraps to
                // MinimumValue; Value 97 gives 4 and jumps straight to MinimumValue. A null Value
                // also lands on MinimumValue.
                var remaining = MaximumValue - (Value - 1);
                Value = (remaining >= Step) ? increasedVal : MinimumValue;
            }
            else
            {
                // Decrements clamp instead of wrapping: Value 3 with Step 5 gives -2, which is
                // replaced by MinimumValue.
                Value = (increasedVal < MinimumValue) ? MinimumValue : increasedVal;
            }
        }
    }
}
