/*
 * Edits a weekly schedule through a start-time picker and seven day check boxes. The Schedule
 * setter copies the schedule into the controls through UpdateControls. The change handlers are
 * attached on Loaded and removed on Unloaded, and they write each edit straight back into that
 * same schedule object. Every day box routes through DayChecked, which keeps DaysToPerform free of
 * duplicates. The start time is shown in local time and stored as universal time.
 */
using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.UserInterface.WPF;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Interaction logic for WeeklyScheduleControlWPF.xaml
    /// </summary>
    public partial class WeeklyScheduleControlWPF : IScheduleControl
    {
        /// <summary>
        /// A default instance gives the handlers a schedule to edit before the setter is first
        /// called; the setter replaces it.
        /// </summary>
        private WeeklySchedule _Schedule = new WeeklySchedule();

        public WeeklyScheduleControlWPF()
        {
            InitializeComponent();
            Loaded += WeeklyScheduleControlWPF_Loaded;
            Unloaded += WeeklyScheduleControlWPF_Unloaded;
        }


        /// <summary>
        /// Handlers are live only while the control is loaded, so an unloaded control holding a
        /// schedule never edits it.
        /// </summary>
        private void WeeklyScheduleControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            AddDelegates();
        }

        private void WeeklyScheduleControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveDelegates();
        }

        /// <summary>
        /// Checked and Unchecked of a box share one handler, which reads IsChecked to decide
        /// whether to add or remove the day. The picker's ValueChanged is wired to
        /// dtpStartTime_TextChanged, the handler that converts to universal time.
        /// </summary>
        private void AddDelegates()
        {
            dtpStartTime.ValueChanged += dtpStartTime_TextChanged;
            cbMonday.Checked += cbMonday_CheckedChanged;
            cbMonday.Unchecked += cbMonday_CheckedChanged;
            cbTuesday.Checked += cbTuesday_CheckedChanged;
            cbTuesday.Unchecked += cbTuesday_CheckedChanged;
            cbWednesday.Checked += cbWednesday_CheckedChanged;
            cbWednesday.Unchecked += cbWednesday_CheckedChanged;
            cbThursday.Checked += cbThursday_CheckedChanged;
            cbThursday.Unchecked += cbThursday_CheckedChanged;
            cbFriday.Checked += cbFriday_CheckedChanged;
            cbFriday.Unchecked += cbFriday_CheckedChanged;
            cbSaturday.Checked += cbSaturday_CheckedChanged;
            cbSaturday.Unchecked += cbSaturday_CheckedChanged;
            cbSunday.Checked += cbSunday_CheckedChanged;
            cbSunday.Unchecked += cbSunday_CheckedChanged;
        }

        /// <summary>
        /// Must mirror AddDelegates exactly; otherwise a reload after an unload would attach a
        /// second copy of a handler, and it would run twice per change.
        /// </summary>
        private void RemoveDelegates()
        {
            dtpStartTime.ValueChanged -= dtpStartTime_TextChanged;
            cbMonday.Checked -= cbMonday_CheckedChanged;
            cbMonday.Unchecked -= cbMonday_CheckedChanged;
            cbTuesday.Checked -= cbTuesday_CheckedChanged;
            cbTuesday.Unchecked -= cbTuesday_CheckedChanged;
            cbWednesday.Checked -= cbWednesday_CheckedChanged;
            cbWednesday.Unchecked -= cbWednesday_CheckedChanged;
            cbThursday.Checked -= cbThursday_CheckedChanged;
            cbThursday.Unchecked -= cbThursday_CheckedChanged;
            cbFriday.Checked -= cbFriday_CheckedChanged;
            cbFriday.Unchecked -= cbFriday_CheckedChanged;
            cbSaturday.Checked -= cbSaturday_CheckedChanged;
            cbSaturday.Unchecked -= cbSaturday_CheckedChanged;
            cbSunday.Checked -= cbSunday_CheckedChanged;
            cbSunday.Unchecked -= cbSunday_CheckedChanged;
        }

        public Schedule Schedule
        {
            get { return _Schedule; }
            set
            {
                // Requires a WeeklySchedule; another Schedule subtype throws InvalidCastException.
                // While the control is loaded, the assignments in UpdateControls raise the change
                // handlers, which write the same values back into the new schedule.
                _Schedule = (WeeklySchedule)value;
                UpdateControls(_Schedule);
            }
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void cbMonday_CheckedChanged(object sender, EventArgs e)
        {
            // An indeterminate (null) IsChecked counts as unchecked.
            DayChecked(cbMonday.IsChecked ?? false, DayOfWeek.Monday);
        }

        /// <summary>
        /// Adds or removes one day in DaysToPerform. The Contains checks make both directions
        /// idempotent: checking Monday twice leaves a single Monday entry, and unchecking a day
        /// that is absent does nothing.
        /// </summary>
        private void DayChecked(bool isChecked, DayOfWeek day)
        {
            if (isChecked)
            {
                if (!_Schedule.DaysToPerform.Contains(day))
                    _Schedule.DaysToPerform.Add(day);
            }
            else
            {
                if (_Schedule.DaysToPerform.Contains(day))
                    _Schedule.DaysToPerform.Remove(day);
            }
        }

        private void UpdateControls(WeeklySchedule schedule)
        {

            // StartTime is stored in universal time and shown as local wall-clock time; .DateTime
            // drops the offset, which the picker cannot hold.
            dtpStartTime.Value = schedule.StartTime.ToLocalTime().DateTime;
            // Each box shows only whether its day is in DaysToPerform, so any day missing from the
            // list is unchecked.
            cbMonday.IsChecked = schedule.DaysToPerform.Contains(DayOfWeek.Monday);
            cbTuesday.IsChecked = schedule.DaysToPerform.Contains(DayOfWeek.Tuesday);
            cbWednesday.IsChecked = schedule.DaysToPerform.Contains(DayOfWeek.Wednesday);
            cbThursday.IsChecked = schedule.DaysToPerform.Contains(DayOfWeek.Thursday);
            cbFriday.IsChecked = schedule.DaysToPerform.Contains(DayOfWeek.Friday);
            cbSaturday.IsChecked = schedule.DaysToPerform.Contains(DayOfWeek.Saturday);
            cbSunday.IsChecked = schedule.DaysToPerform.Contains(DayOfWeek.Sunday);
        }

        private void cbTuesday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbTuesday.IsChecked ?? false, DayOfWeek.Tuesday);
        }

        private void cbWednesday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbWednesday.IsChecked ?? false, DayOfWeek.Wednesday);
        }

        private void cbThursday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbThursday.IsChecked ?? false, DayOfWeek.Thursday);
        }

        private void cbFriday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbFriday.IsChecked ?? false, DayOfWeek.Friday);
        }

        private void cbSaturday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbSaturday.IsChecked ?? false, DayOfWeek.Saturday);
        }

        private void cbSunday_CheckedChanged(object sender, EventArgs e)
        {
            DayChecked(cbSunday.IsChecked ?? false, DayOfWeek.Sunday);
        }

        private void dtpStartTime_ValueChanged(object sender, EventArgs e)
        {
            _Schedule.StartTime = dtpStartTime.Value.GetValueOrDefault();
        }

        private void dtpStartTime_TextChanged(object sender, System.EventArgs e)
        {
            // A cleared picker gives default(DateTime) through GetValueOrDefault, which is then
            // converted to universal time and stored.
            _Schedule.StartTime = dtpStartTime.Value.GetValueOrDefault().ToUniversalTime();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label2.Content = Localizable.Controls.WeeklyScheduleControl_label2_Text;
            groupBox1.Header = Localizable.Controls.WeeklyScheduleControl_groupBox1_Text;
            cbSunday.Content = Localizable.Controls.WeeklyScheduleControl_cbSunday_Text;
            cbSaturday.Content = Localizable.Controls.WeeklyScheduleControl_cbSaturday_Text;
            cbFriday.Content = Localizable.Controls.WeeklyScheduleControl_cbFriday_Text;
            cbThursday.Content = Localizable.Controls.WeeklyScheduleControl_cbThursday_Text;
            cbWednesday.Content = Localizable.Controls.WeeklyScheduleControl_cbWednesday_Text;
            cbTuesday.Content = Localizable.Controls.WeeklyScheduleControl_cbTuesday_Text;
            cbMonday.Content = Localizable.Controls.WeeklyScheduleControl_cbMonday_Text;
            // The picker's display format also comes from localized resources, so the time layout
            // can differ by culture.
            dtpStartTime.Format = Localizable.Controls.WeeklyScheduleControl_dtpStartTime_CustomFormatWPF;
            label2.Content = Localizable.Controls.WeeklyScheduleControl_label2_Text;
            groupBox1.Header = Localizable.Controls.WeeklyScheduleControl_groupBox1_Text;
            cbSunday.Content = Localizable.Controls.WeeklyScheduleControl_cbSunday_Text;
            cbSaturday.Content = Localizable.Controls.WeeklyScheduleControl_cbSaturday_Text;
            cbFriday.Content = Localizable.Controls.WeeklyScheduleControl_cbFriday_Text;
            cbThursday.Content = Localizable.Controls.WeeklyScheduleControl_cbThursday_Text;
            cbWednesday.Content = Localizable.Controls.WeeklyScheduleControl_cbWednesday_Text;
            cbTuesday.Content = Localizable.Controls.WeeklyScheduleControl_cbTuesday_Text;
            cbMonday.Content = Localizable.Controls.WeeklyScheduleControl_cbMonday_Text;
        }
    }
}
