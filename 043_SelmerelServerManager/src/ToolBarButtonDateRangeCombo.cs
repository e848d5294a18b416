/*
 * Drives the date-range drop-down on the server log toolbar and feeds the chosen range into the
 * event list's ServerEventFilter. The constructor fills the items from the DateRangeType
 * descriptions and selects the first one while _ModifiedByRefresh is set, so the selection handler
 * returns without filtering. A user selection maps the chosen text back to a DateRangeType, stores
 * it in the filter and, for a custom range, asks for dates in a dialog before ApplyFilterAsync
 * runs. Reset moves the selection under the same flag, so it changes only the display.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager.Controls;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.ComponentModel;
using System.Windows;

namespace Selmerel.ServerManager
{
  public class ToolBarButtonDateRangeCombo:WPFBarComboBoxCommand,IToolbarControl
  {
    #region Constructor
    /// <summary>
    /// Command object returned by the Command property; it is built around this combo.
    /// </summary>
    private readonly ToolbarDateRangeCombo _toolBarDateRangeCombo;


    public ToolBarButtonDateRangeCombo (ServerEventsListControlWPF serverEventsListControl) : 
      base("ServerLog", "Date Range", Localization.Localizable.Menu.DateRange, true)
    {
      _toolBarDateRangeCombo = new ToolbarDateRangeCombo(this);
      ServerEventsListControl = serverEventsListControl;
      Style = SelmerelBarComboBoxCommandStyle.DropDownList;
      SelectedItemChanged += combo_SelectedIndexChanged;
      ToolTipEnabled = true;
      ToolTipText = Localization.Localizable.Menu.DateRange;

      // Runs after the handler is attached, so it depends on _ModifiedByRefresh to keep the
      // initial selection from applying a filter.
      FillCombo();
    }
    #endregion
    #region Properties

    ServerEventsListControlWPF ServerEventsListControl { get; }

    public override ICommand Command 
    { 
      get { return _toolBarDateRangeCombo; }
      // Command can only be read; assigning it throws NotImplementedException.
      set => throw new NotImplementedException();
    }
    #endregion
    #region Methods

    public override void SetEnabled()
    {
      Enabled = !IsServerDown();
    }

    private void FillCombo()
    {
      // The cancel path in the handler indexes Items with the enum's numeric value, so the item
      // order must match the enum values counting from 0.
      foreach (string description in EnumProcessor.GetDescriptions(typeof(DateRangeType)))
      {
        Items.Add(description);
      }
      _ModifiedByRefresh = true;
      SelectedIndex = 0;
      _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Runs on every user selection: it updates the range, dates and heading, then reapplies the
    /// filter unless the custom-range dialog was cancelled.
    /// </summary>
    private async void combo_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (_ModifiedByRefresh)
          return;
        var toolbarBarComboBox = (ISelmerelBarComboBoxCommand)sender;
        // Kept as an int so a cancelled dialog can restore both the filter value and the item at
        // that index, e.g. value 2 restores item 2.
        int previous = (int)ServerEventsListControl.ServerEventFilter.DataRange;
        ServerEventsListControl.ServerEventFilter.DataRange = (DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), toolbarBarComboBox.SelectedItem.ToString());
        if (ServerEventsListControl.ServerEventFilter.DataRange == DateRangeType.CustomRange)
        {
          FormCustomDateRangeFilterWPF dlg = new FormCustomDateRangeFilterWPF();
          dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
          ServerEventsListControl.ServerEventFilter.FromDate = dlg.StartDate;
          ServerEventsListControl.ServerEventFilter.ToDate = dlg.EndDate;
          var dlgResult = dlg.ShowDialog();
          // ShowDialog returns a nullable bool, and both null and false count as a cancel.
          if (dlgResult.GetValueOrDefault())
          {
            ServerEventsListControl.PauseAutoRefresh();
            ServerEventsListControl.ServerEventFilter.FromDate = dlg.StartDate;
            // An end day of today becomes the current time; any other end day becomes 23:59:59 on
            // that day, so events from the whole day are included.
            ServerEventsListControl.ServerEventFilter.ToDate = dlg.EndDate == DateTime.Now.Date ? DateTime.Now :
              dlg.EndDate.AddHours(23).AddMinutes(59).AddSeconds(59);
            // Appends the range text to the panel heading, with both dates written as full month
            // name, day and year.
            ServerEventsListControl.navigationBarPanel1.Text += string.Format(Localization.Localizable.Messages.DateRangeFromP0ToP1.Text, 
              ServerEventsListControl.ServerEventFilter.FromDate?.ToString("MMMM dd,yyyy"),
              ServerEventsListControl.ServerEventFilter.ToDate?.ToString("MMMM dd,yyyy"));
          }
          else
          {
            // On cancel the previous range and item come back under the flag, the dates are
            // cleared, the heading is reset, and the method returns without refiltering.
            _ModifiedByRefresh = true;
            ServerEventsListControl.ServerEventFilter.DataRange = (DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), toolbarBarComboBox.Items[previous].ToString());
            ServerEventsListControl.ServerEventFilter.FromDate = ServerEventsListControl.ServerEventFilter.ToDate = null;
            SelectedIndex = previous;
            ServerEventsListControl.navigationBarPanel1.Text = Localization.Localizable.Strings.ClusterEvents;
            _ModifiedByRefresh = false;
            return;
          }
        }
        else
        {
          // Any preset range drops the custom dates and the extra heading text.
          ServerEventsListControl.navigationBarPanel1.Text = Localization.Localizable.Strings.ClusterEvents;
          ServerEventsListControl.ServerEventFilter.FromDate = ServerEventsListControl.ServerEventFilter.ToDate = null;
        }

        await ServerEventsListControl.ApplyFilterAsync(true);
      }
      catch (Exception exception)
      {
        // The handler is async void, so an exception leaving it would not reach any caller; every
        // failure is passed to HandleServerException here.
        ServerCommandBase.HandleServerException(exception);
      }
    }

    /// <summary>
    /// Selects the item that matches dateRange without running the handler; if no item matches, the
    /// current selection stays.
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
    #endregion
    #region Helper Methods
    /// <summary>
    /// The server counts as down when any link in the chain is null or the server name is null.
    /// </summary>
    protected bool IsServerDown() => JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
    #endregion
    #region Toolbar - DateRangeCombo
    private class ToolbarDateRangeCombo : ServerCommandBase
    {
      private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;
      public ToolbarDateRangeCombo (ISelmerelBarComboBoxCommand barComboBox)
      {
        _barComboBoxCommand = barComboBox;
      }
    }
    #endregion
  }
}
