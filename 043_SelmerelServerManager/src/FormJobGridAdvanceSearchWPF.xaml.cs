/*
 * Builds the advanced job search dialog, which collects a server, a job-name text, a job type, a
 * date range, a user, a parent-only flag and a set of job-status groups. The dialog turns them
 * into a JobListFilter, or reloads them from one. The constructor fills the recent-search combo
 * from the user's most-recently-used job-list entries, each stored as XML and deserialized into a
 * JobListFilter. On Loaded, InitUI fills the server and status lists and applies
 * SearchFilterToLoad, so callers must set that and ServerHealthInfos before the window is shown.
 * After OK, GetAdvanceSearchFilter reads the controls back, and FilterDetails renders whatever
 * filter sits in the JobListFilter field as a one-line summary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for FormJobGridAdvanceSearchWPF.xaml
    /// </summary>
    public partial class FormJobGridAdvanceSearchWPF : OKCancelDialogFormWPF
    {
        #region Fields

        public const string IconName = "toolStripButtonDownloadLog.Image";
        /// <summary>
        /// Static, so the "only my jobs" choice carries over to every later instance of this dialog
        /// in the process. Recent searches and SearchFilterToLoad restore the checkbox from it, not
        /// from the filter.
        /// </summary>
        public static bool MyJobs = false;
        private readonly string _AllJobStatusValue;
        /// <summary>
        /// Scratch filter that FilterDetails reads. FillRecentSearchCombo overwrites it once per
        /// MRU entry, so after construction it holds the last entry that parsed.
        /// </summary>
        public JobListFilter JobListFilter;
        #endregion

        #region Properties

        public ObservableCollection<JobStatusItemViewModel> JobStatusItems { get; set; }
        public ObservableCollection<RecentSearchItem> RecentSearchItems { get; } = new();
        /// <summary>
        /// Name of the logged-in client user. The "only my jobs" checkbox writes it into the user
        /// box, and FilterDetails compares against it.
        /// </summary>
        public UserInfo CurrentUser = new UserInfo(JaldaLinContext.Client.UserContext.Name);

        public JobListFilter SearchFilterToLoad { get; set; }
        public ServerHealthInfo[] ServerHealthInfos { get; set; }
        #endregion

        #region Constructor

        public FormJobGridAdvanceSearchWPF()
        {
            InitializeComponent();

            Loaded += FormJobGridAdvanceSearch_Load;

            // Runs before Loaded, so the recent searches exist before the status list and server
            // list are built in InitUI.
            FillRecentSearchCombo();
            comboBoxRecentSearch.SelectionChanged += ComboBoxRecentSearch_SelectedIndexChanged;
            // Text of the "All" status group, matched case-insensitively against item names to
            // tell the catch-all entry apart from real statuses.
            _AllJobStatusValue = JobStatusGroups.All.ToString();
            HideFeatures();
        }

        private void HideFeatures()
        {
            // Cloud deployments get no server selector. GetAdvanceSearchFilter then finds no
            // selection and leaves ServerName unset.
            if (JaldaLinContext.IsCloudDeployment)
            {
                lblServers.Visibility = System.Windows.Visibility.Collapsed;
                comboBoxServers.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

        #region Methods


        /// <summary>
        /// Copies a chosen recent search into every control. The filter is read through reflection
        /// from the selected item's "Value" property, which RecentSearchItem supplies.
        /// </summary>
        private void ComboBoxRecentSearch_SelectedIndexChanged(object sender, EventArgs e)
        {
            var jobListFilter = comboBoxRecentSearch.SelectedItem?.GetType()
                .GetProperty("Value")
                .GetValue(comboBoxRecentSearch.SelectedItem, null) as JobListFilter;

            if (jobListFilter != null)
            {
                comboBoxServers.SelectedItem = jobListFilter.ServerName;
                txtJobName.Text = jobListFilter.SearchText;
                enumComboBoxJobType.CurrentEnumValue = jobListFilter.JobType;
                // Raised only while the date range is set from code, so
                // EnumComboBoxDateRange_DropDownClosed won't open the custom-date dialog. It is
                // lowered again once the stored dates have been copied.
                IsAdvanceSearchApplied = true;
                enumComboBoxDateRange.CurrentEnumValue = jobListFilter.JobStartDateRange;
                checkBoxOnlyMyJobs.IsChecked = MyJobs;
                checkBoxShowParentJobOnly.IsChecked= jobListFilter.IsParentChecked;
                textBoxUser.Text = jobListFilter.FilterUser?.FullUserName;
                if (jobListFilter.JobStartDateRange == DateRangeType.CustomRange)
                {
                    _startDateForCustomDateRangeFilter = jobListFilter.FromDate;
                    _endDateForCustomDateRangeFilter = jobListFilter.ToDate;
                }
                IsAdvanceSearchApplied = false;

                // An empty status list means "all statuses", the same convention
                // GetSelectedJobStatus uses when writing a filter. Otherwise only the statuses
                // whose enum name matches an item are checked, and names with no item are skipped.
                if (jobListFilter.JobStatusAdvanceSearch.Count > 0)
                {
                    JobStatusItems.ForEach(x => x.IsChecked = false);

                    foreach (var jobStatus in jobListFilter.JobStatusAdvanceSearch)
                    {
                        var name = Enum.GetName(typeof(JobStatusGroups), jobStatus);
                        var statusItem = JobStatusItems.FirstOrDefault(j => j.Name == name);

                        if (statusItem != null)
                        {
                            statusItem.IsChecked = true;
                        }
                    }
                }
                else
                {
                    JobStatusItems.ForEach(x => x.IsChecked = true);
                }
            }
        }

        /// <summary>
        /// Builds a readable summary of the JobListFilter field by appending one localized fragment
        /// per non-default criterion, each followed by a comma. Example: a server "S1" plus search
        /// text "abc" gives the two fragments with " S1," and " abc,", and the final trim drops the
        /// last comma.
        /// </summary>
        public string FilterDetails()
        {
            string filterDetail = string.Empty;

            // The "All servers" description is the stored default; FillRecentSearchCombo
            // substitutes it when a saved filter has no server.
            if (JobListFilter.ServerName != ServerFilter.AllServers.GetDescription())
            {               
                filterDetail += string.Format(Localizable.Strings.ServerNameP0, " " + JobListFilter.ServerName + ",");
            }

            if (!string.IsNullOrEmpty(JobListFilter.SearchText))
            {                
                filterDetail += string.Format(Localizable.Strings.SearchTextP0, " " + JobListFilter.SearchText + ",");
            }
            if (JobListFilter.JobType != BatchJobType.All)
            {
                filterDetail += string.Format(Localizable.Strings.JobTypeP0, $" {JobListFilter.JobType},");
            }

            if (JobListFilter.JobStartDateRange != DateRangeType.All)
            {
                filterDetail += string.Format(Localizable.Strings.DateRangeP0, $" {JobListFilter.JobStartDateRange},");
            }

            if (JobListFilter.IsParentChecked)
            {                
                filterDetail += string.Format(Localizable.Strings.ShowOnlyParentJobsP0, $" {JobListFilter.IsParentChecked},");
            }

            if (!string.IsNullOrEmpty(JobListFilter.FilterUser?.FullUserName))
            {               
                filterDetail += string.Format(Localizable.Strings.UserP0, " " + JobListFilter.FilterUser?.FullUserName + ",");
            }

            // The "only my jobs" fragment is added whenever the filter user's name equals the
            // current user's, even if the user fragment above was already added.
            if (JobListFilter.FilterUser?.FullUserName == CurrentUser?.FullUserName)
            {               
                filterDetail += string.Format(Localizable.Strings.ShowOnlyMyJobsP0, "true");
            }

            // Strips the trailing ", " left by the last fragment. If no criterion applied, the
            // result is an empty string.
            filterDetail = filterDetail.TrimEnd(' ', ',');
            return filterDetail;
        }
        /// <summary>
        /// Rebuilds the recent-search list. The combo is unbound before the collection is cleared
        /// and rebound only after it is refilled.
        /// </summary>
        private void FillRecentSearchCombo()
        {
            comboBoxRecentSearch.ItemsSource = null;
            RecentSearchItems.Clear();

            var mruJobList = JaldaLinContext.Client.UserContext.GetListForDisplay(Localizable.Strings.JobList);

            foreach (MruItem item in mruJobList)
            {
                try
                {
                    // Each MRU entry's name holds the filter as XML. An entry that fails to
                    // deserialize or summarize is swallowed by the empty catch and simply left
                    // out.
                    JobListFilter =
                (JobListFilter)XmlConverter.XmlToClassObject(item.Name, typeof(JobListFilter));

                    // A missing server name becomes the "All servers" description, so
                    // FilterDetails and the server combo see a value they recognise.
                    JobListFilter.ServerName = JobListFilter.ServerName ?? ServerFilter.AllServers.GetDescription();

                    // FilterDetails reads the JobListFilter field just assigned, so the assignment
                    // has to come first.
                    RecentSearchItems.Add(new RecentSearchItem
                    {
                        Value = JobListFilter,
                        Text = FilterDetails()
                    });
                }
                catch
                {
                }
            }
            comboBoxRecentSearch.ItemsSource = RecentSearchItems;
        }
        /// <summary>
        /// Creates a new JobListFilter from the current control state. ServerName, SearchText and
        /// FilterUser stay unset when their controls hold the "All servers" entry, no selection, or
        /// only whitespace.
        /// </summary>
        public JobListFilter GetAdvanceSearchFilter()
        {
            JobListFilter advancedSearchFilter = new JobListFilter();

            // With no selection, the null-conditional yields null, and null == false is false, so
            // ServerName stays unset just as for "All servers".
            if (comboBoxServers.SelectedItem?.ToString().Equals(ServerFilter.AllServers.GetDescription()) == false)
            {
                advancedSearchFilter.ServerName = comboBoxServers.SelectedItem as string;
            }
            if (!string.IsNullOrEmpty(txtJobName.Text.Trim()))
            {
                advancedSearchFilter.SearchText = txtJobName.Text.Trim();
            }

            if (!string.IsNullOrEmpty(textBoxUser.Text.Trim()))
            {
                advancedSearchFilter.FilterUser = new UserInfo(textBoxUser.Text.Trim());
            }

            advancedSearchFilter.JobType = (BatchJobType)enumComboBoxJobType.CurrentEnumValue;

            advancedSearchFilter.JobStartDateRange = (DateRangeType)enumComboBoxDateRange.CurrentEnumValue;

            // Custom dates are copied only for CustomRange. They come from the custom-date dialog
            // or from a loaded filter.
            if (advancedSearchFilter.JobStartDateRange == DateRangeType.CustomRange)
            {
                advancedSearchFilter.FromDate = _startDateForCustomDateRangeFilter;
                advancedSearchFilter.ToDate = _endDateForCustomDateRangeFilter;
            }

            advancedSearchFilter.JobStatusAdvanceSearch = GetSelectedJobStatus();

            // Typed user text takes precedence. The checkbox is consulted only when the box is
            // empty, and then it selects the current user or no user.
            if (string.IsNullOrEmpty(textBoxUser.Text.Trim()))

            {
                advancedSearchFilter.FilterUser = checkBoxOnlyMyJobs.IsChecked.GetValueOrDefault()
                    ? new UserInfo(JaldaLinContext.Client.UserContext.Name)
                    : null;
            }

            advancedSearchFilter.IsParentChecked = checkBoxShowParentJobOnly.IsChecked.GetValueOrDefault();
            return advancedSearchFilter;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            lblJobName.Content = $"{Localizable.Controls.FormJobGridAdvanceSearch_lblJobName_Text}:";
            lblJobType.Content = Localizable.Controls.JobFilterControl_labelJobType_Text;
            lblServers.Content = $"{Localizable.Menu.Servers}:";
            recentSearchLabel.Content = Localizable.Controls.RecentSearch_Text;
            labelStatus.Content = Localizable.Controls.JobFilterControl_labelStatus_Text;
            labelDateRange.Content = Localizable.Controls.JobFilterControl_labelDateRange_Text;
            checkBoxOnlyMyJobs.Content = Localizable.Controls.JobFilterControl_checkBoxOnlyMyJobs_Text;
            checkBoxShowParentJobOnly.Content = Localizable.Controls.FormJobGridAdvanceSearch_checkBoxShowParentJobOnly_Text;
            labelUser.Content = Localizable.Controls.AdvanceSearch_labelUser_Text;
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Runs on Loaded. It fills the lists, hooks up handlers, resets the enum combos to All and
        /// then, if present, overlays SearchFilterToLoad.
        /// </summary>
        private void InitUI()
        {
            FillServerList(comboBoxServers);
            // Also applies SearchFilterToLoad's status selection, so SearchFilterToLoad must be
            // set before the dialog loads.
            FillJobStatusList(typeof(JobStatusGroups));

            // Event handler for listBoxJobStatus
            listBoxJobStatus.SelectionChanged += ListBoxJobStatus_SelectionChanged;

            checkBoxOnlyMyJobs.Checked += CheckBoxOnlyMyJobs_CheckedChanged;
            checkBoxOnlyMyJobs.Unchecked += CheckBoxOnlyMyJobs_CheckedChanged;

            enumComboBoxJobType.EnumType = typeof(BatchJobType);
            enumComboBoxJobType.CurrentEnumValue = BatchJobType.All;

            enumComboBoxDateRange.EnumType = typeof(DateRangeType);
            enumComboBoxDateRange.CurrentEnumValue = DateRangeType.All;

            // Mirrors ComboBoxRecentSearch_SelectedIndexChanged. Unlike that path, a null or empty
            // server name leaves the combo on the entry FillServerList selected.
            if (SearchFilterToLoad != null)
            {
                txtJobName.Text = string.IsNullOrEmpty(SearchFilterToLoad.SearchText)
                    ? string.Empty
                    : SearchFilterToLoad.SearchText;

                textBoxUser.Text = string.IsNullOrEmpty(SearchFilterToLoad.FilterUser?.FullUserName)
                    ? string.Empty
                    : SearchFilterToLoad.FilterUser?.FullUserName;

                enumComboBoxJobType.CurrentEnumValue = SearchFilterToLoad.JobType;

                enumComboBoxDateRange.CurrentEnumValue = SearchFilterToLoad.JobStartDateRange;

                if (SearchFilterToLoad.JobStartDateRange == DateRangeType.CustomRange)
                {
                    _startDateForCustomDateRangeFilter = SearchFilterToLoad.FromDate;
                    _endDateForCustomDateRangeFilter = SearchFilterToLoad.ToDate;
                }

                if (!string.IsNullOrEmpty(SearchFilterToLoad.ServerName))
                {
                    comboBoxServers.SelectedItem = SearchFilterToLoad.ServerName;
                }

                checkBoxShowParentJobOnly.IsChecked = SearchFilterToLoad.IsParentChecked;

                checkBoxOnlyMyJobs.IsChecked = MyJobs;
            }

            // Hooked last, after the loaded date range has been applied to the combo.
            enumComboBoxDateRange.DropDownClosed += EnumComboBoxDateRange_DropDownClosed;

            Icon = IconManager.GetIcon(IconName);
        }

        /// <summary>
        /// Keeps the static MyJobs in step with the checkbox. Checking it puts the current user's
        /// name in the user box, and unchecking clears the box, which GetAdvanceSearchFilter then
        /// reads.
        /// </summary>
        private void CheckBoxOnlyMyJobs_CheckedChanged(object sender, EventArgs e)
        {
            MyJobs = checkBoxOnlyMyJobs.IsChecked == true;

            if (checkBoxOnlyMyJobs.IsChecked.GetValueOrDefault())
            {
                textBoxUser.Text = CurrentUser?.FullUserName;

            }
            else
            {
                textBoxUser.Text = string.Empty;
            }

        }
        /// <summary>
        /// Creates one checked item per enum value, in enum order, and binds the list box to the
        /// new collection. A loaded filter with at least one status then unchecks all items and
        /// re-checks only the matching ones.
        /// </summary>
        private void FillJobStatusList(Type enumType)
        {
            JobStatusItems = new ObservableCollection<JobStatusItemViewModel>();

            var str = Enum.GetValues(enumType);
            foreach (var item in str)
            {
                JobStatusItems.Add(new JobStatusItemViewModel
                {
                    Name = item.ToString(),
                    IsChecked = true,
                });
            }
            listBoxJobStatus.ItemsSource = JobStatusItems;

            if (SearchFilterToLoad?.JobStatusAdvanceSearch is { Count: > 0 })
            {
                JobStatusItems.ForEach(x => x.IsChecked = false);

                foreach (var item in SearchFilterToLoad.JobStatusAdvanceSearch)
                {
                    JobStatusItems.First(x => x.Name.Equals(EnumProcessor.GetName(item))).IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Converts checked items back to enum values. It returns an empty list, meaning no status
        /// restriction, when there are no items, when the "All" item is checked, or when the item
        /// count is one less than the list box's item count.
        /// </summary>
        private List<JobStatusGroups> GetSelectedJobStatus()
        {
            List<JobStatusGroups> jobStatus = new();

            if (JobStatusItems.Count == 0)
            {
                return jobStatus;
            }

            if (JobStatusItems.Any(x => x.Name.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase) && x.IsChecked))
            {
                return jobStatus;
            }

            if (JobStatusItems.Count == listBoxJobStatus.Items.Cast<JobStatusItemViewModel>().Count() - 1)
            {
                return jobStatus;
            }

            foreach (var item in JobStatusItems)
            {
                if (item.IsChecked)
                {
                    // Item names come from Enum.GetValues in FillJobStatusList, so they parse back
                    // to JobStatusGroups.
                    jobStatus.Add((JobStatusGroups)Enum.Parse(typeof(JobStatusGroups), item.Name));
                }
            }
            return jobStatus;
        }

        /// <summary>
        /// Puts "All servers" first and then one entry per known server. With no health info it
        /// throws and the catch shows the error, leaving only the "All" entry and no selection.
        /// </summary>
        private void FillServerList(System.Windows.Controls.ComboBox serverComboBox)
        {
            try
            {
                serverComboBox.Items.Add(ServerFilter.AllServers.GetDescription());

                if (ServerHealthInfos != null)
                {
                    foreach (var item in ServerHealthInfos)
                    {
                        serverComboBox.Items.Add(item.ServerName);
                    }
                }
                else
                {
                    throw new ServerException(Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
                }
                serverComboBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void FormJobGridAdvanceSearch_Load(object sender, System.EventArgs e)
        {
            // The base dialog's custom button is hidden, and the OK button is relabelled as the
            // search button.
            ShowCustomButton = System.Windows.Visibility.Hidden;
            OKButtonText = Localizable.Controls.FormJobGridAdvanceSearch_buttonSearch_Text;

            InitUI();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog. The caller then reads
            // GetAdvanceSearchFilter.
            DialogResult = true;
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Treats a list-box selection change as a checkbox toggle. Selecting or deselecting the
        /// "All" item sets every item to match. Any other item flips its own check state, after
        /// which "All" is cleared if anything is unchecked, or set if everything is checked.
        /// </summary>
        private void ListBoxJobStatus_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            JobStatusItemViewModel allItem = JobStatusItems.FirstOrDefault(x =>
                x.Name.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase));

            bool isAllItemAdded = e.AddedItems.Cast<JobStatusItemViewModel>().Any(x =>
                x.Name.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase));

            bool isAllItemRemoved = e.RemovedItems.Cast<JobStatusItemViewModel>().Any(x =>
                x.Name.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase));
            if (isAllItemAdded || isAllItemRemoved)
            {
                var isChecked = isAllItemAdded;
                foreach (var item in JobStatusItems)
                {
                    item.IsChecked = isChecked;
                }
                if (allItem != null)
                {
                    allItem.IsChecked = isChecked;
                }
            }
            else
            {
                JobStatusItemViewModel affectedItem;

                if (e.AddedItems.Count > 0)
                {
                    affectedItem = e.AddedItems[0] as JobStatusItemViewModel;
                }
                else if (e.RemovedItems.Count > 0)
                {
                    affectedItem = e.RemovedItems[0] as JobStatusItemViewModel;
                }
                else
                {
                    affectedItem = new JobStatusItemViewModel();
                }

                // Only the first added or removed item is toggled, and it is matched back into the
                // collection by name.
                var state = !affectedItem.IsChecked;
                JobStatusItems.FirstOrDefault(item => item.Name == affectedItem.Name).IsChecked = state;

                var notAllBoxesIsChecked = JobStatusItems.Any(x => x.IsChecked == false);
                if (allItem != null && notAllBoxesIsChecked)
                {
                    allItem.IsChecked = false;
                }

                else
                {
                    if (allItem != null && JobStatusItems.All(x => x.IsChecked))
                    {
                        allItem.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Custom date range bounds. They stay at the DateTime default until the custom-date dialog
        /// or a loaded filter sets them.
        /// </summary>
        private DateTime _endDateForCustomDateRangeFilter;
        private DateTime _startDateForCustomDateRangeFilter;
        /// <summary>
        /// Suppresses the custom-date dialog while the date range is being changed from code.
        /// </summary>
        public bool IsAdvanceSearchApplied = false;

        private void EnumComboBoxDateRange_DropDownClosed(object sender, EventArgs e)
        {
            var comboBox = sender as System.Windows.Controls.ComboBox;

            if (comboBox == null || comboBox.SelectedItem == null)
            {
                return;
            }

            // The combo shows enum descriptions, so the selected text is mapped back to a
            // DateRangeType before the comparison.
            if ((DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), enumComboBoxDateRange.SelectedItem as string) == DateRangeType.CustomRange && !IsAdvanceSearchApplied)
            {
                var form = new FormCustomDateRangeFilterWPF
                {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };

                // The dialog opens prefilled with the last custom range, so reopening it keeps the
                // earlier dates.
                form.SetDates(_startDateForCustomDateRangeFilter, _endDateForCustomDateRangeFilter);

                if (form.ShowDialog().GetValueOrDefault())
                {
                    _startDateForCustomDateRangeFilter = form.StartDate;
                    _endDateForCustomDateRangeFilter = form.EndDate;
                }
                else
                {
                    // Cancelling the custom-date dialog returns the combo to All, so a CustomRange
                    // selection is never left without dates the user confirmed.
                    enumComboBoxDateRange.SelectedItem = EnumProcessor.GetName(typeof(DateRangeType), DateRangeType.All);
                }
            }
        }
        /// <summary>
        /// Handles a status checkbox bound to a JobStatusItemViewModel. Checking the "All" box
        /// checks every item, while checking any other box changes nothing else.
        /// </summary>
        private void CheckBox_Checked(object sender, EventArgs e)
        {
            var checkbox = sender as System.Windows.Controls.CheckBox;
            var jobStatus = checkbox.DataContext as JobStatusItemViewModel;

            if (jobStatus.Name.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase))
            {
                JobStatusItems.ForEach(statusItem => statusItem.IsChecked = true);
            }
        }

        /// <summary>
        /// Unchecking "All" clears every item. Unchecking any other status clears only the "All"
        /// item, since not every status is selected anymore.
        /// </summary>
        private void CheckBox_Unchecked(object sender, EventArgs e)
        {
            var checkbox = sender as System.Windows.Controls.CheckBox;
            var jobStatus = checkbox.DataContext as JobStatusItemViewModel;

            if (jobStatus.Name.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase))
            {
                JobStatusItems.ForEach(statusItem => statusItem.IsChecked = false);
            }
            else
            {
                var allJobStatus = JobStatusItems.FirstOrDefault(x =>
                    x.Name.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase));

                if (allJobStatus != null)
                    allJobStatus.IsChecked = false;
            }
        }
        #endregion
    }
}
