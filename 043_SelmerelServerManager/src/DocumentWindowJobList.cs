/*
 * Job list window that holds a list control, the list's toolbar and a filter editor, which stays
 * hidden until EditView shows it. The CurrentView setter gives a filter to both controls and loads
 * jobs from Server at once. Search keeps the list's current filter and loads asynchronously with
 * only the text changed. PerformAdvanceSearch saves a new filter to the MRU, copies paging and
 * sometimes sorting from the current one, sorts the result by hand and marks it as advanced.
 * EnableCommands then turns off the quick-filter toolbar commands while that mark is set.
 */
using System;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
	public class DocumentWindowJobList : DocumentWindowServerBase, IClusterWindow
	{
		internal JobInfoListControl jobInfoListControl;

		protected JobFilterControl jobFilterControl;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Backing field only; PerformAdvanceSearch writes it directly, which skips the setter's
		/// second fetch and its update of the filter control.
		/// </summary>
		private Selmerel.Core.JobListFilter _CurrentView;

		/// <summary>
		/// Tag under which SaveFilterMru stores each advanced filter as XML.
		/// </summary>
		public string MruTagName = "JobList";


		public DocumentWindowJobList()
		{
			InitializeComponent();
			this.Closed += DocumentWindowJobList_Closed;

			jobFilterControl.RefreshViewList += jobFilterControl_RefreshViewList;

			jobFilterControl.Visible = false;
		}

		public Selmerel.Core.JobListFilter CurrentView
		{
			get { return _CurrentView; }
			set
			{
				_CurrentView = value;
				jobFilterControl.CurrentInstance = value;
				jobInfoListControl.JobListFilter = value;
				// A null value still clears the list's filter, but the jobs are fetched with a new
				// default JobListFilter.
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

		/// <summary>
		/// Turns off realtime mode and initializes the list before applying its filter.
		/// EnableCommands runs last because it sets the toolbar from the list's JobListFilter as it
		/// is after loading.
		/// </summary>
		public virtual async Task ShowDataAsync()
		{
			DisplayingRealtime = false;
			jobInfoListControl.DisplayRealtime = false;
			jobInfoListControl.Init();

			await jobInfoListControl.ApplyFilterAsync(false);

			EnableCommands();
		}

		/// <summary>
		/// True while the filter editor is visible, that is between EditView and DoneEditing or a
		/// view-list refresh.
		/// </summary>
		internal bool EditingView => jobFilterControl.Visible;

		protected override void OnClosing(TabbedMdiWindowClosingEventArgs e)
		{
			// The list saves its defaults only after the base closing logic has run.
			base.OnClosing(e);
			jobInfoListControl.SaveDefaults();
		}

		#region IClusterWindow Members

		protected virtual JobInfoListControl GetListControl()
		{
			// InitializeComponent calls this factory from the base constructor, so an override
			// runs before the body of any derived constructor.
			return new JobInfoListControl(this);
		}

		public bool DisplayingRealtime { get; set; }

		public string SearchText { get; set; }

		protected override void OnClusterInfoSet()
		{
			base.OnClusterInfoSet();

			SetupUI();
		}

		protected virtual void SetupUI()
		{
			jobInfoListControl.ClusterInfo = ClusterInfo;

			// Only the realtime title includes the cluster's display name.
			Text = DisplayingRealtime
				? string.Format(Localizable.Strings.RealtimeServerJobs + ClusterInfo.DisplayName)
				: string.Format(Localizable.Strings.ClusterJobs);

			// Each SetChildIndex(..., 0) moves a control to the front, so the list ends at index
			// 0, the filter at 1 and the toolbar at 2. WinForms docks the highest index first, so
			// the toolbar and filter take their edges before the Fill-docked list takes the rest.
			Controls.SetChildIndex(jobInfoListControl.toolBarJobList, 0);
			Controls.SetChildIndex(jobFilterControl, 0);
			Controls.SetChildIndex(jobInfoListControl, 0);
		}
		#endregion
		private void jobFilterControl_RefreshViewList(object sender, RefreshViewEventArgs e)
		{
			RefreshViewList(e.ReviewViewSelectionChoice);
		}

		private void DocumentWindowJobList_Closed(object sender, TabbedMdiWindowEventArgs e)
		{
			jobInfoListControl.Clean();
		}

		protected override void OnTimerTick()
		{
			base.OnTimerTick();

			IdeManager.Instance.RefreshEnabledDisabled(jobInfoListControl.toolBarJobList.CommandLinks);
		}

		private void RefreshViewList(ReviewViewSelectionChoice reviewViewSelectionChoice)
		{
			jobFilterControl.Visible = false;
			// The view selector is found by its fixed position 6 among the toolbar links, so
			// reordering the toolbar commands changes what is cast here.
			var viewSelector = (ToolBarButtonFilterCombo)jobInfoListControl.toolBarJobList.CommandLinks[6].CommandCore;
			viewSelector.FillCombo(reviewViewSelectionChoice);
		}

		internal void EditView()
		{
			jobFilterControl.Visible = true;
			Controls.SetChildIndex(jobInfoListControl.toolBarJobList, 0);
			Controls.SetChildIndex(jobFilterControl, 0);
			Controls.SetChildIndex(jobInfoListControl, 0);
		}

		internal void DoneEditing()
		{
			jobFilterControl.Visible = false;
		}

		/// <summary>
		/// Keeps every other setting of the list's current filter, replaces only its text, and
		/// clears the advanced flag so that the quick-filter commands count as usable again.
		/// </summary>
		internal async Task Search()
		{
			jobInfoListControl.JobListFilter.SearchText = SearchText;
			jobInfoListControl.JobListFilter.IsAdvanceSearchApplied = false;

			jobInfoListControl.JobInfos = await ServerAsync.GetJobInfosAsync(jobInfoListControl.JobListFilter);
		}


		internal void PerformAdvanceSearch(Selmerel.Core.JobListFilter jobListFilter)
		{
			if (jobInfoListControl.JobListFilter != null)  
			{
				// Sorting carries over only when the current list is ordered by its id column;
				// otherwise the new filter keeps its own sort settings.
				if (jobInfoListControl.JobListFilter.OrderByColumn == jobInfoListControl.IdColumnName)
				{
					jobListFilter.SortOrder = jobInfoListControl.JobListFilter.SortOrder;
					jobListFilter.OrderByColumn = jobInfoListControl.JobListFilter.OrderByColumn;
				}
			}

			// Saved before GetRTJobs, Count and StartAt are copied, so the stored XML holds the
			// caller's values for those three.
			SaveFilterMru(jobListFilter);

			jobListFilter.GetRTJobs = DisplayingRealtime;
			// Paging comes from the list's current filter, so an advanced search stays on the page
			// and page size being shown.
			jobListFilter.Count = jobInfoListControl.JobListFilter.Count;
			jobListFilter.StartAt = jobInfoListControl.JobListFilter.StartAt;

			var result = Server.GetJobInfos(jobListFilter);

			result = jobInfoListControl.ApplySort(jobListFilter, result); //sorting happens on grid level, so it is applied manually here
			jobInfoListControl.JobInfos = result;

			// Set after the fetch. EnableAndDisable reads this flag and disables the quick-filter
			// commands while it is true.
			jobListFilter.IsAdvanceSearchApplied = true;

			_CurrentView = jobListFilter;

			jobInfoListControl.JobListFilter = jobListFilter;
		}

		

		public void SaveFilterMru(JobListFilter filter)
		{
			JaldaLinContext.Client.UserContext.AddMruInstance(MruTagName, XmlConverter.ClassObjectToXml(filter), string.Empty, null, null);
		}

		//Below, we are overwrite toolbar commands to fill it with either defaults or values from the jobfilter object. which decides whether the command should be in disabled status.
		internal void EnableCommands()
		{
			//SearchText
			ToolbarSearchTextBox toolbarSearchTextBox = new ToolbarSearchTextBox(this);
			// Each command object is created only for its FullName, which finds the matching live
			// link on the toolbar.
			EnableAndDisable(toolbarSearchTextBox.FullName);

			//ShowSearchResult
			ToolbarButtonShowSearchResults toolbarButtonShowSearchResults = new ToolbarButtonShowSearchResults(this);
			EnableAndDisable(toolbarButtonShowSearchResults.FullName);

			//DateFilter
			ToolBarButtonDateRangeComboForJobFilter toolBarButtonDateRangeComboForJobFilter = new ToolBarButtonDateRangeComboForJobFilter(jobInfoListControl);
			EnableAndDisable(toolBarButtonDateRangeComboForJobFilter.FullName);

			//JobStatus
			ToolBarButtonJobStatusFilter toolBarButtonJobStatusFilter = new ToolBarButtonJobStatusFilter(jobInfoListControl);
			EnableAndDisable(toolBarButtonJobStatusFilter.FullName);

			//ServersFilter
			ToolBarButtonServersFrJobsManagerCombo toolBarButtonServersFrJobsManagerCombo = new ToolBarButtonServersFrJobsManagerCombo(jobInfoListControl);
			EnableAndDisable(toolBarButtonServersFrJobsManagerCombo.FullName);
		}

		/// <summary>
		/// True when there is search text or any filter field differs from its default. ServerName
		/// is compared with the description of the default ServerFilter. A null ServerName gives
		/// null from ?.Equals, and null == false is false, so it does not count as a search.
		/// </summary>
		internal bool IsSearchApplied
		{
			get
			{
				var filter = jobInfoListControl.JobListFilter;
				if (filter == null)
				{
					return false;
				}

				return !string.IsNullOrEmpty(SearchText) ||
					   filter.JobStatus != default(JobStatusGroups) ||
					   filter.JobStartDateRange != default(DateRangeType) ||
					   filter.ServerName?.Equals(EnumProcessor.GetDescription<ServerFilter>(default(ServerFilter))) == false ||
					   filter.FilterUser != null ||
					   filter.IsParentChecked ||
					   filter.IsChildChecked ||
					   filter.JobType != default(BatchJobType) ||
					   filter.JobStatusAdvanceSearch?.Count > 0;
			}
		}

		//Below, we are assigning default values to toolbar commands for defaults.
		internal void ResetFilterCommands()
		{
			//SearchText
			ToolbarSearchTextBox toolbarSearchTextBox = new ToolbarSearchTextBox(this);
			((BarCustomControlCommand)GetCommandFromToolbar(toolbarSearchTextBox.FullName).CommandCore).ControlValue = jobInfoListControl.JobListFilter.SearchText;

			//DateRange
			ToolBarButtonDateRangeComboForJobFilter toolBarButtonDateRangeComboForJobFilter = new ToolBarButtonDateRangeComboForJobFilter(jobInfoListControl);
			((ToolBarButtonDateRangeComboForJobFilter)GetCommandFromToolbar(toolBarButtonDateRangeComboForJobFilter.FullName).CommandCore).Reset(jobInfoListControl.JobListFilter.JobStartDateRange);

			//JobStatus
			ToolBarButtonJobStatusFilter toolBarButtonJobStatusFilter = new ToolBarButtonJobStatusFilter(jobInfoListControl);
			((ToolBarButtonJobStatusFilter)GetCommandFromToolbar(toolBarButtonJobStatusFilter.FullName).CommandCore).Reset(jobInfoListControl.JobListFilter.JobStatus);

			//Servers
			ToolBarButtonServersFrJobsManagerCombo toolBarButtonServersFrJobsManagerCombo = new ToolBarButtonServersFrJobsManagerCombo(jobInfoListControl);
			((ToolBarButtonServersFrJobsManagerCombo)GetCommandFromToolbar(toolBarButtonServersFrJobsManagerCombo.FullName).CommandCore).Reset(jobInfoListControl.JobListFilter.ServerName);
		}

		internal void EnableAndDisable(string FullName)
		{
			BarCommandLink barCommandLink = GetCommandFromToolbar(FullName);
			// Quick-filter commands are enabled only while no advanced search is applied.
			if (jobInfoListControl.JobListFilter.IsAdvanceSearchApplied)
			{
				barCommandLink.CommandCore.Enabled = false;
			}
			else
			{
				barCommandLink.CommandCore.Enabled = true;
			}
		}

		private BarCommandLink GetCommandFromToolbar(string FullName)
		{
			// Finds the link by its full name among the toolbar's command links and returns the
			// link at that index.
			var index = jobInfoListControl.toolBarJobList.CommandLinks.IndexOf(FullName, true);
			return jobInfoListControl.toolBarJobList.CommandLinks[index];
		}


		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.jobFilterControl = new JobFilterControl();
			this.jobInfoListControl = this.GetListControl();
			base.SuspendLayout();
			this.jobInfoListControl.AllowSkinning = true;
			this.jobInfoListControl.BackColor = System.Drawing.SystemColors.Window;
			this.jobInfoListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.jobInfoListControl.Location = new System.Drawing.Point(20, 0);
			this.jobInfoListControl.Name = "jobInfoListControl";
			this.jobInfoListControl.Size = new System.Drawing.Size(726, 518);
			this.jobInfoListControl.TabIndex = 0;
			this.jobFilterControl.AllowSkinning = true;
			this.jobFilterControl.BackColor = System.Drawing.SystemColors.Window;
			this.jobFilterControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.jobFilterControl.Location = new System.Drawing.Point(20, 0);
			this.jobFilterControl.Name = "jobFilterControl";
			this.jobFilterControl.Size = new System.Drawing.Size(726, 85);
			this.jobFilterControl.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.jobInfoListControl);
			base.Controls.Add(this.jobFilterControl);
			base.Controls.Add(this.jobInfoListControl.toolBarJobList);
			base.Controls.SetChildIndex(this.jobInfoListControl, 0);
			base.Controls.SetChildIndex(this.jobFilterControl, 0);
			base.Controls.SetChildIndex(this.jobInfoListControl.toolBarJobList, 0);
			base.Name = "DocumentWindowJobList";
			base.Size = new System.Drawing.Size(726, 518);
			base.ResumeLayout(false);
		}
		#endregion
	}
}
