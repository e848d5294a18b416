/*
 * Limits the server event list to one server or to all servers. The items are the AllServers
 * description followed by the server names returned by GetServerHealthInfosAsync. A user selection
 * resets ServerEventFilter.ServerNames to hold the chosen name, or nothing for all servers, then
 * awaits ApplyFilterAsync. Reset and FillCombo change the selection with _ModifiedByRefresh set,
 * so the handler returns without filtering.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
  public class ToolBarButtonServersForServerEventsCombo: WPFBarComboBoxCommand, IToolbarControl
  {
    /// <summary>
    /// Command object returned by Command; it is built around this combo.
    /// </summary>
    private readonly ToolbarServersCombo _toolbarServersCombo;
    #region Constructor
    public ToolBarButtonServersForServerEventsCombo(ServerEventsListControlWPF serverEventsListControl) : 
      base("ServerLog","ServersCombo", Localization.Localizable.Menu.Servers, true)
    {
      _toolbarServersCombo = new ToolbarServersCombo(this);
      ServerEventsListControl = serverEventsListControl;
      Style = SelmerelBarComboBoxCommandStyle.DropDownList;
      SelectedItemChanged += combo_SelectedIndexChanged;
      ToolTipEnabled = true;
      ToolTipText = Localization.Localizable.Menu.Servers;

      FillCombo();
    }
    #endregion
    #region Properties

    public ServerEventsListControlWPF ServerEventsListControl { get; set; }
    public override ICommand Command
    {
      get { return _toolbarServersCombo; }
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
    /// Async void and called from the constructor without awaiting, so the server names arrive
    /// after construction; if fetching fails, the error is swallowed and only the all-servers item
    /// remains.
    /// </summary>
    public async void FillCombo()
    {
      Items.Clear();
      Items.Add(EnumProcessor.GetDescription(ServerFilter.AllServers));
      try
      {
        foreach (ServerHealthInfo serverHealthInfo in await ServerEventsListControl.ServerAsync.GetServerHealthInfosAsync())
        {
          Add(serverHealthInfo.ServerName);
        }
      }
      catch (Exception)
      {
      }
      // Index 0 is selected after the await under the flag, so a refill never starts a filter run.
      _ModifiedByRefresh = true;
      SelectedIndex = 0;
      _ModifiedByRefresh = false;
    }

    public void Reset(List<string> serverNames)
    {
      _ModifiedByRefresh = true;

      // An empty list means all servers at index 0; otherwise only the first name is used, and a
      // name not in Items leaves the selection unchanged.
      if (serverNames.Count == 0)
      {
        SelectedIndex = 0;
      }
      else if (Items.Contains(serverNames[0]))
      {
        SelectedIndex = Items.IndexOf(serverNames[0]);
      }

      _ModifiedByRefresh = false;
    }

    private async void combo_SelectedIndexChanged(Object sender, EventArgs e)
    {
      try
      {
        if (_ModifiedByRefresh)
          return;
        var toolbarBarComboBox = (ISelmerelBarComboBoxCommand)sender;
        // Clearing first means the filter holds at most one name, and an empty list stands for all
        // servers.
        ServerEventsListControl.ServerEventFilter.ServerNames.Clear();
        // Only an item whose text is exactly "All Servers" leaves the list empty; any other item
        // becomes the single name in the filter.
        if (toolbarBarComboBox.SelectedItem.ToString() != "All Servers")
        {
          ServerEventsListControl.ServerEventFilter.ServerNames.Add(toolbarBarComboBox.SelectedItem?.ToString());
        }

        await ServerEventsListControl.ApplyFilterAsync(true);
      }
      catch (Exception exception)
      {
        // The handler is async void, so every exception is handled here instead of escaping.
        ServerCommandBase.HandleServerException(exception);
      }
    }
    #endregion
    #region Helper Methods

    /// <summary>
    /// The server counts as down when any link in the chain, or the server name, is null.
    /// </summary>
    protected bool IsServerDown() => JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
    #endregion
    #region Toolbar - ServersCombo
    private class ToolbarServersCombo : ServerCommandBase
    {
      private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;
      public ToolbarServersCombo (ISelmerelBarComboBoxCommand barComboBox)
      {
        _barComboBoxCommand = barComboBox;
      }
    }
    #endregion
  }
}
