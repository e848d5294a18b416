using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Toolbar and data-model menu of the virtual data-model editor: the data-model toolbar plus the
/// virtual model's caching commands.
/// </summary>
public class DataModelVirtualToolbarBuilder : DataModelToolbarBuilder
{
    protected override void CreateToolbarCommands(ISelmerelToolBar toolBar)
    {
        base.CreateToolbarCommands(toolBar);

        AddCommands(toolBar.CommandLinks, new[]
        {
            typeof(CommandSeparator),
            typeof(DataModelVirtualCommandEnableCachngForAll),
            typeof(DataModelVirtualCommandDisableCachngForAll),
        });
    }

    protected override void CreateDataModelMenu(ToolBarPopupButtonCommand command)
    {
        AddCommands(command.DefaultCommandLinks, new[]
        {
            typeof(DataModelVirtualCommandChangeCacheStatus),
            typeof(DataModelVirtualCommandEnableCDC),
            typeof(DataModelVirtualCommandCacheProperties),
            typeof(CommandSeparator),
            typeof(DataModelVirtualCommandRefreshLayouts),
        });
    }
}
