/*
 * Drives the date-range drop-down of the job list and writes the choice into
 * JobListFilter.JobStartDateRange. It works like the server log version: the items come from the
 * DateRangeType descriptions, and code-driven selections are hidden from the handler by
 * _ModifiedByRefresh. On each user selection the heading is reset to its default text, a custom
 * range gets its dates from a dialog, and ApplyFilterAsync runs. If ApplyFilterAsync returns
 * false, the earlier range is put back in both the filter and the combo, and the heading is
 * restored to the text it had just before the call.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager.Controls;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.Windows;

namespace Selmerel.ServerManager
{
  public class ToolBarButtonDateRangeComboForJobFilter: WPFBarComboBoxCommand,IToolbarControl
  {
    #region Constructor
    private readonly ToolbarJobDateRangeCombo _toolbarJobDateRangeCombo;

    public ToolBarButtonDateRangeComboForJobFilter(JobInfoListControlWPF jobInfoListControl) : 
      base("DateRange", "Date Range", Localization.Localizable.Menu.DateRange, true)
    {
      // Command object returned by Command; it is built around this combo.
      _toolbarJobDateRangeCombo = new ToolbarJobDateRangeCombo(this);
      JobInfoListControl = jobInfoListControl;
      Style = SelmerelBarComboBoxCommandStyle.DropDownList;
      SelectedItemChanged += combo_SelectedIndexChanged;
      ToolTipEnabled = true;
      ToolTipText = Localization.Localizable.Menu.DateRange;

      FillCombo();
    }
    #endregion
    #region Properties
    public JobInfoListControlWPF JobInfoListControl { get; set; }

    public override ICommand Command
    {
      get { return _toolbarJobDateRangeCombo; }
      // Command can only be read; assigning it throws NotImplementedException.
      set => throw new NotImplementedException();
    }
    #endregion
    #region Methods
    
    public override void SetEnabled()
    {
      Enabled = !IsServerDown();
    }

    /// <summary>
    /// Selects the matching item without running the handler; an unknown description leaves the
    /// selection as it is.
    /// </summary>
    public void Reset(DateRangeType dateRange)
    {
      _ModifiedByRefresh = true;

      string description = EnumProcessor.GetDescription(typeof(DateRangeType), dateRange);

      if (Items.Contains(description))
      {
        SelectedIndex = Items.IndexOf(description);
      }

      _ModifiedByRefresh = false;
    }
    public void FillCombo()
    {
      foreach (string description in EnumProcessor.GetDescriptions(typeof(DateRangeType)))
      {
        Items.Add(description);
      }
      // The initial selection is made under the flag, so filling never starts a filter run.
      _ModifiedByRefresh = true;
      SelectedIndex = 0;
      _ModifiedByRefresh = false;
    }

    private async void combo_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (_ModifiedByRefresh)
          return;
        var toolbarBarComboBox = (ISelmerelBarComboBoxCommand)sender;
        // Stored as an int because it serves both as an index into Items on cancel and, cast back
        // to the enum, as the rollback value when the filter is refused.
        int previous = (int)JobInfoListControl.JobListFilter.JobStartDateRange;
        JobInfoListControl.JobListFilter.JobStartDateRange = (DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), toolbarBarComboBox.SelectedItem?.ToString());

        // The heading is reset before the custom-range branch, so a range appended below goes onto
        // the default text instead of onto earlier additions.
        JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = Localization.Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text;

        if (JobInfoListControl.JobListFilter.JobStartDateRange == DateRangeType.CustomRange)
        {
          var dlg = new FormCustomDateRangeFilterWPF();
          dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
          var dlgResult = dlg.ShowDialog();
          // A null or false dialog result counts as a cancel.
          if (dlgResult.GetValueOrDefault())
          {
            JobInfoListControl.PauseAutoRefresh();
            JobInfoListControl.JobListFilter.FromDate = dlg.StartDate;
            // Today's end day becomes the current time; any other end day becomes 23:59:59 on that
            // day.
            JobInfoListControl.JobListFilter.ToDate = dlg.EndDate == DateTime.Now.Date ? DateTime.Now : dlg.EndDate.AddHours(23).AddMinutes(59).AddSeconds(59);
            JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text +=
              string.Format(Localization.Localizable.Messages.DateRangeFromP0ToP1.Text, JobInfoListControl.JobListFilter.FromDate.ToString("MMMM dd,yyyy"),
            JobInfoListControl.JobListFilter.ToDate.ToString("MMMM dd,yyyy"));
          }
          else
          {
            // Cancel restores the previous range and item under the flag, then returns without
            // refiltering; the dates in the filter are left unchanged.
            _ModifiedByRefresh = true;
            JobInfoListControl.JobListFilter.JobStartDateRange = (DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), toolbarBarComboBox.Items[previous].ToString());
            SelectedIndex = previous;
            _ModifiedByRefresh = false;
            return;
          }
        }

        // Saves the heading, including any appended range, so it can be written back after
        // ApplyFilterAsync whatever the result.
        string naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;

        if (!await JobInfoListControl.ApplyFilterAsync(true))
        {
          // A false result means the filter was not taken, so the range and the selection both
          // return to their earlier values.
          JobInfoListControl.JobListFilter.JobStartDateRange = (DateRangeType)previous;
          _ModifiedByRefresh = true;
          SelectedIndex = previous;
          _ModifiedByRefresh = false;
        }
        JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = naviagtionText;
      }
      catch (Exception exception)
      {
        // The handler is async void, so every exception is handled here rather than escaping.
        ServerCommandBase.HandleServerException(exception);
      }
    }
    #endregion
    #region Helper Methods
    protected bool IsServerDown() => JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
    #endregion
    #region Toolbar - DateRangeCombo
    private class ToolbarJobDateRangeCombo : ServerCommandBase
    {
      private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;
      public ToolbarJobDateRangeCombo(ISelmerelBarComboBoxCommand barComboBox)
      {
        _barComboBoxCommand = barComboBox;
      }
    }
    #endregion
  }
}
