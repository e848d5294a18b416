/*
 * Edits a run-once schedule through a date picker and a separate time picker, combining the two
 * into the schedule's StartTime. The value-change handlers are attached on Loaded and detached on
 * Unloaded. SetDateUI also detaches them while it copies the schedule's time into the pickers, so
 * loading a schedule does not immediately write it back. Both pickers are locked once the
 * schedule's task has started.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using Selmerel.UserInterface.WPF; using Selmerel.BaseControls.Common;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Interaction logic for RunOnceScheduleControlWPF.xaml
    /// </summary>
    public partial class RunOnceScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        /// <summary>
        /// Starts as an empty schedule so the handlers have an object to write to before Schedule
        /// is assigned.
        /// </summary>
        private RunOnceSchedule _Schedule = new RunOnceSchedule();
        public RunOnceScheduleControlWPF()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(RunOnceScheduleControlWPF_Loaded);
            Unloaded += new RoutedEventHandler(RunOnceScheduleControlWPF_Unloaded);
        }

        private void RunOnceScheduleControlWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            AddDelegates();
        }

        private void RunOnceScheduleControlWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            RemoveDelegates();
        }

        public Schedule Schedule
        {
            get { return _Schedule; }
            set
            { 
                // Commits any pending edit in the time picker before the schedule object is
                // swapped out.
                dtpStartAtTime.Commit();
                _Schedule = (RunOnceSchedule)value;
                SetDateUI(); 
            }
        }

        private void AddDelegates()
        {
            dtpRunOntDate.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(dtpRunOntDate_ValueChanged);
            dtpStartAtTime.ValueChanged += new EventHandler(dtpStartAtTime_ValueChanged); 
        }

        private void RemoveDelegates()
        {
            dtpStartAtTime.ValueChanged -= new EventHandler(dtpStartAtTime_ValueChanged); 
            dtpRunOntDate.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(dtpRunOntDate_ValueChanged);   
        }

        private void dtpStartAtTime_ValueChanged(Object sender, System.EventArgs e)
        {
            UpdateStartTime();
        }

        private void UpdateStartTime()
        {
            // commit run time in case it is not an active cell
            dtpStartAtTime.Commit();
			// Keeps only the date part of the date picker, where an empty picker gives the default
			// DateTime.
			_Schedule.StartTime = dtpRunOntDate.SelectedDate.GetValueOrDefault().Date;
            // Adds the time of day from the time picker. For example, a time of 14:30 gives
            // midnight of the selected day plus 14 hours 30 minutes.
            _Schedule.StartTime = _Schedule.StartTime + dtpStartAtTime.Value.GetValueOrDefault().TimeOfDay;
        }

        private void dtpStartOnDate_ValueChanged(Object sender, System.EventArgs e)
        {
            UpdateStartTime();
        }

        private void SetDateUI()
        {
            RemoveDelegates();
			// Both pickers receive the same local-time value; each one is used for its own part.
			dtpStartAtTime.Value = _Schedule.StartTime.ToLocalTimeOffsetWithMinMaxCheck().DateTime;
            dtpRunOntDate.SelectedDate = _Schedule.StartTime.ToLocalTimeOffsetWithMinMaxCheck().DateTime;
            // Once the task has started, the start time can no longer be edited here.
            if (_Schedule.TaskStarted)
            {
                dtpRunOntDate.IsEnabled = false;
                dtpStartAtTime.IsEnabled = false;
            }
            else
            {
                dtpRunOntDate.IsEnabled = true;
                dtpStartAtTime.IsEnabled = true;
            }
            // Re-attaching only after the pickers are set prevents UpdateStartTime from running on
            // the values just loaded.
            AddDelegates(); 
        }

        private void dtpRunOntDate_ValueChanged(Object sender, System.EventArgs e)
        {
            UpdateStartTime();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label2.Content = Localizable.Controls.RunOnceScheduleControl_label2_Text;
            label1.Content = Localizable.Controls.RunOnceScheduleControl_label1_Text;

            // The time picker's display format also comes from the localized resources, not from
            // the markup.
            dtpStartAtTime.Format = Localizable.Controls.RunOnceScheduleControl_dtpStartAtTime_CustomFormatWPF;
        }
    }
}
