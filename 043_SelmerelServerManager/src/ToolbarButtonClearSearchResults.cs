/*
 * A job-list toolbar button that clears every search filter and reloads the server job list. A
 * click, or performing the inner command, runs ClearSearch. ClearSearch resets the shared filter
 * object, the search box and the three dropdowns, returns the list to AllJobs mode with the
 * default heading, searches again, re-enables commands and saves the list defaults. It uses the
 * four public toolbar fields without null checks, so the owning window needs to set them before a
 * clear runs. SetEnabled turns the button on only while a current server name is known.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ToolbarButtonClearSearchResults : UiBarButtonCommand, IToolbarControl
    {
        #region Fields.
        /// <summary>
        /// The inner command returned by Command; it calls back into ClearSearch on this button.
        /// </summary>
        private readonly ToolbarButtonJobClearSearchResults _toolbarButtonJobClearSearchResults;
        public DocumentWindowJobListWPF DocumentWindowjobList { get; set; }
        /// <summary>
        /// The filter controls are assigned from outside after construction; ClearSearch resets
        /// each one.
        /// </summary>
        public ToolBarButtonDateRangeComboForJobFilter toolBarButtonDateRangeComboForJobFilter;
        public ToolBarButtonJobStatusFilter toolBarButtonJobStatusFilter;
        public ToolBarButtonServersFrJobsManagerCombo toolBarButtonServersFrJobsManagerCombo;
        public ToolbarSearchTextBox toolbarSearchTextBox;

        #endregion

        #region Constructor.

        public ToolbarButtonClearSearchResults(DocumentWindowJobListWPF window) : base("Views", "Go", Localizable.Menu.Go, -1)
        {
            // The inner command gets this button so that its PerformAsync can call ClearSearch.
            _toolbarButtonJobClearSearchResults = new ToolbarButtonJobClearSearchResults(this);
            Category = "Views";
            Text = Localizable.Menu.Go;
            Image = IconManager.GetImage(Localizable.Images.clearSearch);
            Click += ToolbarButtonClearSearch_Click;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.ClearSearchResults;

            DocumentWindowjobList = window;

        }
        #endregion
        #region Toolbar Items.
        /// <summary>
        ///     Clears all search filters and reloads the server job list.
        /// </summary>
        public async Task ClearSearch()
        {
            try
            {
                // With no filter object, only the UI controls and the mode are reset below.
                if (DocumentWindowjobList.jobInfoListControl.JobListFilter != null)
                {
                    var jobListFilter = DocumentWindowjobList.jobInfoListControl.JobListFilter;
                    jobListFilter.SearchText = string.Empty; // Reset search text.
                    jobListFilter.JobStatus = JobStatusGroups.All; // Reset job status filter (for AllJobs).
                    jobListFilter.JobType = BatchJobType.All; // Reset job type filter.
                    jobListFilter.JobStartDateRange = DateRangeType.All; // Reset job start date filter.
                    jobListFilter.ServerName = string.Empty; // Reset server filter.
                    jobListFilter.FilterUser = null; // Reset user filter.
                    jobListFilter.IsParentChecked = false; // Reset parent filter.
                    jobListFilter.IsChildChecked = false; // Reset child filter.
                    jobListFilter.JobStatusAdvanceSearch = null; // Reset advanced search filter.
                    jobListFilter.IsAdvanceSearchApplied = false;
                }
                DocumentWindowjobList.SearchText = string.Empty; // Reset search text in UI.
                toolbarSearchTextBox.RaiseTextChanged(string.Empty);
                toolBarButtonDateRangeComboForJobFilter.SelectedIndex = 0; // Reset date range dropdown.
                toolBarButtonJobStatusFilter.SelectedIndex = 0;   // Reset job status dropdown.
                toolBarButtonServersFrJobsManagerCombo.SelectedIndex = 0;   // Reset server dropdown.
                // The mode goes back to AllJobs, matching the All status already set on the
                // filter.
                DocumentWindowjobList.jobInfoListControl.Mode = JobInfoListControlWPF.JobInfoListMode.AllJobs; // Mode reset


                // The parent and child flags are set to false again after the mode change, so they
                // read false whatever the mode setter did.
                if (DocumentWindowjobList.jobInfoListControl.JobListFilter != null) // Reset filters
                {
                    DocumentWindowjobList.jobInfoListControl.JobListFilter.IsParentChecked = false;
                    DocumentWindowjobList.jobInfoListControl.JobListFilter.IsChildChecked = false;
                }

                // The heading goes back to the default job-list title, and the link label is
                // hidden and emptied.
                DocumentWindowjobList.jobInfoListControl.Heading.Text = Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text;
                DocumentWindowjobList.jobInfoListControl.linkLabel.Visibility = System.Windows.Visibility.Collapsed;
                DocumentWindowjobList.jobInfoListControl.linkLabel.Text = string.Empty;
                // Like the guarded blocks above, this line checks that the filter is set.
                if (DocumentWindowjobList.jobInfoListControl.JobListFilter != null)
                    DocumentWindowjobList.jobInfoListControl.JobListFilter.IsAdvanceSearchApplied = false;



                // The search runs only after every filter field and control is reset, so it uses
                // the cleared state; commands are re-enabled and the defaults saved only after the
                // reload.
                await DocumentWindowjobList.Search();
                DocumentWindowjobList.EnableCommands();

                DocumentWindowjobList.jobInfoListControl.SaveDefaults();
            }
            catch (Exception e)
            {
                // Any failure, including an error from a toolbar field that was never set, goes to
                // the shared server exception handler.
                ServerCommandBase.HandleServerException(e);
            }
        }

        #endregion
        #region Events.
        /// <summary>
        /// This is async void because it is an event handler; ClearSearch catches its own
        /// exceptions.
        /// </summary>
        private async void ToolbarButtonClearSearch_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            await ClearSearch();
        }
        protected bool IsServerDown()
        {
            // The server counts as down when Servers, Current or ServerInfo is null, or when
            // ServerName itself is null.
            if (JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Override Properties.

        /// <summary>
        ///     Gets the command associated with the clear search button.
        /// </summary>
        public override ICommand Command
        {
            get => _toolbarButtonJobClearSearchResults;
            // Command cannot be replaced, so this button always runs its own clear-search command.
            set => throw new NotSupportedException();
        }
        public void SetEnabled()
        {
            Enabled = !IsServerDown();
        }
        #endregion
        #region Private Classes.

        /// <summary>
        ///     Represents the command that clears the server job list search.
        /// </summary>
        private class ToolbarButtonJobClearSearchResults : ServerCommandBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;

            #region Constructor

            public ToolbarButtonJobClearSearchResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
                IsAsync = true;
            }

            #endregion
            /// <summary>
            /// The owner check matches the instance built in this class's constructor; any other
            /// button gives a completed task and does nothing.
            /// </summary>
            protected override Task PerformAsync() =>
                        _barButtonCommand is ToolbarButtonClearSearchResults owner
                        ? owner.ClearSearch()
                        : Task.CompletedTask;
        }
        #endregion
    }

}
