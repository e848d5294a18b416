/*
 * Presents an hourly schedule as two groups of controls and keeps a HourlySchedule object in step
 * with them. Assigning Schedule pushes the object's values into the controls through
 * UpdateControls. Each control event then writes its own field straight back into the same object.
 * The shared _ModifiedByRefresh flag makes every handler ignore the events that UpdateControls
 * itself raises, so a refresh never writes half-updated control state back into the schedule.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class HourlyScheduleControl : BaseUserControl, IScheduleControl
    {
        /// <summary>
        /// True only while UpdateControls runs. Handlers test it first and return, because setting
        /// Checked, Value or SelectedItem raises their change events.
        /// </summary>
        private bool _ModifiedByRefresh;

        /// <summary>
        /// Starts as a fresh HourlySchedule so the getter and handlers have an object to work on
        /// before any Schedule is assigned.
        /// </summary>
        private HourlySchedule _Schedule = new HourlySchedule();

        public HourlyScheduleControl()
        {

            InitializeComponent();
            if (DesignMode)
                return;
            // The combo is filled before the TextChanged hooks are attached. These hooks make
            // typing in the up-down boxes update the schedule as well as committed value changes.
            FillMinuteCombo();
            numericUpDownFromHour.TextChanged += numericUpDownFromHour_TextChanged;
            numericUpDownToHours.TextChanged += numericUpDownToHours_TextChanged;
            numericUpDownInterval.TextChanged += NumericUpDownInterval_TextChanged;
        }

        /// <summary>
        /// Hidden from the designer, and the setter ignores design mode, so no schedule is
        /// serialized or loaded at design time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Schedule Schedule
        {
            get
            {
                // Returns the live object that the handlers edit, not a copy, so callers see every
                // user change at once.
                return _Schedule;
            }
            set
            {
                if (DesignMode)
                    return;
                // The cast throws if the value is a different Schedule type. A null value passes
                // the cast, and UpdateControls then throws when it reads the schedule.
                _Schedule = (HourlySchedule)value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Offers only quarter-hour start minutes: 0, 15, 30 and 45.
        /// </summary>
        private void FillMinuteCombo()
        {
            comboBoxStartMinute.Items.Clear();
            comboBoxStartMinute.Items.Add("0");
            comboBoxStartMinute.Items.Add("15");
            comboBoxStartMinute.Items.Add("30");
            comboBoxStartMinute.Items.Add("45");
            comboBoxStartMinute.SelectedItem = "0";
        }

        private void UpdateControls()
        {
            _ModifiedByRefresh = true;
            // Matches by string, so a StartMinute of 15 selects the item "15".
            comboBoxStartMinute.SelectedItem = Convert.ToString(_Schedule.StartMinute);
            radioButtonEveryHour.Checked = _Schedule.HourlyRunType == HourlyRunType.EveryHour;
            radioButtonOnlyInRange.Checked = _Schedule.HourlyRunType == HourlyRunType.DuringSpecifiedTimeRange;

            numericUpDownFromHour.Enabled = numericUpDownToHours.Enabled =
                _Schedule.HourlyRunType == HourlyRunType.DuringSpecifiedTimeRange;
            // NumericUpDown throws if a value falls outside its designer range: 0–23 for the start
            // hour, 0–24 for the end hour and 0–59 for the interval.
            numericUpDownFromHour.Value = _Schedule.RangeStartHour;
            numericUpDownToHours.Value = _Schedule.RangeEndHour;

            radioButtonOnce.Checked = _Schedule.RunPerHourType == RunPerHourType.Once;
            radioButtonMultiple.Checked = _Schedule.RunPerHourType == RunPerHourType.EveryNMinute;

            comboBoxStartMinute.Enabled = radioButtonOnce.Checked;
            numericUpDownInterval.Enabled = radioButtonMultiple.Checked;
            numericUpDownInterval.Value = _Schedule.IntervalMinutes;
            _ModifiedByRefresh = false;
        }

        private int TimeToLocal(int hour)
        {
            // Treats today's midnight as UTC, adds the hour, converts to local time and returns
            // the local hour. The result depends on the machine's time zone.
            var asUtc = new DateTime(DateTime.Today.Ticks, DateTimeKind.Utc);
            var time = asUtc.AddHours(hour);
            time = time.ToLocalTime();
            return time.Hour;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The item is a string such as "30", and it is parsed to 30.
            _Schedule.StartMinute = Convert.ToInt32(comboBoxStartMinute.SelectedItem);
        }

        private void radioButtonEveryHour_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons in a group raise CheckedChanged when the choice changes.
            // HandleHourlyRunType reads only radioButtonEveryHour, so both calls store the same
            // result.
            HandleHourlyRunType();
        }

        private void HandleHourlyRunType()
        {
            if (_ModifiedByRefresh) return;

            _Schedule.HourlyRunType = radioButtonEveryHour.Checked ? 
                HourlyRunType.EveryHour : 
                HourlyRunType.DuringSpecifiedTimeRange;

            numericUpDownFromHour.Enabled = numericUpDownToHours.Enabled =
                _Schedule.HourlyRunType == HourlyRunType.DuringSpecifiedTimeRange;
        }

        private void radioButtonOnlyInRange_CheckedChanged(object sender, EventArgs e)
        {
            HandleHourlyRunType();
        }

        private void radioButtonOnce_CheckedChanged(object sender, EventArgs e)
        {
            HandleFrequency();
        }

        private void HandleFrequency()
        {
            if (_ModifiedByRefresh) return;

            // As with the scope buttons, this reads only one radio button, so whichever button
            // raised the event, the stored value is the same.
            _Schedule.RunPerHourType = radioButtonOnce.Checked ? RunPerHourType.Once : RunPerHourType.EveryNMinute;

            comboBoxStartMinute.Enabled = radioButtonOnce.Checked;
            numericUpDownInterval.Enabled = radioButtonMultiple.Checked;
        }

        private void radioButtonMultiple_CheckedChanged(object sender, EventArgs e)
        {
            HandleFrequency();
        }

        private void numericUpDownFromHour_ValueChanged(object sender, EventArgs e)
        {
            UpdateValues();
        }

        private void numericUpDownToHours_ValueChanged(object sender, EventArgs e)
        {
            UpdateValues();
        }

        private void numericUpDownToHours_TextChanged(object sender, EventArgs e)
        {
            UpdateValues();
        }

        private void numericUpDownFromHour_TextChanged(object sender, EventArgs e)
        {
            UpdateValues();
        }
        /// <summary>
        /// Writes both hours on any change to either box, so the schedule always holds the pair as
        /// shown.
        /// </summary>
        private void UpdateValues()
        {
            if (_ModifiedByRefresh) return;

            // Passing the value through DateTime.Hour wraps it. An end of 24 lands on the next day
            // and is stored as 0, while 0–23 are stored unchanged.
            _Schedule.RangeEndHour = DateTime.Today.AddHours((int)numericUpDownToHours.Value).Hour;
            _Schedule.RangeStartHour = DateTime.Today.AddHours((int)numericUpDownFromHour.Value).Hour;
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            _Schedule.IntervalMinutes = (int)numericUpDownInterval.Value;
        }

        private void NumericUpDownInterval_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Does the same as the ValueChanged handler, so typed text also reaches the schedule.
            _Schedule.IntervalMinutes = (int)numericUpDownInterval.Value;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Replaces the designer's fixed English captions with localized text.
            label2.Text = Localizable.Controls.HourlyScheduleControl_label2_Text;
            radioButtonEveryHour.Text = Localizable.Controls.HourlyScheduleControl_radioButtonEveryHour_Text;
            radioButtonOnlyInRange.Text = Localizable.Controls.HourlyScheduleControl_radioButtonOnlyInRange_Text;
            labelTo.Text = Localizable.Controls.HourlyScheduleControl_labelTo_Text;
            groupBoxScope.Text = Localizable.Controls.HourlyScheduleControl_groupBoxScope_Text;
            groupBoxFrequency.Text = Localizable.Controls.HourlyScheduleControl_groupBoxFrequency_Text;
            label3.Text = Localizable.Controls.HourlyScheduleControl_label3_Text;
            radioButtonMultiple.Text = Localizable.Controls.HourlyScheduleControl_radioButtonMultiple_Text;
            radioButtonOnce.Text = Localizable.Controls.HourlyScheduleControl_radioButtonOnce_Text;
            label2.Text = Localizable.Controls.HourlyScheduleControl_label2_Text;
        }


    }
}
