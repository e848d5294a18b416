/*
 * Popup for the theft alarm options: siren mode, sensitivity, permanent mode and blinking. The
 * controls sit in a six-row grid whose columns come from column indices and spans up to six wide.
 * A row counter r moves to the next row after the last control of each row is placed. OnAppearing
 * fills every control from SelmerelPref. OK writes the values back and also sets alarm_armed,
 * while Cancel only closes. The slider value is shown as a signed integer beside the slider.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin {
    public class TheftAlarmPopup : SelmerelPopup {
        /// <summary>
        /// Links silent_state_t values to the siren radio buttons. Its Value is set from
        /// alarm_siren_state and saved back to it.
        /// </summary>
        readonly RadioGroup<silent_state_t, TextRadioButton> _sirenGroup;
        readonly SelmerelLabel                                 _sensitivityValue;
        readonly CustomSlider                                _sensitivitySlider;
        readonly SwitchButton                                _permanentButton;

        /// <summary>
        /// Declared as Switch but holds a SelmerelSwitch, and only IsToggled is used.
        /// </summary>
        readonly Switch _blinkSwitch;

        public TheftAlarmPopup() {
            Title = Localization.Current.theft_alarm_title;

            var grid = new Grid {
                RowSpacing    = SelmerelSizes.StandardSpacing,
                ColumnSpacing = SelmerelSizes.StandardSpacing,
                RowDefinitions = {
                    new RowDefinition { Height = SelmerelSizes.StandardHeight }, // Siren
                    new RowDefinition { Height = SelmerelSizes.StandardHeight },
                    new RowDefinition { Height = SelmerelSizes.StandardHeight }, // Sensitivity
                    new RowDefinition { Height = SelmerelSizes.StandardHeight }, // Permanent
                    new RowDefinition { Height = SelmerelSizes.StandardHeight }, // Blinking
                    new RowDefinition { Height = SelmerelSizes.StandardHeight },
                }
            };

            // Row cursor: controls are added at r, and r++ advances after the last control in a
            // row. So Off and On share row 0, and Delayed sits alone on row 1 beneath them.
            int r = 0;

            // Siren group

            var sirenLabel = new MyLabel { Text = Localization.Current.siren};
            grid.Children_Add(sirenLabel, 0, r);
            Grid.SetColumnSpan(sirenLabel, 2);

            // Siren items

            var offRadio = new TextRadioButton {
                Text       = Localization.Current.general_off,

                IsSelected = true
            };
            // Siren buttons start at column 2, leaving columns 0–1 for the label. Off and On take
            // two columns each, and Delayed spans all four.
            grid.Children_Add(offRadio, 2, r);
            Grid.SetColumnSpan(offRadio, 2);

            var onRadio = new TextRadioButton {
                Text       = Localization.Current.general_on,

                IsSelected = false
            };
            grid.Children_Add(onRadio, 4, r++);
            Grid.SetColumnSpan(onRadio, 2);

            var delayedRadio = new TextRadioButton {
                Text       = Localization.Current.theft_alarm_siren_delayed,

                IsSelected = false
            };
            grid.Children_Add(delayedRadio, 2, r++);
            Grid.SetColumnSpan(delayedRadio, 4);

            TextRadioButton beepEventsRadio = null;

            // A_SILENT_ALWAYS maps to the Off button and A_SILENT_NEVER to On, so the button
            // labels describe the siren, not the silence flag.
            var dictionary = new Dictionary<silent_state_t, TextRadioButton> {
                {silent_state_t.A_SILENT_ALWAYS,             offRadio},
                {silent_state_t.A_SILENT_NEVER,            onRadio},
                {silent_state_t.A_SILENT_DELAYED,        delayedRadio},
            };
            if (beepEventsRadio != null)
                dictionary.Add(silent_state_t.A_SILENT_NO_BLINKING, beepEventsRadio);

            _sirenGroup = new RadioGroup<silent_state_t, TextRadioButton> {
                Buttons = dictionary
            };

            // Sensitivity

            var sensitivityLabel = new MyLabel { Text = Localization.Current.theft_alarm_sensitivity };

            grid.Children_Add(sensitivityLabel, 0, r);
            Grid.SetColumnSpan(sensitivityLabel, 2);

            _sensitivityValue = new MyLabel();
            // Sensitivity ranges from -3 to 1, and the stored value is the slider value cast to
            // int.
            _sensitivitySlider = new CustomSlider {
                Minimum           = -3,
                Maximum           = 1,
                VerticalOptions = LayoutOptions.Center
            };
            _sensitivitySlider.ValueChanged += SensitivitySliderValueChangedHandler;

            // The narrow first column, half of StandardHeight, holds the numeric value to the left
            // of the slider.
            var sensitivityGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition {Width = SelmerelSizes.StandardHeight * 0.5},
                    new ColumnDefinition {Width = GridLength.Star}
                }
            };

            sensitivityGrid.Children_Add(_sensitivityValue, 0, 0);
            sensitivityGrid.Children_Add(_sensitivitySlider,     1, 0);

            grid.Children_Add(sensitivityGrid, 2, r++);
            Grid.SetColumnSpan(sensitivityGrid, 4);

            // Permanent

            var permanentLabel = new MyLabel { Text = Localization.Current.theft_alarm_permanent};
            grid.Children_Add(permanentLabel, 0, r);
            Grid.SetColumnSpan(permanentLabel, 2);

            _permanentButton = new SwitchButton(Localization.Current.theft_alarm_permanent_never, Localization.Current.theft_alarm_permanent_after2mins);
            grid.Children_Add(_permanentButton, 2, r++);
            Grid.SetColumnSpan(_permanentButton, 4);
            
            // Blinking switch
            
            var hStack = new StackLayout {Orientation = StackOrientation.Horizontal};

            // The switch and its wrapping label are stacked horizontally and span all six columns,
            // unlike the rows above, which keep a label in columns 0–1.
            _blinkSwitch = new SelmerelSwitch();
            hStack.Children.Add(_blinkSwitch);
            var blinkLabel = new SelmerelLabel {Text = Localization.Current.theft_alarm_blink, LineBreakMode = LineBreakMode.WordWrap, VerticalTextAlignment = TextAlignment.Center};
            hStack.Children.Add(blinkLabel);
            grid.Children_Add(hStack, 0, r);
            Grid.SetColumnSpan(hStack, 6);

            Content = grid;

            AddCancelButton(CancelHandler);
            AddOKButton(OkHandler);
        }

        protected override void OnAppearing() {
            // Preferences are read each time the popup appears.
            _sirenGroup.Value         = SelmerelPref.alarm_siren_state;
            _sensitivitySlider.Value  = SelmerelPref.alarm_sensitivity;
            _permanentButton.IsToggled = SelmerelPref.alarm_permanent;
            _blinkSwitch.IsToggled    = SelmerelPref.alarm_blink;

            // Refreshes the value label for the loaded value directly instead of relying on the
            // slider's change event.
            UpdateSensitivityLabelDetail();
        }

        void UpdateSensitivityLabelDetail() {
            // The cast truncates toward zero, so 0.7 shows 0 and -2.6 shows -2. A plus sign is
            // added only above zero, so 1 shows +1.
            var sensitivity = (int)_sensitivitySlider.Value;
            var s = $"{(sensitivity > 0 ? "+" : "")}{sensitivity}";
            _sensitivityValue.Text = s;
        }

        void SensitivitySliderValueChangedHandler(object sender, double e) {
            UpdateSensitivityLabelDetail();
        }

        void CancelHandler(object sender, EventArgs e) {
            PopupResult = PopupResult.Cancel;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        void OkHandler(object sender, EventArgs e) {
            // Confirming the popup also arms the alarm, in addition to saving the four options.
            SelmerelPref.alarm_armed       = true;
            SelmerelPref.alarm_siren_state = _sirenGroup.Value;
            SelmerelPref.alarm_sensitivity = (int)_sensitivitySlider.Value;
            SelmerelPref.alarm_permanent   = _permanentButton.IsToggled;
            SelmerelPref.alarm_blink       = _blinkSwitch.IsToggled;

            PopupResult = PopupResult.OK;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        /// <summary>
        /// Label style for the row captions, which wraps text and centers it vertically within the
        /// row height.
        /// </summary>
        class MyLabel : SelmerelLabel {
            public MyLabel() {
                LineBreakMode           = LineBreakMode.WordWrap;
                VerticalOptions         = LayoutOptions.Fill;
                VerticalTextAlignment   = TextAlignment.Center;
            }
        }
    }
}
