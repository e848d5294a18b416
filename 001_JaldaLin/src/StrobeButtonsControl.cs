/*
 * A two-button strobe selector on a one-row grid, with an on/off button in an auto-width column
 * and a random-strobe button filling the rest. Values below 4 count as off, 4 to 6 are the random
 * fast, medium and slow modes, and higher values are a frequency. Clicks change _strobeValue,
 * refresh the buttons through UpdateStrobeControlUI and report the new value through
 * StrobeValueChanged. UpdateStrobeValue sets the value from outside without raising that callback.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class StrobeButtonsControl : Grid
    {
        private const int DEFAULT_STROBE_VALUE = 240;
        private const int STROBE_FAST = 4;
        private const int STROBE_MEDIUM = 5;
        private const int STROBE_SLOW = 6;

        /// <summary>
        /// The value restored when the on/off button turns strobe back on. It starts at 240 and is
        /// replaced each time strobe is turned off.
        /// </summary>
        private int _previousStrobeValue = DEFAULT_STROBE_VALUE;

        /// <summary>
        /// These texts are read from Localization.Current once, when the control is constructed.
        /// </summary>
        private Dictionary<int, string> STROBE_DICTIONARY = new Dictionary<int, string>()
        {
            { STROBE_FAST, Localization.Current.editor_strobe_random_fast },
            { STROBE_MEDIUM, Localization.Current.editor_strobe_random_medium },
            { STROBE_SLOW, Localization.Current.editor_strobe_random_slow },
        };

        private TextRadioButton _onOffButton;
        private TextRadioButton _randomStrobeButton;
        private int _strobeValue;

        public Action<int> StrobeValueChanged;

        public StrobeButtonsControl()
        {
            InitializeControl();
        }

        public void UpdateStrobeValue(int strobe)
        {
            _strobeValue = strobe;
            UpdateStrobeControlUI();
        }

        public void SetOnStrobeEnabled(bool isStrobeOnEnabled)
        {
            _onOffButton.IsEnabled = isStrobeOnEnabled;
        }
        public string GetStrobeTextValue(int strobe)
        {
            if (strobe > STROBE_SLOW)
            {
                // The frequency is 100 / (259 - strobe): 240 gives 100 / 19 = 5.26 Hz, 255 gives
                // 25 Hz, and 7 gives about 0.40 Hz.
                var speed = 100d / (255d - strobe + 4d);
                return $" {speed:F2} Hz";
            }

            if ((strobe >= STROBE_FAST) && (strobe <= STROBE_SLOW))
                return STROBE_DICTIONARY[strobe];
            // Values 0 to 3 all read as off.
            return Localization.Current.general_off;
        }

        private void InitializeControl()
        {
            HeightRequest = SelmerelSizes.EditorButtonHeight;
            _onOffButton = new TextRadioButton()
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = Localization.Current.general_on,
                WidthRequest = 2 * SelmerelSizes.StandardHeight,
                Command = new Command(OnOffButtonClickedHandler),
            };
            _randomStrobeButton = new TextRadioButton()
            {
                HorizontalOptions = LayoutOptions.Fill,
                Text = Localization.Current.editor_strobe_random,
                Command = new Command(RandomStrobeButtonClickedHandler),
            };

            
            RowDefinitions = new RowDefinitionCollection()
            {
            new RowDefinition {  Height = GridLength.Star}
            };

            ColumnDefinitions = new ColumnDefinitionCollection()
            {
               new ColumnDefinition { Width = GridLength.Auto },
               new ColumnDefinition { Width = GridLength.Star },
            };

            Children.Add(_onOffButton);
            Children.Add(_randomStrobeButton);

            Grid.SetColumn(_randomStrobeButton, 1);
        }

        private void RandomStrobeButtonClickedHandler()
        {
            // Pressing random cycles slow, medium, fast and back to slow. From off or a frequency
            // value it starts at slow, so it also turns strobe on.
            if ((_strobeValue == STROBE_FAST) || !STROBE_DICTIONARY.ContainsKey(_strobeValue))
                _strobeValue = STROBE_SLOW;
            else if (_strobeValue == STROBE_SLOW)
                _strobeValue = STROBE_MEDIUM;
            else
                _strobeValue = STROBE_FAST ;

            UpdateStrobeControlUI();
            StrobeValueChanged?.Invoke(_strobeValue);
        }

        private void OnOffButtonClickedHandler()
        {
            if (_onOffButton.IsSelected)
            {
                // While the button shows as selected, strobe is on: the current value is kept in
                // _previousStrobeValue and 0 is sent. Otherwise the kept value is restored.
                _previousStrobeValue = _strobeValue;
                _strobeValue = 0;
            }
            else
            {
                _strobeValue = _previousStrobeValue;
            }
            UpdateStrobeControlUI();
            StrobeValueChanged?.Invoke(_strobeValue);
        }

        private void UpdateStrobeControlUI()
        {
            // Off state: neither button is selected, and the random button shows its generic text.
            if (_strobeValue < STROBE_FAST)
            {
                _onOffButton.IsSelected = false;
                _randomStrobeButton.IsSelected = false;
                _randomStrobeButton.Text = Localization.Current.editor_strobe_random;
                // IsSelected was set to false just above, so this yields general_on.
                _onOffButton.Text = (_onOffButton.IsSelected) ? Localization.Current.general_off : Localization.Current.general_on;
                return;
            }

            // Any value of 4 or more marks the on/off button selected. A frequency value leaves
            // the random button unselected with its generic text.
            _onOffButton.IsSelected = true;

            if (STROBE_DICTIONARY.ContainsKey(_strobeValue))
            {
                _randomStrobeButton.Text = STROBE_DICTIONARY[_strobeValue];
                _randomStrobeButton.IsSelected = true;
            }
            else
            {
                _randomStrobeButton.Text = Localization.Current.editor_strobe_random;
                _randomStrobeButton.IsSelected = false;
            }
            _onOffButton.Text = (_onOffButton.IsSelected) ? Localization.Current.general_off : Localization.Current.general_on;
        }
    }

}
