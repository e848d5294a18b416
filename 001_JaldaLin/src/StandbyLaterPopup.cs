/*
 * Popup for editing one standby schedule, chosen by the UTC_ALARM_STANDBY value, with a
 * disabled/enabled radio pair and a time picker. On Windows the MAUI TimePicker is used and
 * elsewhere SelmerelTimePicker; only one of them is created, so the other field stays null and
 * every use branches on UseMauiPicker. InitTime loads the stored schedule into the controls. Save
 * sends the schedule and then stores it, while Cancel changes nothing. Touching the time picker
 * selects the enabled option.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin {
    
    public class StandbyLaterPopup : SelmerelPopup {
        /// <summary>
        /// Decides once per instance which picker is built and read. All picker access branches on
        /// it.
        /// </summary>
        readonly bool                   UseMauiPicker = SystemInfo.Current.IsWindows;
        readonly UTC_ALARM_STANDBY       _type;
        readonly SelmerelTimePicker        _selmerelPicker;
        readonly TimePicker             _mauiPicker;
        readonly RadioButton            _disableButton;
        readonly RadioButton            _enableButton;

        public StandbyLaterPopup(UTC_ALARM_STANDBY type) {
            _type = type;

            var grid = new Grid();

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 80 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            grid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 180 });

            _disableButton = new RadioButton {
                State = RadioButtonState.Selected,
                Title = Localization.Current.sidebar_standby_disabled
            };
            _disableButton.Clicked += ButtonClickedHandler;
            
            grid.Children_Add(_disableButton, 0,     0);
            Grid.SetColumnSpan(_disableButton, 2);

            _enableButton = new RadioButton {
                Title = Localization.Current.sidebar_standby_at
            };
            _enableButton.Clicked += ButtonClickedHandler;

            grid.Children_Add(_enableButton, 0, 1);

            if (UseMauiPicker) {
                _mauiPicker = new TimePicker {
                    TextColor         = SelmerelColors.TextColor,
                    BackgroundColor   = Colors.Transparent,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions   = LayoutOptions.Fill,
                };
                _mauiPicker.Focused += PickerFocusedHandler;
                grid.Children_Add(_mauiPicker, 1, 1);
            } else {
                _selmerelPicker = new SelmerelTimePicker {
                    HorizontalOptions = LayoutOptions.Start
                };
                _selmerelPicker.Changed += PickerChangedHandler;
                grid.Children_Add(_selmerelPicker, 1, 1);
            }

            var descriptionLabel = new SelmerelLabel {
                Text     = Localization.Current.sidebar_standby_description,
                LineBreakMode = LineBreakMode.WordWrap
            };
            grid.Children_Add(descriptionLabel, 0,     2);
            Grid.SetColumnSpan(descriptionLabel, 2);

            Content = grid;

            AddButton(Localization.Current.general_cancel, CancelHandler);
            AddButton(Localization.Current.general_save, ConfirmHandler);

            InitTime();
        }

        void PickerFocusedHandler(object sender, FocusEventArgs e) {
            // Focusing the picker counts as choosing a time, so the enabled option is selected.
            // The call is posted to the main thread.
            MainThread.BeginInvokeOnMainThread(() => ButtonClickedHandler(_enableButton, null));
        }

        void PickerChangedHandler() {
            // A change in the custom picker also selects the enabled option, posted to the main
            // thread as in the focus case.
            MainThread.BeginInvokeOnMainThread(() => ButtonClickedHandler(_enableButton, null));
        }

        /// <summary>
        /// Keeps the two radio buttons mutually exclusive by hand: the sender, which is one of the
        /// two buttons, is selected and the other is cleared. The picker handlers pass
        /// _enableButton with null event args.
        /// </summary>
        void ButtonClickedHandler(object sender, EventArgs e) {
            var button = (RadioButton)sender;
            button.State = RadioButtonState.Selected;

            if (button == _enableButton)
                _disableButton.State = RadioButtonState.Unselected;
            else
                _enableButton.State = RadioButtonState.Unselected;
        }

        /// <summary>
        /// Type ON loads the power-up schedule and any other type loads the power-down one. An
        /// inactive schedule leaves the picker at 20:00, with the disabled button still selected
        /// from the constructor.
        /// </summary>
        void InitTime() {
            // Get settings from preferences (permanently saved settings)
            var s = _type == UTC_ALARM_STANDBY.ON 
                ? PowerSchemePref.GetPowerUpSchedule()
                : PowerSchemePref.GetPowerDownSchedule();

            // Apply preference values
            int hours = 20, minutes = 0;
            if (s.Active) {
                hours   = s.Hour;
                minutes = s.Minute;
                ButtonClickedHandler(_enableButton, null);
            }

            if (UseMauiPicker) {
                // Seconds are zero because the schedule holds only hour and minute.
                var timeSpan = new TimeSpan(hours, minutes, 0); 
                _mauiPicker.Time = timeSpan;
            }
            else {
                _selmerelPicker.Hour   = hours;
                _selmerelPicker.Minute = minutes;

                // Hour and Minute must be set before SetTime, which reads them to choose the wheel
                // indices.
                _selmerelPicker.SetTime();
            }
        }

        void CancelHandler(object sender, EventArgs e) {
            PopupResult = PopupResult.Cancel;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        void ConfirmHandler(object sender, EventArgs e) {
            int hour = 0, minute = 0;

            if (UseMauiPicker) {
                // GetValueOrDefault yields 00:00 if the picker holds no time.
                var time = _mauiPicker.Time.GetValueOrDefault();
                hour   = time.Hours;
                minute = time.Minutes;
            }
            else {
                hour   = _selmerelPicker.Hour;
                minute = _selmerelPicker.Minute;
            }

            // Active follows the radio state, so a disabled schedule still carries the picked
            // time.
            var s = new StandbySchedule {
                Active = _enableButton.IsSelected,
                Hour   = hour,
                Minute = minute
            };

            // The schedule is sent first and then saved, so the preferences hold what was last
            // sent.
            PowerSchemeSender.SendStandbySchedule(_type, s);
            PowerSchemePref.SetStandbySchedule(_type, s);

            PopupResult = PopupResult.OK;
            SelmerelNavigation.Current.ClosePopup(this);
        }
    }
}
