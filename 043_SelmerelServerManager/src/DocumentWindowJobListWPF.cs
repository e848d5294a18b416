/*
 * Hosts a job list window that keeps a JobListFilter, the list control showing the jobs fetched
 * with it, a filter editor panel and a toolbar of filter commands in step. A filter reaches the
 * list in one of three ways. CurrentView fetches at once. Search applies the search text to the
 * current filter. PerformAdvanceSearch saves the filter to the recent-items list and then fetches
 * with it. The IsAdvanceSearchApplied flag on the list's current filter decides, through
 * EnableCommands, whether the quick toolbar filters are enabled, and ResetFilterCommands copies
 * that filter's values back into those toolbar controls. Cluster info arriving through
 * OnClusterInfoSet sets the list's cluster and the window title.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.UserInterface.WPF;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowJobListWPF.xaml
    /// </summary>
    public partial class DocumentWindowJobListWPF : DocumentWindowServerBaseWPF, IClusterWindow
    {
        /// <summary>
        /// Key under which SaveFilterMru stores applied advanced filters in the user's recent-items
        /// list.
        /// </summary>
        public string MruTagName = Strings.JobList;

        public DocumentWindowJobListWPF(IDocumentWindow holder) : base(holder, isStatic: false)
        {
            InitializeComponent();
            // Gives the list control a back reference to this window.
            jobInfoListControl.DocumentWindowJobList = this;
            jobFilterControl.RefreshViewList += jobFilterControl_RefreshViewList;
            // The filter editor starts hidden; EditView shows it, and DoneEditing or a
            // RefreshViewList event hides it again.
            jobFilterControl.Visibility = Visibility.Collapsed;
        }

        private JobListFilter _CurrentView;

        public JobListFilter CurrentView
        {
            get
            {
                return _CurrentView;
            }
            set
            {
                // Setting the view pushes the filter to both the editor and the list and reloads
                // jobs synchronously. A null view leaves the list's filter null but still loads
                // jobs with a fresh default JobListFilter.
                _CurrentView = value;

                jobFilterControl.CurrentInstance = value;
                jobInfoListControl.JobListFilter = value;

                if (value != null)
                {
                    jobInfoListControl.JobInfos = Server.GetJobInfos(value);
                }
                else
                {
                    jobInfoListControl.JobInfos = Server.GetJobInfos(new JobListFilter());
                }
            }
        }

        public JobInfoListControlWPF _jobInfoListControl
        {
            get { return jobInfoListControl; }
        }

        internal bool EditingView
        {
            get
            {
                // True while the filter editor panel is showing.
                return jobFilterControl.Visibility == Visibility.Visible;
            }
        }

        #region Overrides

        public bool DisplayingRealtime { get; set; }
        public string SearchText { get; set; }

        /// <summary>
        /// False when the list has no filter. Otherwise it is true unless every condition holds: no
        /// search text, status, date range and job type all set to All, the server is the
        /// all-servers entry and no user filter is set, parent and child are unchecked, and the
        /// advanced status list is empty.
        /// </summary>
        internal bool IsSearchApplied
        {
            get
            {
                Boolean flag = false;
                if (jobInfoListControl.JobListFilter != null)
                {
                    var v = jobInfoListControl.JobListFilter;
                    // A null ServerName counts as all servers, because the null-conditional yields
                    // null, which is not equal to false; the ServerName and FilterUser checks are
                    // grouped and must both pass.
                    if (string.IsNullOrEmpty(SearchText) && v.JobStatus == JobStatusGroups.All &&
                           v.JobStartDateRange == DateRangeType.All &&
                           (v.ServerName?.Equals(EnumProcessor.GetDescription<ServerFilter>(ServerFilter.AllServers)) != false &&
                           v.FilterUser == null)
                           && v.IsParentChecked == false
                           && v.IsChildChecked == false
                           && v.JobType == BatchJobType.All
                           && (v.JobStatusAdvanceSearch?.Count <= 0))
                    {
                        flag = false;
                    }

                    else
                        flag = true;

                }

                return flag;
            }
        }
        public virtual async Task ShowDataAsync()
        {
            // Switches the list out of realtime display before Init reloads it, then updates the
            // toolbar enabled states.
            DisplayingRealtime = false;
            jobInfoListControl.DisplayRealtime = false;
            jobInfoListControl.Init();
            EnableCommands();
        }

        public override void Closed()
        {
            // Base close handling runs first, then the list control persists its defaults.
            base.Closed();
            jobInfoListControl.SaveDefaults();
        }

        #endregion Overrides

        private void jobFilterControl_RefreshViewList(object sender, RefreshViewEventArgs e)
        {
            // Raised by the filter editor when it finishes; this hides the editor and refills the
            // view combo.
            RefreshViewList(e.ReviewViewSelectionChoice);
        }

        public override void Closing()
        {
            base.Closing();
            jobInfoListControl.Clean();
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();

            // Re-evaluates the enabled state of every job list toolbar command on each base timer
            // tick.
            var bar = jobInfoListControl.ToolBarJobList.CommandLinks;

            IdeManager.Instance.RefreshEnabledDisabled(bar);
        }

        private void RefreshViewList(ReviewViewSelectionChoice reviewViewSelectionChoice)
        {
            // The view combo is found by position, so the cast needs the command link at index 6
            // to be a ToolBarButtonFilterCombo; adding or reordering toolbar commands ahead of it
            // breaks this.
            jobFilterControl.Visibility = Visibility.Collapsed;

            ((ToolBarButtonFilterCombo)jobInfoListControl.ToolBarJobList.CommandLinks[6].CommandCore).
                FillCombo(reviewViewSelectionChoice);
        }

        internal void EditView()
        {
            jobFilterControl.Visibility = Visibility.Visible;
        }

        internal void DoneEditing()
        {
            jobFilterControl.Visibility = Visibility.Collapsed;
        }

        internal async Task Search()
        {
            // Needs a non-null list filter. Clearing IsAdvanceSearchApplied makes EnableAndDisable
            // enable the quick filter commands again. Unlike PerformAdvanceSearch, this changes
            // the current filter in place and awaits the async server call.
            jobInfoListControl.JobListFilter.SearchText = SearchText;
            jobInfoListControl.JobListFilter.IsAdvanceSearchApplied = false;
            jobInfoListControl.JobInfos = await ServerAsync.GetJobInfosAsync(jobInfoListControl.JobListFilter);
        }

        internal void PerformAdvanceSearch(JobListFilter jobListFilter)
        {
			// The incoming filter takes over the current sort only when the list is sorted by the
			// ID column; any other current sort gives way to the incoming filter's own.
			if (jobInfoListControl.JobListFilter != null && jobInfoListControl.JobListFilter.OrderByColumn == jobInfoListControl.IdColumnName)
			{
				jobListFilter.SortOrder = jobInfoListControl.JobListFilter.SortOrder;
				jobListFilter.OrderByColumn = jobInfoListControl.JobListFilter.OrderByColumn;
			}

			// The filter is saved before the realtime flag and paging are copied in, so those
			// values are not part of the saved XML unless the filter already carried them.
			SaveFilterMru(jobListFilter);
			jobListFilter.GetRTJobs = DisplayingRealtime;
			// Paging is carried over from the current list filter, when there is one.
			if (jobInfoListControl.JobListFilter != null)
			{
				jobListFilter.Count = jobInfoListControl.JobListFilter.Count;
				jobListFilter.StartAt = jobInfoListControl.JobListFilter.StartAt;
			}

            // Fetched synchronously, then sorted by the list control using the new filter's
            // settings.
            var jobInfos = Server.GetJobInfos(jobListFilter);

			jobInfos = jobInfoListControl.ApplySort(jobListFilter, jobInfos);

			jobInfoListControl.JobInfos = jobInfos;
            // Marked as advanced after the fetch. Assigning the field rather than CurrentView
            // stores the view without a second server fetch.
            jobListFilter.IsAdvanceSearchApplied = true;
            _CurrentView = jobListFilter;
            jobInfoListControl.JobListFilter = jobListFilter;
        }


        public void SaveFilterMru(JobListFilter filter)
        {
            // Serializes the whole filter to XML and records it under MruTagName.
            Selmerel.Core.JaldaLinContext.Client.UserContext.AddMruInstance(MruTagName,
                XmlConverter.ClassObjectToXml(filter, null, null),
                string.Empty);
        }

        internal void EnableCommands()
        {
            //tool bar
            var searchCommand = new ToolbarSearchTextBox(this);
            // Each command is built only to get its FullName, which finds the matching link
            // already on the toolbar; EnableAndDisable then disables that link while an advanced
            // search is active.
            EnableAndDisable(searchCommand.FullName);

            var showSearchResults = new ToolbarButtonShowSearchResults(this);
            EnableAndDisable(showSearchResults.FullName);

            var dataRangeComboForJobFilter = new ToolBarButtonDateRangeComboForJobFilter(jobInfoListControl);
            EnableAndDisable(dataRangeComboForJobFilter.FullName);

            var jobStatusFilter = new ToolBarButtonJobStatusFilter(jobInfoListControl);
            EnableAndDisable(jobStatusFilter.FullName);

            // The server filter combo is handled only outside cloud deployments or for QA or
            // experimental packages; the other commands are handled in every case.
            if (!JaldaLinContext.IsCloudDeployment ||
                JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                var serverFilter = new ToolBarButtonServersFrJobsManagerCombo(jobInfoListControl);
                EnableAndDisable(serverFilter.FullName);
            }
        }

        internal void ResetFilterCommands()
        {
            // Copies the current list filter's values back into the toolbar controls. No lookup
            // here is checked for null, so these commands must already be on the toolbar and the
            // list filter must be set.
            var searchCommand = new ToolbarSearchTextBox(this);
            var searchTextBox = (ToolbarSearchTextBox)GetCommandFromToolbar(searchCommand.FullName).CommandCore;

            searchTextBox.ControlValue = jobInfoListControl.JobListFilter.SearchText;

            var dateRangeComboJobsFilter = new ToolBarButtonDateRangeComboForJobFilter(jobInfoListControl);
            var dateRangeCombo = (ToolBarButtonDateRangeComboForJobFilter)GetCommandFromToolbar(dateRangeComboJobsFilter.FullName).CommandCore;

            dateRangeCombo.Reset(jobInfoListControl.JobListFilter.JobStartDateRange);

            var jobStatusFilter = new ToolBarButtonJobStatusFilter(jobInfoListControl);
            var jobStatusCombo = (ToolBarButtonJobStatusFilter)GetCommandFromToolbar(jobStatusFilter.FullName).CommandCore;

            jobStatusCombo.Reset(jobInfoListControl.JobListFilter.JobStatus);

            if (!JaldaLinContext.IsCloudDeployment ||
                JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                var serverFilter = new ToolBarButtonServersFrJobsManagerCombo(jobInfoListControl);
                var serverCombo = (ToolBarButtonServersFrJobsManagerCombo)GetCommandFromToolbar(serverFilter.FullName).CommandCore;

                // A cloud deployment with a QA or experimental package shows the worker name in
                // the combo; otherwise it shows the server name.
                if (JaldaLinContext.IsCloudDeployment &&
                    JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                {
                    serverCombo.Reset(jobInfoListControl.JobListFilter.WorkerName);

                }
                else
                {
                    serverCombo.Reset(jobInfoListControl.JobListFilter.ServerName);
                }
            }
        }

        internal void EnableAndDisable(string FullName)
        {
            // A command not found on the toolbar is left as it is. Otherwise it is disabled after
            // PerformAdvanceSearch sets IsAdvanceSearchApplied, and enabled after Search clears
            // it.
            var nSearchSearch = GetCommandFromToolbar(FullName);

            if (nSearchSearch == null)
            {
                return;
            }

            if (jobInfoListControl.JobListFilter.IsAdvanceSearchApplied)
            {
                nSearchSearch.CommandCore.Enabled = false;
            }
            else
            {
                nSearchSearch.CommandCore.Enabled = true;
            }
        }

        private ISelmerelBarCommandLink GetCommandFromToolbar(string FullName)
        {
            // Returns the toolbar link whose full name matches, or null when IndexOf reports a
            // negative index.
            var index =
                jobInfoListControl.ToolBarJobList.CommandLinks.IndexOf(FullName, true, null);

            if (index < 0)
            {
                return null;
            }
            return jobInfoListControl.ToolBarJobList.CommandLinks[index];
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();

            // Applies the cluster to the list and the title again whenever cluster info changes.
            SetupUI();
        }

        protected virtual void SetupUI()
        {
            jobInfoListControl.ClusterInfo = ClusterInfo;

            // The realtime title appends the cluster display name directly to the localized text;
            // otherwise the title is ClusterJobs alone.
            Text = DisplayingRealtime ? String.Format(Strings.RealtimeServerJobs + ClusterInfo.DisplayName) : String.Format(Strings.ClusterJobs);
        }
    }
}
