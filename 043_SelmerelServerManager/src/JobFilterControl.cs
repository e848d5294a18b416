/*
 * Binds a JobListFilter to a row of combo boxes and check boxes, copying its values into the
 * controls whenever a filter is assigned and writing each later user change back into it. Setting
 * CurrentInstance calls RefreshView, which raises _ModifiedByRefresh around its control updates so
 * the change handlers do not echo those values back into the filter. Each handler copies one
 * control's value into the filter and sets IsDirty. The Save and Delete buttons go through
 * JobListFilterPersister and then raise RefreshViewList, telling listeners which saved view to
 * select.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.Windows.Forms;
    using Selmerel.Core;
    using Selmerel.Persistence;
    using Selmerel.Transfer.Server;
    using Selmerel.WindowsControls;
    using Localization;
    /// <summary>
    /// Control used for filtering Jobs
    /// </summary>
    public partial class JobFilterControl : BaseUserControl
    {
        /// <summary>
        /// The job list filter displayed by this control   
        /// </summary>
        private JobListFilter _CurrentInstance;

        /// <summary>
        /// Flag to indicate that a refresh operation is modifying the Current instance
        /// </summary>
        private bool   _ModifiedByRefresh;

        /// <summary>
        /// Initializes new instance of the JobFilterControl
        /// </summary>
        public JobFilterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the job list filters selected by the user
        /// </summary>
        public JobListFilter CurrentInstance
        {
            get { return _CurrentInstance; }
            set
            {
                // Assigning null is accepted, but RefreshView then returns early, so the controls
                // keep showing the previous filter's values.
                _CurrentInstance = value;

                RefreshView();
            }
        }

        /// <summary>
        /// Refresh the set of user interface elements on this control after the
        /// "current" job list filter has been changed.
        /// </summary>
        private void RefreshView()
        {
            // With no filter there is nothing to display, and the flag below is never raised.
            if (CurrentInstance == null) return;

            // Setting Checked raises CheckedChanged when the value changes, and the combo boxes
            // have SelectedIndexChanged handlers too; every handler tests this flag, so filling
            // the controls neither rewrites the filter nor marks it dirty.
            _ModifiedByRefresh = true;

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

            checkBoxRecordErrors.Checked = CurrentInstance.HasRecordsWithErrors;
            checkBoxRecordWarnings.Checked = CurrentInstance.HasRecordsWithWarnings;
            // Only Mine ticks the box; any other UserFilter value shows unticked, and a later
            // untick writes AllUsers rather than restoring that value.
            checkBoxOnlyMyJobs.Checked = CurrentInstance.UserFilter == JobUserFilter.Mine;

            _ModifiedByRefresh = false;
        }

        #region Event Handling

        /// <summary>
        /// Expects CurrentInstance to be set, since it is dereferenced without a null check; the
        /// same holds for every change handler below.
        /// </summary>
        private void checkBoxRecordErrors_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.HasRecordsWithErrors = checkBoxRecordErrors.Checked;

            // The dirty mark is what makes Save ask the user for a view name.
            CurrentInstance.IsDirty = true;
        }

        private void checkBoxRecordWarnings_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.HasRecordsWithWarnings = checkBoxRecordWarnings.Checked;

            CurrentInstance.IsDirty = true;
        }

        private void checkBoxOnlyMyJobs_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Ticked maps to Mine and unticked to AllUsers, so the box holds only those two
            // states.
            CurrentInstance.UserFilter = checkBoxOnlyMyJobs.Checked ? JobUserFilter.Mine : JobUserFilter.AllUsers;

            CurrentInstance.IsDirty = true;
        }

        private void enumComboBoxDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The cast matches the enum type that RefreshView assigned to this combo box; the
            // other combo handlers follow the same pattern with their own enum types.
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
            if (_ModifiedByRefresh) return;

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
            // Only a dirty filter prompts for a name, with the dialog prefilled from the current
            // name.
            if (CurrentInstance != null && CurrentInstance.IsDirty)
            {
                FormViewNameWPF dlg = new FormViewNameWPF
                {
                    ViewName = CurrentInstance.Name
                };
                dlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                // ShowDialog returns a nullable bool, and GetValueOrDefault treats null as false,
                // so only an explicit true replaces the name; a cancel keeps the old name and the
                // save below still runs.
                if (dlg.ShowDialog().GetValueOrDefault())
                {
                    CurrentInstance.Name = dlg.ViewName;
                }
            }
            
            // A clean filter skips the prompt but is still saved under its existing name.
            if (CurrentInstance == null) return;

            var persister = new JobListFilterPersister();
            try
            {
                persister.Save(CurrentInstance);

                // SelectCurrent in the event arguments asks listeners to reselect the view just
                // saved; the event fires only if Save did not throw.
                RaiseRefreshViewList(ReviewViewSelectionChoice.SelectCurrent);
            }
            catch (CPPersistenceException exception)
            {
                // Only CPPersistenceException is caught and shown; in that case RefreshViewList is
                // not raised.
                InfoBox.ShowError(exception);
            }
        }

        /// <summary>
        /// Event raised when the user saves a "view" of job filters
        /// </summary>
        public event EventHandler<RefreshViewEventArgs> RefreshViewList;

        /// <summary>
        /// Raise the <see cref="RefreshViewList"/> event
        /// </summary>
        /// <param name="reviewViewSelectionChoice"></param>
        private void RaiseRefreshViewList(ReviewViewSelectionChoice reviewViewSelectionChoice)
        {
            // With no subscribers, the null-conditional call does nothing.
            RefreshViewList?.Invoke(this, new RefreshViewEventArgs { ReviewViewSelectionChoice = reviewViewSelectionChoice });
        }

        private void bitmapButtonDelete_Click(object sender, EventArgs e)
        {
            if (CurrentInstance == null) return;

            var persister = new JobListFilterPersister();
            try
            {
                // The delete goes by Name only, and CurrentInstance still refers to the deleted
                // filter afterwards; listeners receive SelectNone.
                persister.Delete(CurrentInstance.Name);

                RaiseRefreshViewList(ReviewViewSelectionChoice.SelectNone);
            }
            catch (CPPersistenceException exception)
            {
                InfoBox.ShowError(exception);
            }
        }
        #endregion

        /// <summary>
        /// Name(s) of controls in this class that require localization services.
        /// </summary>
        /// <seealso cref="BaseUserControl.LocalizeStrings"/>
        protected override void LocalizeStrings()
        {
            // The base implementation runs first, then each visible text set by the designer is
            // replaced with its localized resource string.
            base.LocalizeStrings();

            labelStatus.Text                  = Localizable.Controls.JobFilterControl_labelStatus_Text;
            checkBoxRecordErrors.Text         = Localizable.Controls.JobFilterControl_checkBoxRecordErrors_Text;
            checkBoxRecordWarnings.Text       = Localizable.Controls.JobFilterControl_checkBoxRecordWarnings_Text;
            labelJobType.Text                 = Localizable.Controls.JobFilterControl_labelJobType_Text;
            labelJobLevelType.Text            = Localizable.Controls.JobFilterControl_labelJobLevelType_Text;
            labelDateRange.Text               = Localizable.Controls.JobFilterControl_labelDateRange_Text;
            checkBoxOnlyMyJobs.Text           = Localizable.Controls.JobFilterControl_checkBoxOnlyMyJobs_Text;
            labelGroupBy.Text                 = Localizable.Controls.JobFilterControl_labelGroupBy_Text;
            bitmapButtonSave.Text             = Localizable.Controls.JobFilterControl_bitmapButtonSave_Text;
            bitmapButtonDelete.Text           = Localizable.Controls.JobFilterControl_bitmapButtonDelete_Text;
        }
    }
}
