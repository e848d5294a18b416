/*
 * Shows a list of toolbar commands as clickable tiles in a WPF popup. The tiles are built when the
 * control loads. Each command in CommandList that is an AtlCommandControlBase becomes a
 * DataPrepStyledItemTileWPF in MenuItemStackPanel, with mouse-down, enter and leave handlers
 * attached, and those handlers are detached again on unload. Hovering paints a tile's border with
 * a themed brush, and leaving makes it transparent. A mouse-down finds the tile, triggers its
 * command and then hides the popup.
 */
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Core;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.TransferFlowUI.Atl.Toolbar;

public partial class AtlToolbarPopupWindowFormWPF : Selmerel.BaseControls.BaseUserControlWPF
{
    public List<ICommand> CommandList { get; }
    public AtlToolbarPopupWindowFormWPF(List<ICommand> commands)
    {
        InitializeComponent();
        CommandList = commands;       
        // Tiles are built on Loaded rather than in the constructor, and they are rebuilt on every
        // load because FillPanelWithMenuItems clears the panel first.
        Loaded += AtlToolbarPopupWindowFormWPF_Loaded;
        Unloaded += AtlToolbarPopupWindowFormWPF_Unloaded;
    }

    private void AtlToolbarPopupWindowFormWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        RemovePanelFromMenuItems();
    }

    private void AtlToolbarPopupWindowFormWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        FillPanelWithMenuItems();
    }

    private void RemovePanelFromMenuItems()
    {
        if (MenuItemStackPanel.Children.Count == 0)
            return;

        // Only the handlers are detached here; the tiles stay in the panel until the next load
        // clears them.
        foreach (var child in MenuItemStackPanel.Children)
        {
            if (child is not DataPrepStyledItemTileWPF itemTile)
                continue;

            itemTile.MouseDown -= menuItemFlowLayoutPanel_ItemSelectionChanged;
            itemTile.MouseEnter -= ItemTile_MouseEnter;
            itemTile.MouseLeave -= ItemTile_MouseLeave;
        }
    }

    private void FillPanelWithMenuItems()
    {
        MenuItemStackPanel.Children.Clear();
        foreach (var command in CommandList)
        {
            // Commands of other ICommand types are skipped, so the popup can show fewer tiles than
            // CommandList holds.
            if (command is not AtlCommandControlBase atlCommand) continue;
            var tile = new DataPrepStyledItemTileWPF { Button = atlCommand };
            AddTileClickEventsToTile(tile);
            MenuItemStackPanel.Children.Add(tile);
        }
    }

    private void AddTileClickEventsToTile(DataPrepStyledItemTileWPF itemTile)
    {
        itemTile.MouseDown += menuItemFlowLayoutPanel_ItemSelectionChanged;
        itemTile.MouseEnter += ItemTile_MouseEnter;
        itemTile.MouseLeave += ItemTile_MouseLeave;
    }

    private void ItemTile_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is not DataPrepStyledItemTileWPF itemTile)
            return;

        // FindResource throws if the key cannot be found in this control's resource lookup.
        itemTile.TileBorder.Background = (System.Windows.Media.Brush)FindResource("DataPrepToolbarItemTileHover");
    }

    private void ItemTile_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is not DataPrepStyledItemTileWPF itemTile)
            return;

        itemTile.TileBorder.Background = System.Windows.Media.Brushes.Transparent;
    }

    private void menuItemFlowLayoutPanel_ItemSelectionChanged(object sender, EventArgs e)
    {
        if (sender is not Control control)
            return;

        DataPrepStyledItemTileWPF? itemTile;

        // When the sender's parent is a tile, that parent is used; otherwise the sender itself
        // must be a tile, or the handler returns.
        if (control.Parent.GetType() == typeof(DataPrepStyledItemTileWPF))
            itemTile = control.Parent as DataPrepStyledItemTileWPF;
        else
            itemTile = control as DataPrepStyledItemTileWPF;
        
        if(itemTile == null)
            return;

        Perform(itemTile);
        // The command is triggered before the popup is hidden.
        Hide();
    }

    private void Perform(DataPrepStyledItemTileWPF controlBase)
    {
        // A tile without a command does nothing here.
        controlBase.Button?.TriggerPerform();
    }
}
