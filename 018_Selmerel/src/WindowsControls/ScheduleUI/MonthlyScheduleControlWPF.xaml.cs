/*
 * Edits a MonthlySchedule through a WPF form with a start-time picker, a choice between a fixed
 * day of the month and a weekday of the month, and twelve month check boxes. Assigning Schedule
 * pushes the model into the controls through UpdateControls. While the control is loaded, control
 * events write each edit straight back into the schedule's MonthlyScheduleBase. Switching radio
 * buttons replaces MonthlyScheduleBase with a MonthlyScheduleDayOfMonth or
 * MonthlyScheduleWeekdayOfMonth built from the current one, then reassigns Schedule to refresh the
 * form. Month boxes map to the numbers 1 to 12 held in MonthsToPerform.
 */
#region Imports

using System.Windows;
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.UserInterface;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using QuaneniaSoftware.Windows.Controls.Editors;

#endregion

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Summary description for MonthlyScheduleControl.
    /// </summary>
    public partial class MonthlyScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        #region Fields and Constructors

        /// <summary>
        /// The model that every handler edits in place. It starts as a new MonthlySchedule so the
        /// getter returns an object before any assignment.
        /// </summary>
        private MonthlySchedule _Schedule = new MonthlySchedule();       

        /// <summary>
        /// When DesignMode is set, construction stops after InitializeComponent, so the combos stay
        /// empty and no handlers are wired. Otherwise the combos are filled here, before any
        /// Schedule is pushed, because UpdateControlForWeekdayOfMonth selects items by enum value
        /// and needs those items present.
        /// </summary>
        public MonthlyScheduleControlWPF()
        {
            InitializeComponent();

            if (DesignMode)
                return;

            FillWeekdayCombo();
            FillWeekdayOffset();

            Loaded += MonthlyScheduleControlWPF_Loaded;
            Unloaded += MonthlyScheduleControlWPF_Unloaded;
        }

        /// <summary>
        /// Attaches the edit handlers only once the control is loaded, so values pushed through the
        /// Schedule setter before then update the controls without echoing back into the model.
        /// Checked and Unchecked go to the same handler for each box and radio button, and each
        /// handler reads IsChecked itself. The picker's ValueChanged is routed to
        /// dtpStartTime_TextChanged.
        /// </summary>
        private void MonthlyScheduleControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            dtpStartTime.ValueChanged += dtpStartTime_TextChanged;
            nudDayOfMonth.ValueChanged += nudDayOfMonth_ValueChanged;
            cbWeekdayOffset.SelectionChanged += cbWeekdayOffset_SelectedIndexChanged;
            cbWeekday.SelectionChanged += cbWeekday_SelectedIndexChanged;
            rbDay.Checked += rbDay_CheckedChanged;
            rbDay.Unchecked += rbDay_CheckedChanged;
            rbWeekdayOfMonth.Checked += rbWeekdayOfMonth_CheckedChanged;
            rbWeekdayOfMonth.Unchecked += rbWeekdayOfMonth_CheckedChanged;
            cbJan.Checked += cbJan_CheckedChanged;
            cbJan.Unchecked += cbJan_CheckedChanged;
            cbFeb.Checked += cbFeb_CheckedChanged;
            cbFeb.Unchecked += cbFeb_CheckedChanged;
            cbMar.Checked += cbMar_CheckedChanged;
            cbMar.Unchecked += cbMar_CheckedChanged;
            cbApr.Checked += cbApr_CheckedChanged;
            cbApr.Unchecked += cbApr_CheckedChanged;
            cbMay.Checked += cbMay_CheckedChanged;
            cbMay.Unchecked += cbMay_CheckedChanged;
            cbJun.Checked += cbJun_CheckedChanged;
            cbJun.Unchecked += cbJun_CheckedChanged;
            cbJul.Checked += cbJul_CheckedChanged;
            cbJul.Unchecked += cbJul_CheckedChanged;
            cbAug.Checked += cbAug_CheckedChanged;
            cbAug.Unchecked += cbAug_CheckedChanged;
            cbSep.Checked += cbSep_CheckedChanged;
            cbSep.Unchecked += cbSep_CheckedChanged;
            cbOct.Checked += cbOct_CheckedChanged;
            cbOct.Unchecked += cbOct_CheckedChanged;
            cbNov.Checked += cbNov_CheckedChanged;
            cbNov.Unchecked += cbNov_CheckedChanged;
            cbDec.Checked += cbDec_CheckedChanged;
            cbDec.Unchecked += cbDec_CheckedChanged;
        }

        /// <summary>
        /// Detaches the picker, number box, both combo and all twelve month box handlers, pairing
        /// each removal with an attachment made in Loaded.
        /// </summary>
        private void MonthlyScheduleControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            dtpStartTime.ValueChanged -= dtpStartTime_TextChanged;
            nudDayOfMonth.ValueChanged -= nudDayOfMonth_ValueChanged;
            cbWeekdayOffset.SelectionChanged -= cbWeekdayOffset_SelectedIndexChanged;
            cbWeekday.SelectionChanged -= cbWeekday_SelectedIndexChanged;

            cbJan.Checked -= cbJan_CheckedChanged;
            cbJan.Unchecked -= cbJan_CheckedChanged;
            cbFeb.Checked -= cbFeb_CheckedChanged;
            cbFeb.Unchecked -= cbFeb_CheckedChanged;
            cbMar.Checked -= cbMar_CheckedChanged;
            cbMar.Unchecked -= cbMar_CheckedChanged;
            cbApr.Checked -= cbApr_CheckedChanged;
            cbApr.Unchecked -= cbApr_CheckedChanged;
            cbMay.Checked -= cbMay_CheckedChanged;
            cbMay.Unchecked -= cbMay_CheckedChanged;
            cbJun.Checked -= cbJun_CheckedChanged;
            cbJun.Unchecked -= cbJun_CheckedChanged;
            cbJul.Checked -= cbJul_CheckedChanged;
            cbJul.Unchecked -= cbJul_CheckedChanged;
            cbAug.Checked -= cbAug_CheckedChanged;
            cbAug.Unchecked -= cbAug_CheckedChanged;
            cbSep.Checked -= cbSep_CheckedChanged;
            cbSep.Unchecked -= cbSep_CheckedChanged;
            cbOct.Checked -= cbOct_CheckedChanged;
            cbOct.Unchecked -= cbOct_CheckedChanged;
            cbNov.Checked -= cbNov_CheckedChanged;
            cbNov.Unchecked -= cbNov_CheckedChanged;
            cbDec.Checked -= cbDec_CheckedChanged;
            cbDec.Unchecked -= cbDec_CheckedChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter requires a MonthlySchedule, and any other Schedule subtype fails the cast
        /// with InvalidCastException. After storing the value, the setter refreshes the controls
        /// from MonthlyScheduleBase. While handlers are attached, each control change raised by
        /// that refresh writes the same value back into the model.
        /// </summary>
        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                _Schedule = (MonthlySchedule)value;
                UpdateControls(_Schedule.MonthlyScheduleBase);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds each DayOfWeek value as a boxed enum item, so SelectedItem can later be matched
        /// against a DayOfWeek and its ToString gives the name that Enum.Parse reads back.
        /// </summary>
        private void FillWeekdayCombo()
        {
            cbWeekday.Items.Clear();
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                cbWeekday.Items.Add(day);
        }

        /// <summary>
        /// Same pattern for the WeekOfMonth values in the offset combo.
        /// </summary>
        private void FillWeekdayOffset()
        {
            cbWeekdayOffset.Items.Clear();
            foreach (WeekOfMonth day in Enum.GetValues(typeof(WeekOfMonth)))
                cbWeekdayOffset.Items.Add(day);
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The picker shows StartTime converted to local time. Only the controls for the matching
        /// subtype are touched. A base of neither subtype leaves the radio buttons, combos and
        /// number box as they were, but the time and months are still refreshed.
        /// </summary>
        private void UpdateControls(MonthlyScheduleBase monthlySchedule)
        {
            dtpStartTime.Value = monthlySchedule.StartTime.ToLocalTime().DateTime;

            if (monthlySchedule is MonthlyScheduleDayOfMonth monthlyScheduleDayOfMonth)
            {
                UpdateControlsForDayOfMonth(monthlyScheduleDayOfMonth);
            }
            else if (monthlySchedule is MonthlyScheduleWeekdayOfMonth monthlyScheduleWeekdayOfMonth)
            {
                UpdateControlForWeekdayOfMonth(monthlyScheduleWeekdayOfMonth);
            }

            UpdateMonthCheckBoxes(monthlySchedule);
        }

        /// <summary>
        /// Enables the weekday pair and disables the day number. Setting SelectedItem to an enum
        /// value selects the equal item added by the fill methods. With handlers attached, the
        /// resulting SelectionChanged parses the name back into the same object.
        /// </summary>
        private void UpdateControlForWeekdayOfMonth(MonthlyScheduleWeekdayOfMonth monthlyScheduleWeekdayOfMonth)
        {
            rbWeekdayOfMonth.IsChecked = true;
            cbWeekdayOffset.IsEnabled = true;
            cbWeekday.IsEnabled = true;
            nudDayOfMonth.IsEnabled = false;
            cbWeekday.SelectedItem = monthlyScheduleWeekdayOfMonth.Weekday;
            cbWeekdayOffset.SelectedItem = monthlyScheduleWeekdayOfMonth.WeekOffset;
        }

        /// <summary>
        /// Mirror of the weekday case: enables only the day number and shows DayOfMonth.
        /// </summary>
        private void UpdateControlsForDayOfMonth(MonthlyScheduleDayOfMonth monthlyScheduleDayOfMonth)
        {
            rbDay.IsChecked = true;
            cbWeekdayOffset.IsEnabled = false;
            cbWeekday.IsEnabled = false;
            nudDayOfMonth.IsEnabled = true;
            nudDayOfMonth.Value = monthlyScheduleDayOfMonth.DayOfMonth;
        }

        /// <summary>
        /// Checks exactly the boxes whose month number is in MonthsToPerform; for example, {3, 6}
        /// leaves only cbMar and cbJun checked. Numbers outside 1 to 12 have no box and are not
        /// shown. Echoed Checked and Unchecked events reach ProcessMonthCheckBox, where the
        /// Contains tests make them no-ops.
        /// </summary>
        private void UpdateMonthCheckBoxes(MonthlyScheduleBase monthlySchedule)
        {
            for (int month = 1; month <= 12; month++)
            {
                CheckBox cb = GetCheckBoxForMonth(month);
                cb.IsChecked = monthlySchedule.MonthsToPerform.Contains(month);
            }
        }

        /// <summary>
        /// Matches by reference against the twelve boxes, from cbJan giving 1 through cbDec giving
        /// 12. Any other box shows an error naming the control and returns -1.
        /// </summary>
        private int GetMonthForCheckBox(CheckBox control)
        {
            if (control == cbJan) return 1;
            if (control == cbFeb) return 2;
            if (control == cbMar) return 3;
            if (control == cbApr) return 4;
            if (control == cbMay) return 5;
            if (control == cbJun) return 6;
            if (control == cbJul) return 7;
            if (control == cbAug) return 8;
            if (control == cbSep) return 9;
            if (control == cbOct) return 10;
            if (control == cbNov) return 11;
            if (control == cbDec) return 12;

            InfoBoxWPF.ShowError(string.Format(Messages.InvalidCheckBoxControlP0.Text, control.Name));
            return -1;
        }

        /// <summary>
        /// Inverse of GetMonthForCheckBox. A number outside 1 to 12 shows an error and returns
        /// null.
        /// </summary>
        private CheckBox GetCheckBoxForMonth(int month)
        {
            switch (month)
            {
                case 1: return cbJan;
                case 2: return cbFeb;
                case 3: return cbMar;
                case 4: return cbApr;
                case 5: return cbMay;
                case 6: return cbJun;
                case 7: return cbJul;
                case 8: return cbAug;
                case 9: return cbSep;
                case 10: return cbOct;
                case 11: return cbNov;
                case 12: return cbDec;
                default:
                    InfoBoxWPF.ShowError(string.Format(Messages.InvalidMonthP0.Text, month));
                    return null;
            }
        }

        /// <summary>
        /// Adds the box's month when it is checked and removes it otherwise. The Contains tests
        /// keep duplicates out of the collection and make removing an absent month do nothing. A
        /// null IsChecked counts as unchecked. Example: with {1}, checking cbApr gives {1, 4}, and
        /// unchecking it again gives {1}.
        /// </summary>
        private void ProcessMonthCheckBox(CheckBox box)
        {
            int month = GetMonthForCheckBox(box);

            if (box.IsChecked ?? false)
            {
                if (!_Schedule.MonthlyScheduleBase.MonthsToPerform.Contains(month))
                    _Schedule.MonthlyScheduleBase.MonthsToPerform.Add(month);
            }
            else
            {
                if (_Schedule.MonthlyScheduleBase.MonthsToPerform.Contains(month))
                    _Schedule.MonthlyScheduleBase.MonthsToPerform.Remove(month);
            }
        }

        #endregion

        # region Control Events

        /// <summary>
        /// Acts only when the button becomes checked, since Unchecked also lands here. It replaces
        /// the base with a MonthlyScheduleWeekdayOfMonth constructed from the current one, then
        /// reassigns Schedule to refresh the form. That nested refresh finds the button already
        /// checked, so no second Checked event fires. The explicit call then copies the shown
        /// offset into the new object, and the null test avoids calling ToString on an empty
        /// selection.
        /// </summary>
        private void rbWeekdayOfMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (rbWeekdayOfMonth.IsChecked ?? false)
            {
                _Schedule.MonthlyScheduleBase = new MonthlyScheduleWeekdayOfMonth(_Schedule.MonthlyScheduleBase);
                Schedule = _Schedule;

                if (cbWeekdayOffset.SelectedItem != null)
                    cbWeekdayOffset_SelectedIndexChanged(cbWeekdayOffset, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes only when the base is the weekday kind. The selected enum is turned into its name
        /// and parsed back with Enum.Parse.
        /// </summary>
        private void cbWeekdayOffset_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Schedule.MonthlyScheduleBase is MonthlyScheduleWeekdayOfMonth wdom)
                wdom.WeekOffset = (WeekOfMonth)Enum.Parse(typeof(WeekOfMonth), cbWeekdayOffset.SelectedItem.ToString());
        }

        /// <summary>
        /// Same name round trip for the weekday combo, again writing only to a weekday-of-month
        /// base.
        /// </summary>
        private void cbWeekday_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Schedule.MonthlyScheduleBase is MonthlyScheduleWeekdayOfMonth wdom)
                wdom.Weekday = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), cbWeekday.SelectedItem.ToString());
        }

        /// <summary>
        /// Writes only when the base is the day-of-month kind, casting the editor's nullable value
        /// to int.
        /// </summary>
        private void nudDayOfMonth_ValueChanged(object sender, EventArgs e)
        {
            // An empty box holds no value and is ignored.
            if (_Schedule.MonthlyScheduleBase is MonthlyScheduleDayOfMonth wdom && nudDayOfMonth.Value.HasValue)
                wdom.DayOfMonth = (int)nudDayOfMonth.Value.Value;
        }

        private void dtpStartTime_ValueChanged(object sender, EventArgs e)
        {
            _Schedule.MonthlyScheduleBase.StartTime = dtpStartTime.Value.GetValueOrDefault();
        }

        /// <summary>
        /// Attached to the picker's ValueChanged in Loaded. Stores the picker's local wall-clock
        /// value as StartTime, the reverse of the local-time conversion in UpdateControls. An empty
        /// picker gives DateTime's default value.
        /// </summary>
        private void dtpStartTime_TextChanged(object sender, EventArgs e)
        {
            _Schedule.MonthlyScheduleBase.StartTime = dtpStartTime.Value.GetValueOrDefault();
        }

        /// <summary>
        /// Day-of-month counterpart of rbWeekdayOfMonth_CheckedChanged. Only when the button
        /// becomes checked, it rebuilds the base as a MonthlyScheduleDayOfMonth from the current
        /// one and reassigns Schedule, so the day number is enabled and filled.
        /// </summary>
        private void rbDay_CheckedChanged(object sender, EventArgs e)
        {
            if (rbDay.IsChecked ?? false)
            {
                _Schedule.MonthlyScheduleBase = new MonthlyScheduleDayOfMonth(_Schedule.MonthlyScheduleBase);
                Schedule = _Schedule;
            }
        }

        /// <summary>
        /// Each month handler passes its own box rather than sender, so ProcessMonthCheckBox always
        /// receives one of the twelve known boxes.
        /// </summary>
        private void cbJan_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbJan);
        }

        private void cbFeb_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbFeb);
        }

        private void cbMar_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbMar);
        }

        private void cbApr_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbApr);
        }

        private void cbMay_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbMay);
        }

        private void cbJun_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbJun);
        }

        private void cbJul_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbJul);
        }

        private void cbAug_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbAug);
        }

        private void cbSep_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbSep);
        }

        private void cbOct_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbOct);
        }

        private void cbNov_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbNov);
        }

        private void cbDec_CheckedChanged(object sender, EventArgs e)
        {
            ProcessMonthCheckBox(cbDec);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs the base localization first, then sets the label, radio button and month box
        /// captions and the picker's display format from the localized resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label2.Content = Localizable.Controls.MonthlyScheduleControl_label2_Text;
            cbDec.Content = Localizable.Controls.MonthlyScheduleControl_cbDec_Text;
            cbNov.Content = Localizable.Controls.MonthlyScheduleControl_cbNov_Text;
            cbOct.Content = Localizable.Controls.MonthlyScheduleControl_cbOct_Text;
            cbSep.Content = Localizable.Controls.MonthlyScheduleControl_cbSep_Text;
            cbAug.Content = Localizable.Controls.MonthlyScheduleControl_cbAug_Text;
            cbJul.Content = Localizable.Controls.MonthlyScheduleControl_cbJul_Text;
            cbJun.Content = Localizable.Controls.MonthlyScheduleControl_cbJun_Text;
            cbMay.Content = Localizable.Controls.MonthlyScheduleControl_cbMay_Text;
            cbApr.Content = Localizable.Controls.MonthlyScheduleControl_cbApr_Text;
            cbMar.Content = Localizable.Controls.MonthlyScheduleControl_cbMar_Text;
            cbFeb.Content = Localizable.Controls.MonthlyScheduleControl_cbFeb_Text;
            cbJan.Content = Localizable.Controls.MonthlyScheduleControl_cbJan_Text;
            label1.Content = Localizable.Controls.MonthlyScheduleControl_label1_Text;
            rbWeekdayOfMonth.Content = Localizable.Controls.MonthlyScheduleControl_rbWeekdayOfMonth_Text;
            rbDay.Content = Localizable.Controls.MonthlyScheduleControl_rbDay_Text;
            dtpStartTime.Format = Localizable.Controls.MonthlyScheduleControl_dtpStartTime_CustomFormatWPF;
        }

        #endregion
    }
}
