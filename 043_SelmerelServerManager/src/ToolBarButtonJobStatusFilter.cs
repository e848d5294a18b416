/*
 * Filters the job list by status through a drop-down with eight fixed menu texts. A user selection
 * maps the text to a JobStatusGroups value, stores it in JobListFilter.JobStatus and awaits
 * ApplyFilterAsync, with the wait cursor on for the whole run. If the filter is refused, the
 * previous status is mapped back to its menu text to reselect that item. Code-driven selections
 * from FillCombo and Reset are made with _ModifiedByRefresh set, so the handler returns at once
 * for them.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager.Controls;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace Selmerel.ServerManager
{
  public class ToolBarButtonJobStatusFilter : WPFBarComboBoxCommand, IToolbarControl
  {
    /// <summary>
    /// Command object returned by Command; it is built around this combo.
    /// </summary>
    private readonly ToolbarJobStatusCombo _toolbarJobStatusCombo;

    #region Constructor and Properties
    public ToolBarButtonJobStatusFilter(JobInfoListControlWPF jobInfoListControl) :
      base("JobStatus", "JobStatus", Localization.Localizable.Menu.JobStatus, true)
    {
      _toolbarJobStatusCombo = new ToolbarJobStatusCombo(this);

      JobInfoListControl = jobInfoListControl;
      Style = SelmerelBarComboBoxCommandStyle.DropDownList;
      SelectedItemChanged += combo_SelectedIndexChanged;
      ToolTipEnabled = true;
      ToolTipText = "Job Status Filter";

      FillCombo();
    }

    public JobInfoListControlWPF JobInfoListControl { get; set; }

    public override ICommand Command
    {
      get { return _toolbarJobStatusCombo; }
      // Command can only be read; assigning it throws NotImplementedException.
      set => throw new NotImplementedException();
    }

    public override void SetEnabled()
    {
      Enabled = !IsServerDown();
    }

    /// <summary>
    /// Looks up the enum description of jobStatus and moves the selection only if Items holds that
    /// exact text; otherwise the selection stays.
    /// </summary>
    public void Reset(JobStatusGroups jobStatus)
    {
      _ModifiedByRefresh = true;

      string description = EnumProcessor.GetDescription(typeof(JobStatusGroups), jobStatus);

      if (Items.Contains(description))
      {
        SelectedIndex = Items.IndexOf(description);
      }

      _ModifiedByRefresh = false;
    }


    #endregion Constructor and Properties

    public void FillCombo()
    {
      // Items are cleared first, so a refill replaces the list; ALLJOBS at index 0 is the default
      // selection.
      Items.Clear();
      var menuText = Localization.Localizable.Menu;
      Items.Add(menuText.ALLJOBS);
      Items.Add(menuText.ACTIVEJOBS);
      Items.Add(menuText.RUNNINGJOBS);
      Items.Add(menuText.QUEDEDJOBS);
      Items.Add(menuText.SUCCESSJOBS);
      Items.Add(menuText.ERRORJOBS);
      Items.Add(menuText.TERMINATEDJOBS);
      Items.Add(menuText.HIBERNATEDJOBS);
      _ModifiedByRefresh = true;
      SelectedIndex = 0;
      _ModifiedByRefresh = false;
    }
    private async void combo_SelectedIndexChanged(Object sender, EventArgs e)
    {
      try
      {
        if (_ModifiedByRefresh)
          return;
        // The cursor is turned back off in the finally block, so an early return or an exception
        // also restores it.
        Application.UseWaitCursor = true;
        // Kept so a refused filter can restore both the filter value and the matching item.
        JobStatusGroups existingFilter = JobInfoListControl.JobListFilter.JobStatus;
        var toolbarBarComboBox = (ISelmerelBarComboBoxCommand)sender;
        JobInfoListControl.JobListFilter.JobStatus = 0;
        var selectedItem = toolbarBarComboBox.SelectedItem?.ToString();
        // Null or unmatched text maps to All.
        JobInfoListControl.JobListFilter.JobStatus = GetJobStatusForMenuText(selectedItem);
        // Saved so the heading can be put back after ApplyFilterAsync.
        string naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;

        if (!await JobInfoListControl.ApplyFilterAsync(true))
        {
          JobInfoListControl.JobListFilter.JobStatus = existingFilter;
          _ModifiedByRefresh = true;
          // The item is found by text, e.g. a previous Error maps to ERRORJOBS at index 5; Done
          // shares SUCCESSJOBS and lands on index 4.
          SelectedIndex = Items.IndexOf(GetMenuTextForJobStatusGroup(existingFilter));
          _ModifiedByRefresh = false;
        }
        JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = naviagtionText;
      }
      catch (Exception exception)
      {
        // The handler is async void, so every exception is handled here instead of escaping.
        ServerCommandBase.HandleServerException(exception);
      }
      finally
      {
        Application.UseWaitCursor = false;
      }
    }

    /// <summary>
    /// Compares the item text with each menu text in turn, so the mapping depends on Items holding
    /// these exact localized strings.
    /// </summary>
    private JobStatusGroups GetJobStatusForMenuText(string selectedItem)
    {
      if (selectedItem == Localization.Localizable.Menu.ACTIVEJOBS)
      {
        return JobStatusGroups.Active;
      }
      else if (selectedItem == Localization.Localizable.Menu.RUNNINGJOBS)
      {
        return JobStatusGroups.Running;
      }
      else if (selectedItem == Localization.Localizable.Menu.QUEDEDJOBS)
      {
        return JobStatusGroups.Queued;
      }
      else if (selectedItem == Localization.Localizable.Menu.SUCCESSJOBS)
      {
        return JobStatusGroups.Success;
      }
      else if (selectedItem == Localization.Localizable.Menu.ERRORJOBS)
      {
        return JobStatusGroups.Error;
      }
      else if (selectedItem == Localization.Localizable.Menu.TERMINATEDJOBS)
      {
        return JobStatusGroups.Terminated;
      }
      else if (selectedItem == Localization.Localizable.Menu.HIBERNATEDJOBS)
      {
        return JobStatusGroups.Hibernated;
      }
      else
      {
        return JobStatusGroups.All;
      }
    }

    /// <summary>
    /// Reverse of GetJobStatusForMenuText, except that Done shares the Success text, so Done comes
    /// back as Success after a round trip; unknown values map to ALLJOBS.
    /// </summary>
    private string GetMenuTextForJobStatusGroup(JobStatusGroups status)
    {

      switch (status)
      {
        case JobStatusGroups.All:
          return Localization.Localizable.Menu.ALLJOBS;
        case JobStatusGroups.Queued:
          return Localization.Localizable.Menu.QUEDEDJOBS;
        case JobStatusGroups.Running:
          return Localization.Localizable.Menu.RUNNINGJOBS;
        case JobStatusGroups.Error:
          return Localization.Localizable.Menu.ERRORJOBS;
        case JobStatusGroups.Done:
        case JobStatusGroups.Success:
          return Localization.Localizable.Menu.SUCCESSJOBS;
        case JobStatusGroups.Hibernated:
          return Localization.Localizable.Menu.HIBERNATEDJOBS;
        case JobStatusGroups.Terminated:
          return Localization.Localizable.Menu.TERMINATEDJOBS;
        case JobStatusGroups.Active:
          return Localization.Localizable.Menu.ACTIVEJOBS;
        default:
          return Localization.Localizable.Menu.ALLJOBS;
      }
    }

    #region Helper Methods
    /// <summary>
    /// The server counts as down when any link in the chain, or the server name, is null.
    /// </summary>
    protected bool IsServerDown() => JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
    #endregion

    #region Toolbar - JobStatusCombo
    private class ToolbarJobStatusCombo : ServerCommandBase
    {
      private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;
      public ToolbarJobStatusCombo(ISelmerelBarComboBoxCommand barComboBox)
      {
        _barComboBoxCommand = barComboBox;
      }
    }
    #endregion
  }
}
