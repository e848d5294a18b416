using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Edits an hourly schedule: every hour or only within an hour range, once an hour at a start
    /// minute or several times at an interval. Same rules as the WinForms HourlyScheduleControl.
    /// </summary>
    public class HourlyScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        private readonly GroupBox groupBoxScope = new GroupBox { Margin = new Thickness(4) };
        private readonly GroupBox groupBoxFrequency = new GroupBox { Margin = new Thickness(4) };
        private readonly RadioButton radioButtonEveryHour = new RadioButton { GroupName = "Scope", Margin = new Thickness(4) };
        private readonly RadioButton radioButtonOnlyInRange = new RadioButton { GroupName = "Scope", Margin = new Thickness(4) };
        private readonly SelmerelNumericBox numericUpDownFromHour = new SelmerelNumericBox { Minimum = 0, Maximum = 23, MinWidth = 60, Margin = new Thickness(4) };
        private readonly Label labelTo = new Label();
        private readonly SelmerelNumericBox numericUpDownToHours = new SelmerelNumericBox { Minimum = 0, Maximum = 24, MinWidth = 60, Margin = new Thickness(4) };
        private readonly RadioButton radioButtonOnce = new RadioButton { GroupName = "Frequency", Margin = new Thickness(4) };
        private readonly Label label2 = new Label();
        private readonly ComboBox comboBoxStartMinute = new ComboBox { MinWidth = 60, Margin = new Thickness(4) };
        private readonly RadioButton radioButtonMultiple = new RadioButton { GroupName = "Frequency", Margin = new Thickness(4) };
        private readonly SelmerelNumericBox numericUpDownInterval = new SelmerelNumericBox { Minimum = 0, Maximum = 59, MinWidth = 60, Margin = new Thickness(4) };
        private readonly Label label3 = new Label();
        private bool _ModifiedByRefresh;
        private HourlySchedule _Schedule = new HourlySchedule();

        public HourlyScheduleControlWPF()
        {
            var range = Row(radioButtonOnlyInRange, numericUpDownFromHour, labelTo, numericUpDownToHours);
            var scope = new StackPanel();
            scope.Children.Add(radioButtonEveryHour);
            scope.Children.Add(range);
            groupBoxScope.Content = scope;

            var frequency = new StackPanel();
            frequency.Children.Add(Row(radioButtonOnce, label2, comboBoxStartMinute));
            frequency.Children.Add(Row(radioButtonMultiple, numericUpDownInterval, label3));
            groupBoxFrequency.Content = frequency;

            var panel = new StackPanel();
            panel.Children.Add(groupBoxScope);
            panel.Children.Add(groupBoxFrequency);
            Content = panel;

            foreach (var minute in new[] { "0", "15", "30", "45" })
                comboBoxStartMinute.Items.Add(minute);
            // A new control shows minute 0 until a schedule is assigned.
            comboBoxStartMinute.SelectedItem = "0";

            comboBoxStartMinute.SelectionChanged += (s, e) =>
            {
                if (_ModifiedByRefresh) return;
                _Schedule.StartMinute = Convert.ToInt32(comboBoxStartMinute.SelectedItem);
            };
            radioButtonEveryHour.Checked += (s, e) => HandleHourlyRunType();
            radioButtonOnlyInRange.Checked += (s, e) => HandleHourlyRunType();
            radioButtonOnce.Checked += (s, e) => HandleFrequency();
            radioButtonMultiple.Checked += (s, e) => HandleFrequency();
            numericUpDownFromHour.ValueChanged += (s, e) => UpdateValues();
            numericUpDownToHours.ValueChanged += (s, e) => UpdateValues();
            numericUpDownInterval.ValueChanged += (s, e) =>
            {
                if (_ModifiedByRefresh) return;
                _Schedule.IntervalMinutes = (int)(numericUpDownInterval.Value ?? 0);
            };
        }

        private static StackPanel Row(params UIElement[] elements)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var element in elements)
                row.Children.Add(element);
            return row;
        }

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // The cast throws InvalidCastException for any schedule that is not an
                // HourlySchedule.
                _Schedule = (HourlySchedule)value;
                RefreshView();
            }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            comboBoxStartMinute.SelectedItem = Convert.ToString(_Schedule.StartMinute);
            radioButtonEveryHour.IsChecked = _Schedule.HourlyRunType == HourlyRunType.EveryHour;
            radioButtonOnlyInRange.IsChecked = _Schedule.HourlyRunType == HourlyRunType.DuringSpecifiedTimeRange;

            numericUpDownFromHour.IsEnabled = numericUpDownToHours.IsEnabled =
                _Schedule.HourlyRunType == HourlyRunType.DuringSpecifiedTimeRange;
            numericUpDownFromHour.Value = _Schedule.RangeStartHour;
            numericUpDownToHours.Value = _Schedule.RangeEndHour;

            radioButtonOnce.IsChecked = _Schedule.RunPerHourType == RunPerHourType.Once;
            radioButtonMultiple.IsChecked = _Schedule.RunPerHourType == RunPerHourType.EveryNMinute;

            comboBoxStartMinute.IsEnabled = radioButtonOnce.IsChecked == true;
            numericUpDownInterval.IsEnabled = radioButtonMultiple.IsChecked == true;
            numericUpDownInterval.Value = _Schedule.IntervalMinutes;
            _ModifiedByRefresh = false;
        }

        private void HandleHourlyRunType()
        {
            if (_ModifiedByRefresh) return;

            _Schedule.HourlyRunType = radioButtonEveryHour.IsChecked == true ?
                HourlyRunType.EveryHour :
                HourlyRunType.DuringSpecifiedTimeRange;

            numericUpDownFromHour.IsEnabled = numericUpDownToHours.IsEnabled =
                _Schedule.HourlyRunType == HourlyRunType.DuringSpecifiedTimeRange;
        }

        private void HandleFrequency()
        {
            if (_ModifiedByRefresh) return;

            _Schedule.RunPerHourType = radioButtonOnce.IsChecked == true ? RunPerHourType.Once : RunPerHourType.EveryNMinute;

            comboBoxStartMinute.IsEnabled = radioButtonOnce.IsChecked == true;
            numericUpDownInterval.IsEnabled = radioButtonMultiple.IsChecked == true;
        }

        private void UpdateValues()
        {
            if (_ModifiedByRefresh) return;

            // Adding the hours to midnight wraps them into 0-23, so the "to" box's maximum of 24
            // is stored as 0.
            _Schedule.RangeEndHour = DateTime.Today.AddHours((int)(numericUpDownToHours.Value ?? 0)).Hour;
            _Schedule.RangeStartHour = DateTime.Today.AddHours((int)(numericUpDownFromHour.Value ?? 0)).Hour;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            radioButtonEveryHour.Content = Localizable.Controls.HourlyScheduleControl_radioButtonEveryHour_Text;
            radioButtonOnlyInRange.Content = Localizable.Controls.HourlyScheduleControl_radioButtonOnlyInRange_Text;
            labelTo.Content = Localizable.Controls.HourlyScheduleControl_labelTo_Text;
            groupBoxScope.Header = Localizable.Controls.HourlyScheduleControl_groupBoxScope_Text;
            groupBoxFrequency.Header = Localizable.Controls.HourlyScheduleControl_groupBoxFrequency_Text;
            label3.Content = Localizable.Controls.HourlyScheduleControl_label3_Text;
            radioButtonMultiple.Content = Localizable.Controls.HourlyScheduleControl_radioButtonMultiple_Text;
            radioButtonOnce.Content = Localizable.Controls.HourlyScheduleControl_radioButtonOnce_Text;
            label2.Content = Localizable.Controls.HourlyScheduleControl_label2_Text;
        }
    }
}
