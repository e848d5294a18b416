/*
 * Edits a daily schedule whose recurrence is one of three variants (every day, every N days or
 * weekdays), held as the schedule's DailyScheduleBase. RefreshView reads the current variant and
 * sets the matching radio button, the start date and time pickers and the day-count box. It raises
 * _Refreshing while doing so, so the change handlers ignore the events those assignments raise.
 * The handlers, attached on Loaded and detached on Unloaded, write user edits back. A radio button
 * that becomes checked replaces the variant object and calls RefreshView again, while date, time
 * and day-count edits update the current variant in place. The start time is built as the picked
 * date plus the picked time of day.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class DailyScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        private DailySchedule _Schedule = new DailySchedule();

        /// <summary>
        /// True while RefreshView copies the schedule into the controls; every handler returns on
        /// it before writing to the schedule.
        /// </summary>
        private bool _Refreshing;

        public DailyScheduleControlWPF()
        {
            InitializeComponent();

            // In the designer the view is not filled and no change handlers are attached at all.
            if (DesignMode)
            {
                return;
            }

            // Fills the controls from the default schedule before any handlers exist.
            RefreshView();

            Loaded += DailyScheduleControlWPF_Loaded;
            Unloaded += DailyScheduleControlWPF_Unloaded;
        }

        private void DailyScheduleControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            dtpStartTime.ValueChanged += dtpStartTime_TextChanged;
            dtpStartDate.SelectedDateChanged += dtpStartDate_TextChanged;
            rbEveryDay.Checked += rbEveryDay_CheckedChanged;
            rbEveryDay.Unchecked += rbEveryDay_CheckedChanged;
            rbEveryNDays.Checked += rbEveryNDays_CheckedChanged;
            rbEveryNDays.Unchecked += rbEveryNDays_CheckedChanged;
            rbWeekdays.Checked += rbWeekdays_CheckedChanged;
            rbWeekdays.Unchecked += rbWeekdays_CheckedChanged;
            nudNumberOfDays.ValueChanged += nudNumberOfDays_ValueChanged;
        }

        private void DailyScheduleControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            dtpStartTime.ValueChanged -= dtpStartTime_TextChanged;
            dtpStartDate.SelectedDateChanged -= dtpStartDate_TextChanged;
            rbEveryDay.Checked -= rbEveryDay_CheckedChanged;
            rbEveryDay.Unchecked -= rbEveryDay_CheckedChanged;
            rbEveryNDays.Checked -= rbEveryNDays_CheckedChanged;
            rbEveryNDays.Unchecked -= rbEveryNDays_CheckedChanged;
            rbWeekdays.Checked -= rbWeekdays_CheckedChanged;
            rbWeekdays.Unchecked -= rbWeekdays_CheckedChanged;
            nudNumberOfDays.ValueChanged -= nudNumberOfDays_ValueChanged;
        }

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // The cast throws InvalidCastException for a value that is not a DailySchedule;
                // the controls are refreshed at once.
                _Schedule = (DailySchedule)value;
                RefreshView();
            }
        }

        protected override void RefreshView()
        {
            var schedule = _Schedule;

            _Refreshing = true;
            // The day-count box starts disabled here and is re-enabled only by the every-N-days
            // branch.
            nudNumberOfDays.IsEnabled = false;

            // A variant that matches none of the three cases leaves the controls as they were.
            switch (schedule.DailyScheduleBase)
            {
                case DailyScheduleEveryDay dailySchedule:
                    {
                        UpdateControlEveryDay(dailySchedule);
                        break;
                    }
                case DailyScheduleEveryNDays dailySchedule:
                    {
                        UpdateControlsEveryNDays(dailySchedule);
                        break;
                    }
                case DailyScheduleWeekdays dailySchedule:
                    {
                        UpdateControlsWeekdays(dailySchedule);
                        break;
                    }
            }

            _Refreshing = false;
        }

        private void UpdateControlEveryDay(DailyScheduleEveryDay dailyScheduleEveryDay)
        {
            UpdateDateTimeControls(dailyScheduleEveryDay);
            rbEveryDay.IsChecked = true;
        }

        private void UpdateControlsEveryNDays(DailyScheduleEveryNDays dailyScheduleEveryNDays)
        {
            // Runs with _Refreshing set, so checking the radio button here writes nothing to the
            // schedule.
            rbEveryNDays.IsChecked = true;
            UpdateDateTimeControls(dailyScheduleEveryNDays);
            // Shows the stored N and enables the box so the user can change it.
            nudNumberOfDays.Value = dailyScheduleEveryNDays.ValueForN;
            nudNumberOfDays.IsEnabled = true;
        }

        private void UpdateControlsWeekdays(DailyScheduleWeekdays dailyScheduleWeekdays)
        {
            UpdateDateTimeControls(dailyScheduleWeekdays);
            rbWeekdays.IsChecked = true;
        }

        private void UpdateDateTimeControls(DailyScheduleBase dailySchedule)
        {
            // The stored start time is converted to local time for display in both the date picker
            // and the time picker.
            dtpStartDate.SelectedDate = dailySchedule.StartTime.ToLocalTime().DateTime;
            dtpStartTime.Value = dailySchedule.StartTime.ToLocalTime().DateTime;
            // Writes the pickers back into the schedule, so the stored value matches exactly what
            // is displayed.
            UpdateTime();
        }

        private void UpdateTime()
        {
            // Combines the date part of the date picker with the time of day of the time picker;
            // for example, a picked day at midnight plus 14:30 gives that day at 14:30. An empty
            // picker contributes the default DateTime value, so no date gives year 1 and no time
            // gives midnight.
            _Schedule.DailyScheduleBase.StartTime = dtpStartDate.SelectedDate.GetValueOrDefault().Date +
                dtpStartTime.Value.GetValueOrDefault().TimeOfDay;
        }

        /// <summary>
        /// Wired to both Checked and Unchecked, so it runs for the button that lost the check as
        /// well as the one that gained it; only the gaining side replaces the variant.
        /// </summary>
        private void rbEveryDay_CheckedChanged(object sender, EventArgs e)
        {
            nudNumberOfDays.IsEnabled = rbEveryDay.IsChecked == true;

            if (_Refreshing)
            {
                return;
            }

            if (rbEveryDay.IsChecked == true)
            {
                // The new variant carries over the start time converted to UTC, and any N is
                // dropped.
                _Schedule.DailyScheduleBase = new DailyScheduleEveryDay
                { StartTime = _Schedule.DailyScheduleBase.StartTime.ToUniversalTime() };

                // Rebuilds the controls from the new variant, which also sets the day-count box's
                // enabled state again.
                RefreshView();
            }
        }

        private void StartTimeChanged()
        {
            if (_Refreshing)
            {
                return;
            }

            // The same combination as UpdateTime, run when the user changes the time picker.
            _Schedule.DailyScheduleBase.StartTime = dtpStartDate.SelectedDate.GetValueOrDefault().Date +
                dtpStartTime.Value.GetValueOrDefault().TimeOfDay;
        }

        private void dtpStartDate_ValueChanged(object sender, EventArgs e)
        {
            StartDateChanged();
        }

        private void dtpStartDate_TextChanged(object sender, EventArgs e)
        {
            StartDateChanged();
        }

        private void dtpStartTime_TextChanged(object sender, EventArgs e)
        {
            StartTimeChanged();
        }

        private void StartDateChanged()
        {
            if (_Refreshing)
            {
                return;
            }

            // A cleared date is refilled with the schedule's local start date, so the schedule is
            // not given the default date.
            if (dtpStartDate.SelectedDate == null)
            {
                dtpStartDate.SelectedDate = _Schedule.DailyScheduleBase.StartTime.ToLocalTime().DateTime;
            }

            // A picked date of unspecified kind is marked local before combining; Date and the
            // added time of day keep that kind, so the stored start time is a local value.
            if (dtpStartDate.SelectedDate.GetValueOrDefault().Kind == DateTimeKind.Unspecified)
            {
                var dt = DateTime.SpecifyKind(dtpStartDate.SelectedDate.GetValueOrDefault(), DateTimeKind.Local);
                _Schedule.DailyScheduleBase.StartTime = dt.Date + dtpStartTime.Value.GetValueOrDefault().TimeOfDay;
                return;
            }

            _Schedule.DailyScheduleBase.StartTime = dtpStartDate.SelectedDate.GetValueOrDefault().Date +
                dtpStartTime.Value.GetValueOrDefault().TimeOfDay;
        }

        private void rbEveryNDays_CheckedChanged(object sender, EventArgs e)
        {
            nudNumberOfDays.IsEnabled = rbEveryDay.IsChecked == true;

            if (_Refreshing)
            {
                return;
            }

            if (rbEveryNDays.IsChecked == true)
            {
                // N is taken from the day-count box as it currently stands, converted to an int.
                _Schedule.DailyScheduleBase = new DailyScheduleEveryNDays
                {
                    StartTime = _Schedule.DailyScheduleBase.StartTime.ToUniversalTime(),
                    ValueForN = Convert.ToInt32(nudNumberOfDays.Value)
                };

                RefreshView();
            }
        }

        private void rbWeekdays_CheckedChanged(object sender, EventArgs e)
        {
            nudNumberOfDays.IsEnabled = rbEveryDay.IsChecked == true;

            if (_Refreshing)
            {
                return;
            }

            if (rbWeekdays.IsChecked == true)
            {
                // The weekday variant takes the start time over unchanged, with no UTC conversion.
                _Schedule.DailyScheduleBase = new DailyScheduleWeekdays
                { StartTime = _Schedule.DailyScheduleBase.StartTime };

                RefreshView();
            }
        }

        private void nudNumberOfDays_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // N is stored only when the current variant is every-N-days; for the other variants
            // the box value is not kept.
            if (_Schedule.DailyScheduleBase is DailyScheduleEveryNDays scheduleEveryNDays)
            {
                scheduleEveryNDays.ValueForN = Convert.ToInt32(nudNumberOfDays.Value);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label2.Content = Localizable.Controls.DailyScheduleControl_label2_Text;
            groupBox1.Header = Localizable.Controls.DailyScheduleControl_groupBox1_Text;
            label1.Content = Localizable.Controls.DailyScheduleControl_label1_Text;
            rbEveryNDays.Content = Localizable.Controls.DailyScheduleControl_rbEveryNDays_Text;
            rbWeekdays.Content = Localizable.Controls.DailyScheduleControl_rbWeekdays_Text;
            rbEveryDay.Content = Localizable.Controls.DailyScheduleControl_rbEveryDay_Text;
            label3.Content = Localizable.Controls.DailyScheduleControl_label3_Text;

            label2.Content = Localizable.Controls.DailyScheduleControl_label2_Text;
            groupBox1.Header = Localizable.Controls.DailyScheduleControl_groupBox1_Text;
            label1.Content = Localizable.Controls.DailyScheduleControl_label1_Text;
            rbEveryNDays.Content = Localizable.Controls.DailyScheduleControl_rbEveryNDays_Text;
            rbWeekdays.Content = Localizable.Controls.DailyScheduleControl_rbWeekdays_Text;
            rbEveryDay.Content = Localizable.Controls.DailyScheduleControl_rbEveryDay_Text;
            label3.Content = Localizable.Controls.DailyScheduleControl_label3_Text;

            // The time picker's display format also comes from the localized resources.
            dtpStartTime.Format = Localizable.Controls.DailyScheduleControl_dtpStartTime_CustomFormatWPF;
        }
    }
}
