/*
 * A job-search dialog that turns its controls into a JobListFilter and back. The constructor fills
 * the recent-search combo from the user's saved "JobList" entries, and the Load event then fills
 * servers, statuses and enum combos and applies SearchFilterToLoad. Picking a recent search copies
 * that filter into the controls, and GetAdvanceSearchFilter reads the controls into a new filter.
 * The status list keeps its "All" item in step with the other items, and choosing a custom date
 * range opens a date dialog. The JobListFilter field is the input FilterDetails summarises, and
 * the static MyJobs flag is shared by every instance of the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.ServerManager.Controls
{
  public partial class FormJobGridAdvanceSearch : OKCancelDialogForm
  {
     /// <summary>
     /// Read only by the Load handler, so it must be set before the dialog is shown to take effect.
     /// </summary>
     public JobListFilter SearchFilterToLoad { get; set; }
    /// <summary>
    /// Must be set before the dialog is shown; if it is null, the server combo holds only the
    /// all-servers entry and an error is shown.
    /// </summary>
    public ServerHealthInfo[] ServerHealthInfos { get; set; }

    /// <summary>
    /// Name of JobStatusGroups.All, compared case-insensitively with each status item's display
    /// text to find the "All" item.
    /// </summary>
    private readonly string _AllJobStatusValue;
    /// <summary>
    /// The start and end dates are copied into a filter only when the date range is CustomRange.
    /// </summary>
    private DateTime _startDateForCustomDateRangeFilter;
    private DateTime _endDateForCustomDateRangeFilter;

    /// <summary>
    /// Input for FilterDetails; FillRecentSearchCombo overwrites it for each saved entry, so
    /// afterwards it holds the last entry that converted.
    /// </summary>
    public JobListFilter JobListFilter;

    public UserInfo CurrentUser = new UserInfo(JaldaLinContext.Client.UserContext.Name);

    public FormJobGridAdvanceSearch()
    {
      InitializeComponent();

      ShowCustomButton = false;
      // Runs before the handler below is attached, so filling the combo does not push a filter
      // into the controls.
      FillRecentSearchCombo();

      comboBoxRecentSearch.SelectedIndexChanged += ComboBoxRecentSearch_SelectedIndexChanged;

      _AllJobStatusValue = JobStatusGroups.All.ToString();
    }

    public bool IsAdvanceSearchApplied;
    public static bool MyJobs;
   
    /// <summary>
    /// Items are anonymous objects, so the filter is read through reflection on their "Value"
    /// property; a null selection gives a null filter and nothing changes.
    /// </summary>
    private void ComboBoxRecentSearch_SelectedIndexChanged(object sender, EventArgs e)
    {
      var jobListFilter = comboBoxRecentSearch.SelectedItem?.GetType().GetProperty("Value")
        .GetValue(comboBoxRecentSearch.SelectedItem, null) as JobListFilter;

      if (jobListFilter != null)
      {
        comboBoxServers.SelectedItem = jobListFilter.ServerName;
        txtJobName.Text = jobListFilter.SearchText;

        enumComboBoxJobType.CurrentEnumValue = jobListFilter.JobType;
        // Set to true while the date range is set, so EnumComboBoxDateRange_SelectedIndexChanged
        // does not open the custom-date dialog for a loaded CustomRange; it is reset a few lines
        // below.
        IsAdvanceSearchApplied = true;
        enumComboBoxDateRange.CurrentEnumValue = jobListFilter.JobStartDateRange;
        // Setting this can fire CheckBoxOnlyMyJobs_CheckedChanged, which writes the current user
        // into textBoxUser; the next lines then replace it with the filter's user.
        checkBoxOnlyMyJobs.Checked = MyJobs;
        checkBoxShowParentJobOnly.Checked = jobListFilter.IsParentChecked;
        textBoxUser.Text = jobListFilter.FilterUser?.FullUserName;

        if (jobListFilter.JobStartDateRange == DateRangeType.CustomRange)
        {
          _startDateForCustomDateRangeFilter = jobListFilter.FromDate;
          _endDateForCustomDateRangeFilter = jobListFilter.ToDate;
        }

        IsAdvanceSearchApplied = false;

        // Every item is cleared first, and then only the items whose Name equals an enum name in
        // the filter are checked again; names with no item are skipped.
        if (jobListFilter.JobStatusAdvanceSearch.Count > 0)
        {
          for (int i = 0; i < listViewJobStatus.Items.Count; i++)
          {
            listViewJobStatus.Items[i].Checked = false;
          }

          foreach (JobStatusGroups jobStatusGroup in jobListFilter.JobStatusAdvanceSearch)
          {

            var description = Enum.GetName(typeof(JobStatusGroups), jobStatusGroup);
            if (listViewJobStatus.Items.ContainsKey(description))
            {
              listViewJobStatus.Items[listViewJobStatus.Items.IndexOfKey(description)].Checked = true;
            }
          }
        }
        else  //if no status is in the filter then all statuses are checked 
        {
          listViewJobStatus.Items.Cast<ListViewItem>().ToList().ForEach(x => x.Checked = true);
        }
      }
    }

   
    /// <summary>
    /// Each part that differs from its default is added as a localized format string followed by a
    /// comma, and the final TrimEnd strips the trailing space and comma of the last part. The "only
    /// my jobs" part is added whenever the filter user's full name equals the current user's.
    /// </summary>
    public string FilterDetails()
    {
      string filterDetails = string.Empty;
      if (JobListFilter.ServerName !=
          ServerFilter.AllServers.GetDescription())
      {
        filterDetails += string.Format(Strings.ServerNameP0, $" {JobListFilter.ServerName}" + ",");
      }
      if (!string.IsNullOrEmpty(JobListFilter.SearchText))
      {
        filterDetails +=  string.Format(Strings.SearchTextP0, $" {JobListFilter.SearchText}" + ",");
      }
      if (JobListFilter.JobType != BatchJobType.All)
      {
        filterDetails += string.Format(Strings.JobTypeP0, $" {JobListFilter.JobType},");
      }
      if (JobListFilter.JobStartDateRange != DateRangeType.All)
      {
        filterDetails += string.Format(Strings.DateRangeP0, $" {JobListFilter.JobStartDateRange},");
      }
      if (JobListFilter.IsParentChecked)
      {
        filterDetails +=  string.Format(Strings.ShowOnlyParentJobsP0, $" {JobListFilter.IsParentChecked},");
      }
      if (!string.IsNullOrEmpty(JobListFilter.FilterUser?.FullUserName))
      {
        filterDetails += string.Format(Strings.UserP0, $" {JobListFilter.FilterUser?.FullUserName},");
      }
      if (JobListFilter.FilterUser?.FullUserName == CurrentUser?.FullUserName)
      {
        filterDetails += string.Format(Strings.ShowOnlyMyJobsP0, $"true");
      }

      filterDetails = filterDetails.TrimEnd(' ', ',');
      return filterDetails;
    }

    /// <summary>
    /// Each saved entry's Name is XML that is converted to a JobListFilter; entries that fail to
    /// convert are left out of the list. A missing server name is set to the all-servers
    /// description so that it matches the first server combo item.
    /// </summary>
    private void FillRecentSearchCombo()
    {
      comboBoxRecentSearch.Items.Clear();
      var lastUsedList = JaldaLinContext.Client.UserContext.GetListForDisplay("JobList");
      foreach (var lastUsedItem in lastUsedList)
      {
        try
        {
          JobListFilter = (JobListFilter)XmlConverter.XmlToClassObject(lastUsedItem.Name, typeof(JobListFilter));
          JobListFilter.ServerName = JobListFilter.ServerName ?? ServerFilter.AllServers.GetDescription();
          // The item pairs the filter with its FilterDetails summary, which the combo displays
          // through DisplayMember "Text".
          comboBoxRecentSearch.Items.Add(new { Value = JobListFilter, Text = FilterDetails() });
        }
        catch { }

                comboBoxRecentSearch.DisplayMember = "Text";
                comboBoxRecentSearch.ValueMember = "Value";
            }
    }


    /// <summary>
    /// Builds a fresh filter from the controls alone; nothing is carried over from
    /// SearchFilterToLoad or the JobListFilter field.
    /// </summary>
    public JobListFilter GetAdvanceSearchFilter()
    {
      var advanceSearchFilter = new JobListFilter();

      // A null selection makes the expression null, which the ?? turns into false, so ServerName
      // is left unset both for no selection and for the all-servers entry.
      if (!comboBoxServers.SelectedItem?.ToString().Equals(ServerFilter.AllServers.GetDescription()) ?? false)
      {
        advanceSearchFilter.ServerName = comboBoxServers.SelectedItem as string;
      }

      if (!string.IsNullOrEmpty(txtJobName.Text.Trim()))
      {
        advanceSearchFilter.SearchText = txtJobName.Text.Trim();
      }
      if (!string.IsNullOrEmpty(textBoxUser.Text.Trim()))
      {
        advanceSearchFilter.FilterUser = new UserInfo(textBoxUser.Text.Trim());
      }
      advanceSearchFilter.JobType = (BatchJobType)enumComboBoxJobType.CurrentEnumValue;

      advanceSearchFilter.JobStartDateRange = (DateRangeType)enumComboBoxDateRange.CurrentEnumValue;

      if (advanceSearchFilter.JobStartDateRange == DateRangeType.CustomRange)
      {
        advanceSearchFilter.FromDate = _startDateForCustomDateRangeFilter;
        advanceSearchFilter.ToDate = _endDateForCustomDateRangeFilter;
      }

      advanceSearchFilter.JobStatusAdvanceSearch = GetSelectedJobStatus();

      // Typed user text takes precedence; the "only my jobs" box decides FilterUser only when the
      // user box is empty.
      if (string.IsNullOrEmpty(textBoxUser.Text.Trim()))
      {
        advanceSearchFilter.FilterUser = checkBoxOnlyMyJobs.Checked ? new UserInfo(JaldaLinContext.Client.UserContext.Name) : null;
      }
      advanceSearchFilter.IsParentChecked = checkBoxShowParentJobOnly.Checked;

      return advanceSearchFilter;
    }

    protected override void LocalizeStrings()
    {
      base.LocalizeStrings();
      // The job-name and server labels get a ":" appended here, while the other labels take their
      // localized text as it is.
      OKButtonText = Localizable.Controls.FormJobGridAdvanceSearch_buttonSearch_Text;
      lblJobName.Text = Localizable.Controls.FormJobGridAdvanceSearch_lblJobName_Text + ":";
      lblJobType.Text = Localizable.Controls.JobFilterControl_labelJobType_Text;
      lblServers.Text = Localizable.Menu.Servers + ":";
      recentSearchLabel.Text = Localizable.Controls.RecentSearch_Text;
      labelStatus.Text = Localizable.Controls.JobFilterControl_labelStatus_Text;
      labelDateRange.Text = Localizable.Controls.JobFilterControl_labelDateRange_Text;
      checkBoxOnlyMyJobs.Text = Localizable.Controls.JobFilterControl_checkBoxOnlyMyJobs_Text;
      checkBoxShowParentJobOnly.Text = Localizable.Controls.FormJobGridAdvanceSearch_checkBoxShowParentJobOnly_Text;
      labelUser.Text = Localizable.Controls.AdvanceSearch_labelUser_Text;
    }

    /// <summary>
    /// Called from the Load handler. ItemChecked is attached only after the status list is filled,
    /// and the date-range handler only after the loaded values are set, so loading neither changes
    /// the "All" item nor opens the date dialog.
    /// </summary>
    private void InitUI()
    {
      FillServerList(comboBoxServers);

      FillJobStatusList(listViewJobStatus, typeof(JobStatusGroups));
      listViewJobStatus.ItemChecked += ListViewJobStatus_ItemChecked;
      checkBoxOnlyMyJobs.CheckedChanged += CheckBoxOnlyMyJobs_CheckedChanged;

      enumComboBoxJobType.EnumType = typeof(BatchJobType);
      enumComboBoxJobType.CurrentEnumValue = BatchJobType.All;

      enumComboBoxDateRange.EnumType = typeof(DateRangeType);
      enumComboBoxDateRange.CurrentEnumValue = DateRangeType.All;

      if (SearchFilterToLoad != null)
      {
        txtJobName.Text = string.IsNullOrEmpty(SearchFilterToLoad.SearchText) ? string.Empty : SearchFilterToLoad.SearchText;
        textBoxUser.Text = string.IsNullOrEmpty(SearchFilterToLoad.FilterUser?.FullUserName) ? string.Empty : SearchFilterToLoad.FilterUser?.FullUserName;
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
        checkBoxShowParentJobOnly.Checked = SearchFilterToLoad.IsParentChecked;
        // This can fire CheckBoxOnlyMyJobs_CheckedChanged, which puts the current user in
        // textBoxUser over the value loaded above.
        checkBoxOnlyMyJobs.Checked = MyJobs;
      }

      enumComboBoxDateRange.SelectedIndexChanged += EnumComboBoxDateRange_SelectedIndexChanged;
      Icon = WinFormsIconManager.GetIcon("toolStripButtonDownloadLog.Image");
    }

    private void CheckBoxOnlyMyJobs_CheckedChanged(object sender, EventArgs e)
    {
      // Static, so the choice is kept for the next instance of the dialog.
      MyJobs = checkBoxOnlyMyJobs.Checked;
      if (checkBoxOnlyMyJobs.Checked)
      {
        textBoxUser.Text = CurrentUser?.FullUserName;
      }
    }

    /// <summary>
    /// Every enum value becomes an item with Name set to the enum name and Text set to its
    /// description, all checked; a loaded filter with statuses then leaves only those checked,
    /// matched by Name.
    /// </summary>
    private void FillJobStatusList(ListView control, Type enumType)
    {
      var items = Enum.GetValues(enumType);

      foreach (var item in items)
        control.Items.Add(new ListViewItem()
        {
          Name = item.ToString(),
          Text = EnumProcessor.GetDescription(typeof(JobStatusGroups), item),
          Checked = true
        });
      if (SearchFilterToLoad != null)
      {
        if (SearchFilterToLoad?.JobStatusAdvanceSearch != null && SearchFilterToLoad?.JobStatusAdvanceSearch.Count > 0)
        {

          var items1 = control.Items.Cast<ListViewItem>().ToList();
          items1.ForEach(x => { x.Checked = false; });
          foreach (var item in SearchFilterToLoad.JobStatusAdvanceSearch)
          {
            items1.First(x => x.Name.Equals(item.GetName())).Checked = true;
          }
        }
      }
    }

    /// <summary>
    /// An empty list means no status restriction. It is returned when nothing is checked, when the
    /// "All" item is checked, or when all items but one are checked; for example, with "All" and
    /// four statuses, any four checked returns empty.
    /// </summary>
    private List<JobStatusGroups> GetSelectedJobStatus()
    {
      var checkedItems = listViewJobStatus.CheckedItems.Cast<ListViewItem>().ToList();
      var selectedItems = new List<JobStatusGroups>();

      if (checkedItems.Count == 0)
      {
        return selectedItems;
      }

      if (checkedItems.Any(x => x.Text.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase)))
      {
        return selectedItems;
      }

      if (checkedItems.Count == (listViewJobStatus.Items.Cast<ListViewItem>().Count() - 1))
      {
        // if all statuses except 'ALL' is checked
        return selectedItems;
      }

      foreach (var item in checkedItems)
      {
        // Item Name holds the enum name, so Enum.Parse turns it back into the value.
        selectedItems.Add((JobStatusGroups)Enum.Parse(typeof(JobStatusGroups), item.Name));
      }

      return selectedItems;
    }

    private void FillServerList(ComboBox serverComboBox)
    {
      try
      {
        serverComboBox.Items.Add(ServerFilter.AllServers.GetDescription());
        if (ServerHealthInfos == null)
        {
          throw new ServerException(Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
        }

        foreach (var serverHealthInfos in ServerHealthInfos)
        {
          serverComboBox.Items.Add(serverHealthInfos.ServerName);
        }

        // Reached only when ServerHealthInfos is set; otherwise the exception skips this and the
        // selection stays unset.
        serverComboBox.SelectedIndex = 0;
      }
      catch (Exception ex)
      {
        InfoBox.ShowError(ex);
      }
    }

    private void FormJobGridAdvanceSearch_Load(object sender, EventArgs e)
    {
      InitUI();
    }

    /// <summary>
    /// The four cases keep "All" in step with the other items, and each Checked change made here
    /// raises this handler again. Example with "All" plus four statuses, all checked: unchecking X
    /// unchecks "All"; in that nested call only three items are checked, not four, so the others
    /// stay checked. Checking X again brings the count to four, which checks "All".
    /// </summary>
    private void ListViewJobStatus_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      var allItems = listViewJobStatus.Items.Cast<ListViewItem>().ToList();

      if (!e.Item.Checked && !e.Item.Text.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase))
      {
        var allCheckboxes = allItems.Where(x => x.Text.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
        if (allCheckboxes != null)
        {
          allCheckboxes.Checked = false;
        }
        return;
      }

      if (e.Item.Checked && e.Item.Text.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase))
      {
        // if user has checked 'ALL' then all checkboxes will be checked
        allItems.ForEach(x => x.Checked = true);
        return;
      }

      // The count test tells a user unchecking "All" while every other item is checked from the
      // nested call in the first case, where one other item is already unchecked.
      if (!e.Item.Checked && e.Item.Text.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase) &&
        (listViewJobStatus.CheckedItems.Cast<ListViewItem>().ToList().Count == (allItems.Count - 1)))
      {
        // if user has unchecked 'ALL' then all checkboxes will be un-checked
        allItems.ForEach(x => x.Checked = false);
        return;
      }

      if (e.Item.Checked && listViewJobStatus.CheckedItems.Cast<ListViewItem>().ToList().Count == (allItems.Count - 1))
      {
        var allCheckboxes = allItems.Where(x => x.Text.Equals(_AllJobStatusValue, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
        if (allCheckboxes != null)
        {
          allCheckboxes.Checked = true;
          return;
        }
      }
    }

    /// <summary>
    /// Runs only while IsAdvanceSearchApplied is false. If the custom-date dialog is cancelled, the
    /// selection goes back to All; that raises this handler again, which then does nothing.
    /// </summary>
    private void EnumComboBoxDateRange_SelectedIndexChanged(object sender, EventArgs e)
    {
      DateRangeType selectedItem =
        (DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), enumComboBoxDateRange.SelectedItem as string);

      if (selectedItem == DateRangeType.CustomRange && IsAdvanceSearchApplied == false)
      {
        FormCustomDateRangeFilterWPF filterForm = new FormCustomDateRangeFilterWPF
        {
          WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
        };

        if (filterForm.ShowDialog().GetValueOrDefault())
        {
          _startDateForCustomDateRangeFilter = filterForm.StartDate;
          _endDateForCustomDateRangeFilter = filterForm.EndDate;
        }
        else
        {
          enumComboBoxDateRange.SelectedItem = EnumProcessor.GetName(typeof(DateRangeType), DateRangeType.All);
        }
      }
    }
  }
}
