/*
 * Edits a WeeklySchedule through a time picker for the start time and seven check boxes for the
 * days it runs. Setting Schedule pushes its values into the controls through UpdateControls. After
 * that, every change in a control is written straight into the same schedule object, with the
 * chosen days kept in DaysToPerform. The picker is handled on both ValueChanged and TextChanged,
 * and each handler copies the picker value into StartTime.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class WeeklyScheduleControl : BaseUserControl, IScheduleControl
    {
        #region Fields

        /// <summary>
        /// Starts as an empty schedule, so the handlers have a target before any schedule is
        /// assigned.
        /// </summary>
        private WeeklySchedule _Schedule = new WeeklySchedule();
        #endregion

        #region Constructors

        public WeeklyScheduleControl()
        {
            InitializeComponent();

            dtpStartTime.TextChanged += dtpStartTime_TextChanged;
        }
        #endregion

        #region IScheduleControl Implementation

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // Any other Schedule subtype fails this cast with InvalidCastException.
                _Schedule = (WeeklySchedule)value;
                UpdateControls(_Schedule);
            }
        }
        #endregion

        #region Methods

        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        private void cbMonday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbMonday.Checked, DayOfWeek.Monday);
        }

        /// <summary>
        /// Adds or removes one day while keeping DaysToPerform free of duplicates: checking Monday
        /// when it is already present leaves a single Monday entry, and unchecking an absent day
        /// changes nothing.
        /// </summary>
        private void DayChecked(bool isChecked, DayOfWeek day)
        {
            if (isChecked)
            {
                if (!_Schedule.DaysToPerform.Contains(day))
                {
                    _Schedule.DaysToPerform.Add(day);
                }
            }
            else
            {
                if (_Schedule.DaysToPerform.Contains(day))
                {
                    _Schedule.DaysToPerform.Remove(day);
                }
            }
        }

        private void UpdateControls(WeeklySchedule schedule)
        {
            // Only a start time strictly inside the picker's range is shown; otherwise the picker
            // keeps its current value, since an out-of-range Value would throw
            // ArgumentOutOfRangeException.
            if (schedule.StartTime > dtpStartTime.MinDate && schedule.StartTime < dtpStartTime.MaxDate)
                dtpStartTime.Value = schedule.StartTime.LocalDateTime;

            // A box whose state actually changes raises its CheckedChanged handler, which calls
            // DayChecked with a value that already matches the schedule, so the set is left as it
            // was.
            cbMonday.Checked = schedule.DaysToPerform.Contains(DayOfWeek.Monday);
            cbTuesday.Checked = schedule.DaysToPerform.Contains(DayOfWeek.Tuesday);
            cbWednesday.Checked = schedule.DaysToPerform.Contains(DayOfWeek.Wednesday);
            cbThursday.Checked = schedule.DaysToPerform.Contains(DayOfWeek.Thursday);
            cbFriday.Checked = schedule.DaysToPerform.Contains(DayOfWeek.Friday);
            cbSaturday.Checked = schedule.DaysToPerform.Contains(DayOfWeek.Saturday);
            cbSunday.Checked = schedule.DaysToPerform.Contains(DayOfWeek.Sunday);
        }

        private void cbTuesday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbTuesday.Checked, DayOfWeek.Tuesday);
        }

        private void cbWednesday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbWednesday.Checked, DayOfWeek.Wednesday);
        }

        private void cbThursday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbThursday.Checked, DayOfWeek.Thursday);
        }

        private void cbFriday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbFriday.Checked, DayOfWeek.Friday);
        }

        private void cbSaturday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbSaturday.Checked, DayOfWeek.Saturday);
        }

        private void cbSunday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbSunday.Checked, DayOfWeek.Sunday);
        }

        private void dtpStartTime_ValueChanged(object sender, EventArgs e)
        {
            // Also runs when UpdateControls sets the picker, writing the shown value back into
            // StartTime.
            _Schedule.StartTime = dtpStartTime.Value;
        }

        private void dtpStartTime_TextChanged(object sender, EventArgs e)
        {
            _Schedule.StartTime = dtpStartTime.Value;
        }
        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Replaces the designer's time format and texts with localized ones, after the base
            // class has localized its own strings.
            dtpStartTime.CustomFormat = Localizable.Controls.WeeklyScheduleControl_dtpStartTime_CustomFormat;
            label2.Text = Localizable.Controls.WeeklyScheduleControl_label2_Text;
            groupBox1.Text = Localizable.Controls.WeeklyScheduleControl_groupBox1_Text;
            cbSunday.Text = Localizable.Controls.WeeklyScheduleControl_cbSunday_Text;
            cbSaturday.Text = Localizable.Controls.WeeklyScheduleControl_cbSaturday_Text;
            cbFriday.Text = Localizable.Controls.WeeklyScheduleControl_cbFriday_Text;
            cbThursday.Text = Localizable.Controls.WeeklyScheduleControl_cbThursday_Text;
            cbWednesday.Text = Localizable.Controls.WeeklyScheduleControl_cbWednesday_Text;
            cbTuesday.Text = Localizable.Controls.WeeklyScheduleControl_cbTuesday_Text;
            cbMonday.Text = Localizable.Controls.WeeklyScheduleControl_cbMonday_Text;
        }
    }
}
