/*
 * Edits a JobListFilter through combo boxes and check boxes, and saves or deletes it through
 * JobListFilterPersister. Assigning CurrentInstance pushes the filter's values into the controls.
 * Each control handler then writes its value back to the filter and marks it dirty. Save and
 * delete notify listeners through RefreshViewList so the surrounding view list can reload. A
 * CPPersistenceException from either is shown in an error box instead of propagating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class JobFilterControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Filter being edited. While it is null, RefreshView, Save and Delete return without doing
        /// anything.
        /// </summary>
        private JobListFilter _CurrentInstance;
        /// <summary>
        /// True only while RefreshView writes filter values into the controls, so the change
        /// handlers ignore events caused by that write-back instead of copying values and marking
        /// the filter dirty.
        /// </summary>
        private bool _ModifiedByRefresh;

        public JobFilterControlWPF()
        {
            InitializeComponent();

            // Handlers are attached here as well as on Loaded, and the Loaded handler detaches
            // them first.
            SubscribeEvents();

            Unloaded += JobFilterControlWPF_Unloaded;
            // Detaching before subscribing keeps each handler attached once: on first load it
            // removes the constructor's subscriptions, and after an unload the removals have
            // nothing to remove.
            Loaded += (s, e) => { JobFilterControlWPF_Unloaded(s, e); SubscribeEvents(); };
        }

        private void SubscribeEvents()
        {
            checkBoxRecordErrors.Click += checkBoxRecordErrors_CheckedChanged;
            checkBoxRecordWarnings.Click += checkBoxRecordWarnings_CheckedChanged;
            checkBoxOnlyMyJobs.Click += checkBoxOnlyMyJobs_CheckedChanged;
            enumComboBoxDateRange.SelectionChanged += enumComboBoxDateRange_SelectedIndexChanged;
            enumComboBoxStatus.SelectionChanged += enumComboBoxStatus_SelectedIndexChanged;
            enumComboBoxJobType.SelectionChanged += enumComboBoxJobType_SelectedIndexChanged;
            enumComboBoxGroupBy.SelectionChanged += enumComboBoxGroupBy_SelectedIndexChanged;
            enumComboBoxJobLevelType.SelectionChanged += enumComboBoxJobLevelType_SelectedIndexChanged;
        }

        /// <summary>
        /// Detaches the handlers added in the constructor; they are attached again on Loaded if the
        /// control is loaded a second time.
        /// </summary>
        private void JobFilterControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            checkBoxRecordErrors.Click -= checkBoxRecordErrors_CheckedChanged;
            checkBoxRecordWarnings.Click -= checkBoxRecordWarnings_CheckedChanged;
            checkBoxOnlyMyJobs.Click -= checkBoxOnlyMyJobs_CheckedChanged;
            enumComboBoxDateRange.SelectionChanged -= enumComboBoxDateRange_SelectedIndexChanged;
            enumComboBoxStatus.SelectionChanged -= enumComboBoxStatus_SelectedIndexChanged;
            enumComboBoxJobType.SelectionChanged -= enumComboBoxJobType_SelectedIndexChanged;
            enumComboBoxGroupBy.SelectionChanged -= enumComboBoxGroupBy_SelectedIndexChanged;
            enumComboBoxJobLevelType.SelectionChanged -= enumComboBoxJobLevelType_SelectedIndexChanged;
        }

        public JobListFilter CurrentInstance
        {
            get { return _CurrentInstance; }

            // Setting the filter reloads every control from it at once. Assigning null leaves the
            // controls showing the previous filter's values.
            set
            {
                _CurrentInstance = value;
                RefreshView();
            }
        }

        private void RefreshView()
        {
            if (CurrentInstance == null)
                return;

            _ModifiedByRefresh = true;
            // Each combo box gets its EnumType before its CurrentEnumValue, pairing it with the
            // same enum its handler casts the selection back to.
            enumComboBoxStatus.EnumType = typeof(JobStatusGroups);
            enumComboBoxStatus.CurrentEnumValue = CurrentInstance.JobStatus;
            enumComboBoxJobType.EnumType = typeof(BatchJobType);
            enumComboBoxJobType.CurrentEnumValue = CurrentInstance.JobType;
            enumComboBoxDateRange.EnumType = typeof(DateRangeType);
            enumComboBoxDateRange.CurrentEnumValue = CurrentInstance.JobStartDateRange;
            enumComboBoxGroupBy.EnumType = typeof(GroupBy);
            enumComboBoxGroupBy.CurrentEnumValue = CurrentInstance.GroupBy;
            enumComboBoxJobLevelType.EnumType = typeof(JobLevelType);
            enumComboBoxJobLevelType.CurrentEnumValue = CurrentInstance.JobLevelType;
            checkBoxRecordErrors.IsChecked = CurrentInstance.HasRecordsWithErrors;
            checkBoxRecordWarnings.IsChecked = CurrentInstance.HasRecordsWithWarnings;
            // The box is ticked only when UserFilter is Mine, and any other value shows unticked.
            // Going the other way, the handler writes Mine when ticked and AllUsers when unticked.
            checkBoxOnlyMyJobs.IsChecked = CurrentInstance.UserFilter == JobUserFilter.Mine;
            // Cleared at the end so later user edits reach the handlers again.
            _ModifiedByRefresh = false;
        }

        private void checkBoxRecordErrors_CheckedChanged(object sender, EventArgs e)
        {
            // Every handler below follows the same pattern: skip events raised by a refresh, copy
            // the control's value into the filter, then set IsDirty so Save asks for a view name.
            if (_ModifiedByRefresh) return;

            CurrentInstance.HasRecordsWithErrors = checkBoxRecordErrors.IsChecked.Value;
            CurrentInstance.IsDirty = true;
        }

        private void checkBoxRecordWarnings_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.HasRecordsWithWarnings = checkBoxRecordWarnings.IsChecked.Value;
            CurrentInstance.IsDirty = true;
        }

        private void checkBoxOnlyMyJobs_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.UserFilter = checkBoxOnlyMyJobs.IsChecked.Value ? JobUserFilter.Mine : JobUserFilter.AllUsers;
            CurrentInstance.IsDirty = true;
        }

        private void enumComboBoxDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.JobStartDateRange = (DateRangeType)enumComboBoxDateRange.CurrentEnumValue;
            CurrentInstance.IsDirty = true;
        }

        private void enumComboBoxGroupBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.GroupBy = (GroupBy)enumComboBoxGroupBy.CurrentEnumValue;
            CurrentInstance.IsDirty = true;
        }

        private void enumComboBoxJobLevelType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.JobLevelType = (JobLevelType)enumComboBoxJobLevelType.CurrentEnumValue;
            CurrentInstance.IsDirty = true;
        }

        private void enumComboBoxStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.JobStatus = (JobStatusGroups)enumComboBoxStatus.CurrentEnumValue;
            CurrentInstance.IsDirty = true;
        }

        private void enumComboBoxJobType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.JobType = (BatchJobType)enumComboBoxJobType.CurrentEnumValue;
            CurrentInstance.IsDirty = true;
        }

        private void bitmapButtonSave_Click(object sender, EventArgs e)
        {
            if (CurrentInstance == null)
                return;

            // Only a modified filter prompts for a name. If the dialog is cancelled, the old name
            // is kept and the filter is still saved.
            if (CurrentInstance.IsDirty)
            {
                var form = new FormViewNameWPF { ViewName = CurrentInstance.Name, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                if (form.ShowDialog().GetValueOrDefault())
                    CurrentInstance.Name = form.ViewName;
            }

            // A new persister is created for each operation, so the control keeps no persister
            // state between calls.
            JobListFilterPersister persister = new JobListFilterPersister();
            
            try
            {
                persister.Save(CurrentInstance);
                // Listeners are asked to reselect the saved view, and this is raised only when
                // Save did not throw.
                RaiseRefreshViewList(ReviewViewSelectionChoice.SelectCurrent);
            }
            catch (CPPersistenceException ex)
            {
                // Only CPPersistenceException is caught and shown. Other exceptions propagate to
                // the caller.
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void RaiseRefreshViewList(ReviewViewSelectionChoice reviewViewSelectionChoice)
        {
            // With no subscribers, nothing is raised.
            RefreshViewList?.Invoke(this, new RefreshViewEventArgs { ReviewViewSelectionChoice = reviewViewSelectionChoice });
        }

        /// <summary>
        /// Raised after a successful save or delete. It carries which view the list should select
        /// afterwards.
        /// </summary>
        public event EventHandler<RefreshViewEventArgs> RefreshViewList;
        private void bitmapButtonDelete_Click(object sender, EventArgs e)
        {
            if (CurrentInstance == null)
                return;

            JobListFilterPersister persister = new JobListFilterPersister();
            
            try
            {
                // Deletion uses the filter's name only, and listeners are asked to select no view
                // afterwards.
                persister.Delete(CurrentInstance.Name);
                RaiseRefreshViewList(ReviewViewSelectionChoice.SelectNone);
            }
            catch (CPPersistenceException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected override void LocalizeStrings()
        {
            // Base strings are localized first, then each label, check box and button text is set
            // from the Controls resources.
            base.LocalizeStrings();

            labelStatus.Content = Localizable.Controls.JobFilterControl_labelStatus_Text;
            checkBoxRecordErrors.Content = Localizable.Controls.JobFilterControl_checkBoxRecordErrors_Text;
            checkBoxRecordWarnings.Content = Localizable.Controls.JobFilterControl_checkBoxRecordWarnings_Text;
            labelJobType.Content = Localizable.Controls.JobFilterControl_labelJobType_Text;
            labelJobLevelType.Content = Localizable.Controls.JobFilterControl_labelJobLevelType_Text;
            labelDateRange.Content = Localizable.Controls.JobFilterControl_labelDateRange_Text;
            checkBoxOnlyMyJobs.Content = Localizable.Controls.JobFilterControl_checkBoxOnlyMyJobs_Text;
            labelGroupBy.Content = Localizable.Controls.JobFilterControl_labelGroupBy_Text;
            bitmapButtonSave.Content = Localizable.Controls.JobFilterControl_bitmapButtonSave_Text;
            bitmapButtonDelete.Content = Localizable.Controls.JobFilterControl_bitmapButtonDelete_Text;
        }
    }
}
