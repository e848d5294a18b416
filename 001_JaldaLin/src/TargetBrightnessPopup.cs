/*
 * Shows a popup for setting a target's brightness as a percentage, with a numeric entry and a
 * slider kept in step. Typed values are checked, converted to a 0–1 fraction, pushed to the slider
 * and saved. Slider moves rewrite the entry text and are saved too. Every save goes through a
 * BrightnessThrottler as a package that carries either the target or null for the master level.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public class TargetBrightnessPopup : BaseEntryPopup
    {
        private readonly ITarget _target;
        private readonly BrightnessThrottler _throttler;
        private readonly CustomSlider _slider;
        private readonly SelmerelEntry _popupEntry;

        public TargetBrightnessPopup(ITarget target) : base(false)
        {
            // Breaks into an attached debugger when the target is not a LoadPreset; construction
            // continues either way.
            if (target.Type != TargetTypes.LoadPreset)
			{
				Debugger.Break();
			}

			_target = target;
            Title = Localization.Localize(target.Name);
            var grid = new Grid()
            {
                ColumnSpacing = SelmerelSizes.Spacing,
                RowDefinitions = [
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    }
                ],
                ColumnDefinitions = [
                    new ColumnDefinition
                    {
                        Width = SelmerelSizes.EffectEditorHeight
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Auto
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Star
                    }
                ]
            };
            _popupEntry = new SelmerelEntry
            {
                HorizontalOptions = LayoutOptions.Fill,
                SelectAllOnFocus = true,
                TextColor = Colors.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Colors.Transparent
            };
            AddEntry(_popupEntry);
            _popupEntry.TextChanged += EntryValueChangedHandler;

            var percentLabel = new SelmerelLabel
            {
                Text = "%",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            // The master level is read for the All target, and the target's own submaster
            // otherwise; both are used as 0–1 slider fractions.
            var initValue = _target.Type == TargetTypes.All ? TargetsObserver.CurrentMaster : _target.Submaster;
            _slider = new CustomSlider()
            {
                Value = initValue
            };
            // Subscribing after the initializer sets Value means the starting value does not
            // trigger a save.
            _slider.ValueChanged += SliderValueChangedHandler;

            grid.Children_Add(_popupEntry, 0, 0);
            grid.Children_Add(percentLabel, 1, 0);
            grid.Children_Add(_slider, 2, 0);
            Content = grid;
            UpdateEntry();
            _throttler = new BrightnessThrottler();
        }

        private void EntryValueChangedHandler(object? sender, TextChangedEventArgs e)
        {
            // A cleared entry is left as is and nothing is saved, so the user can delete and
            // retype.
            if (string.IsNullOrEmpty(e.NewTextValue)) return;

            // More than three characters can never be a valid 0–100 value, so the previous text is
            // put back.
            if (e.NewTextValue.Length > 3)
            {
                _popupEntry.Text = e.OldTextValue;
                return;
            }

            // For example, "45" becomes 0.45 on the slider and in the saved package, while "101"
            // or "ab" is replaced by the previous text.
            if (int.TryParse(e.NewTextValue, out var result) && result <= 100 && result >= 0)
            {
                var value = result / 100f;
                _slider.Value = value;
                SaveValue(value);
            }
            else
            {
                _popupEntry.Text = e.OldTextValue;
            }
        }

        private void SliderValueChangedHandler(object? sender, double sliderValue)
        {
            // Focus is dropped before the text is rewritten, so the user's partial typing is
            // replaced by the slider's value.
            if (_popupEntry.IsFocused)
            {
                _popupEntry.Unfocus();
                _popupEntry.EndEditing();
            }
            UpdateEntry();
            SaveValue(sliderValue);
        }

        /// <summary>
        /// The slider fraction is shown as a whole percent, so 0.456 displays as "46".
        /// </summary>
        private void UpdateEntry() => _popupEntry.Text = Math.Round(_slider.Value * 100).ToString();
        private void SaveValue(double e)
        {
            var value = (float)e;
            // A null target in the package stands for the master level, used for the All target
            // type.
            var target = _target.Type == TargetTypes.All ? null : _target;
            var package = new BrightnessThrottlerPackage { Target = target, Value = value };
            _throttler.Send(package);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The entry gets focus on show; with SelectAllOnFocus, the first keystroke replaces
            // the current number.
            _popupEntry.Focus();
        }
    }
}
