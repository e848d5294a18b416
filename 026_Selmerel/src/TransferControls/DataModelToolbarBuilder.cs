/*
 * Assembles the data-model diagram's toolbar, its popup buttons and its right-click menu from
 * arrays of command types handed to base-class helpers. BuildToolbar clears the toolbar and then
 * appends, in order, the auto-layout and zoom controls with the view-mode group, the main command
 * list, and a provider label with combo box; only after that is the bar manager assigned.
 * Subclasses change the result by overriding AddModelSpecificCommands, CreateToolbarCommands or
 * the empty CreateDataModelMenu hooks. Each Build*Menu method creates a popup button and passes it
 * to its hook.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;

namespace Selmerel.TransferControls;

public class DataModelToolbarBuilder : DiagramToolbarBuilder
{
    /// <summary>
    /// Category passed to every popup button this class creates directly.
    /// </summary>
    protected override string PopupCategory => "Data Model";
    protected override string PopupText => Localizable.Strings.DataModel1;

    public override void BuildToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF view)
    {
        // Clearing first means a rebuild replaces the earlier links instead of appending after
        // them.
        toolBar.CommandLinks.Clear();      
        BuildDataModelToolbar(toolBar, view);
    }

    private void BuildDataModelToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram)
    {
        var barManager = IdeManager.BarManager;

        // Links are appended in call order. DataModelDimToolbarBuilder depends on the provider
        // combo box being the final link, so any new step must go before AddProviderCommands.
        AddLayoutCommandToToolbar(toolBar, diagram, barManager);

        CreateToolbarCommands(toolBar);

        AddProviderCommands(toolBar);

        toolBar.BarManager = barManager;
    }

    private void AddProviderCommands(ISelmerelToolBar toolBar)
    {
        var providerLabel = new ToolBarLabelCommand("Diagram", "ProviderLabel", Localizable.Menu.Provider, -1);

        toolBar.CommandLinks.Add(providerLabel.CreateCommandLink());

        // A new change-provider command is created on each build, and only its combo box is used
        // to make the link.
        var providerList =  new DataModel2CommandChangeDataProvider().ComboBox;
        ISelmerelBarCommandLink providerLink = providerList.CreateCommandLink();
        toolBar.CommandLinks.Add(providerLink);
    }

    private void AddLayoutCommandToToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram, ISelmerelBarManager barManager)
    {
        AddLink(toolBar.CommandLinks, typeof(DiagramCommandAutoLayout), true, barManager, diagram);
        var zoomLabel = new ToolBarLabelCommand("Diagram", "ZoomLabel", Localizable.Menu.Zoom, -1);

        toolBar.CommandLinks.Add(zoomLabel.CreateCommandLink());

        // As with the provider list, a fresh zoom command is created each time and only its combo
        // box is linked.
        var zoomListBox = new DiagramCommandZoomCustom().ComboBox;
        ISelmerelBarCommandLink zoomListLink = zoomListBox.CreateCommandLink();
        toolBar.CommandLinks.Add(zoomListLink);

        AddLink(toolBar.CommandLinks, typeof(DataModel2DiagramAutoFitAll), true, barManager);

        // Because this runs inside the layout step, the view-mode group sits after zoom and
        // auto-fit and before the main command list.
        AddModelSpecificCommands(toolBar, barManager);
    }

    private IEnumerable<Type> GetModelSpecificCommands()
    {
        return new Type[]
        {
            typeof(DataModel2SetViewModeEntity),
            typeof(DataModel2SetViewModeElements),
            typeof(DataModel2SetViewModeKeys), 
            typeof(DataModel2CommandViewOptionsManager),
            typeof(CommandSeparator),
            typeof(DataModel2CommandShowAliasLabels),
            typeof(DataModel2CommandShowVerbLabels),
            typeof(CommandSeparator),
            typeof(DataModel2CommandShowDataTypes),
        };
    }

    /// <summary>
    /// Override to replace the view-mode group that follows the zoom controls; the base version
    /// adds GetModelSpecificCommands.
    /// </summary>
    protected virtual void AddModelSpecificCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        AddCommands(toolBar.CommandLinks, GetModelSpecificCommands());
    }

    /// <summary>
    /// Override to replace the main command list; the base version adds GetToolbarCommands.
    /// </summary>
    protected virtual void CreateToolbarCommands(ISelmerelToolBar toolBar)
    {
        AddCommands(toolBar.CommandLinks, GetToolbarCommands());
    }

    /// <summary>
    /// Gets commands to add to the command bar for visibility.
    /// </summary>
    private static IEnumerable<Type> GetToolbarCommands()
    {
        // Several types here, such as the view-mode commands, ShowDataTypes and auto-fit, also
        // appear in the layout step's lists, and both sets are added to the same toolbar.
        var commands = new Type[]
        {
            //refresh
            typeof(CommandSeparator),
            typeof(DataModel2CommandReverseEngineer),
            //deploy
            typeof(CommandSeparator),
            typeof(DataModelVirtualCommandDeployModelWithCustomSettings),
            typeof(DataModel2CommandInferRelationshipsFromNames),
            //change db settings
            typeof(CommandSeparator),
            typeof(DataModel2CommandChangeDbInfo),
            typeof(DataModel2CommandShowDataTypes),
            typeof(DataModel2CommandShowAliasLabels),
            typeof(DataModel2CommandShowVerbLabels),
            //dragging and linking interactions
            typeof(CommandSeparator),
            typeof(DataModel2CommandEnableDragging),
            typeof(DataModel2CommandEnableLinking),
            //hide columns commands
            typeof(CommandSeparator),
            typeof(DataModel2SetViewModeEntity),
            typeof(DataModel2SetViewModeElements),
            typeof(DataModel2SetViewModeKeys),
            typeof(DataModel2CommandViewOptionsManager),
            typeof(CommandSeparator),
            
            typeof(DataModel2DiagramAutoFitAll),
            typeof(CommandSeparator),
            typeof(DataModelAddTablesToView),
        };
        


        return commands;
    }

    /// <summary>
    /// BuildMenu comes from the base class. The hook is empty here, so the popup keeps only what
    /// BuildMenu gave it unless a subclass overrides CreateDataModelMenu.
    /// </summary>
    public ToolBarPopupButtonCommand BuildDataModelMenu()
    {
        var command = BuildMenu();
        CreateDataModelMenu(command);
        return command;
    }

    /// <summary>
    /// These popups are made directly rather than through BuildMenu. Their hooks are empty in this
    /// class, so they stay without commands unless a subclass fills them.
    /// </summary>
    public ToolBarPopupButtonCommand BuildDataModelDiscoverMenu()
    {
        var command = new ToolBarPopupButtonCommand(PopupCategory, Localizable.Menu.Discover, "&Discover");
        CreateDataModelMenuDiscover(command);
        return command;
    }

    public ToolBarPopupButtonCommand BuildDataModelAutomationMenu()
    {
        var command = new ToolBarPopupButtonCommand(PopupCategory, Localizable.Menu.Automation, "&Automation");
        CreateDataModelMenuAutomation(command);
        return command;
    }

    public ToolBarPopupButtonCommand BuildDataModelImportExportMenu()
    {
        var command = new ToolBarPopupButtonCommand(PopupCategory, Localizable.Menu.ImportExport, "&Import/Export");
        CreateDataModelMenuImportExport(command);
        return command;
    }

    public ToolBarPopupButtonCommand BuildDataModelDatabaseMenu()
    {
        var command = new ToolBarPopupButtonCommand(PopupCategory,  Localizable.Menu.Database, "&Database");
        CreateDataModelMenuDatabase(command);
        return command;
    }

    public ToolBarPopupButtonCommand BuildDataModelWarehouseMenu()
    {
        var command = new ToolBarPopupButtonCommand(PopupCategory, Localizable.Menu.Warehouse, "&Warehouse");
        CreateDataModelMenuWarehouse(command);
        return command;
    }

    protected virtual void CreateDataModelMenu(ToolBarPopupButtonCommand command)
    {
    }

    protected virtual void CreateDataModelMenuDiscover(ToolBarPopupButtonCommand command)
    {
    }

    protected virtual void CreateDataModelMenuImportExport(ToolBarPopupButtonCommand command)
    {
    }

    protected virtual void CreateDataModelMenuAutomation(ToolBarPopupButtonCommand command)
    {
    }

    protected virtual void CreateDataModelMenuDatabase(ToolBarPopupButtonCommand command)
    {
    }


    protected virtual void CreateDataModelMenuWarehouse(ToolBarPopupButtonCommand command)
    {
    }


    /// <summary>
    /// Appends to the caller's list and keeps its existing entries.
    /// </summary>
    public virtual void AddDataModelContextMenu(List<ICommand> command)
    {
        command.Add(new DataModelAddTablesToView());
    }

    /// <summary>
    /// Unlike the other menus, this one is filled right here with the dimensional command list,
    /// with no virtual hook to override.
    /// </summary>
    public ToolBarPopupButtonCommand BuildDimDatamodelMenu()
    {
        var command = BuildMenu();
        AddCommands(command.DefaultCommandLinks, GetDimDatamodelCommands());

        return command;
    }

    Type[] GetDimDatamodelCommands()
    {
        var commands = new Type[]
        {
            typeof(DataModel2CommandReverseEngineer),
            typeof(CommandSeparator),
            typeof(DataModelVirtualCommandDeployModelWithCustomSettings),
            typeof(DataModel2CommandChangeDbInfo),
            typeof(DataModel2CommandShowDataTypes),
            typeof(CommandSeparator),
            typeof(DwCommandDimGenerateDateDimTable),
            typeof(DwCommandDimGenerateTimeDimTable),
            typeof(DwCommandDimGenerateRecommendedIndexes),
        };

        return commands;
    }

    /// <summary>
    /// Returns a new, empty popup button; nothing is added to it here.
    /// </summary>
    public ToolBarPopupButtonCommand GetDataModelNewCommands()
    {
        var newDataModelSubCommands = new ToolBarPopupButtonCommand("Datamodel", "NewDatamodel3", Localizable.Menu.DataModelAmp);
        return newDataModelSubCommands;
    }

    /// <summary>
    /// The base helper builds the menu from the context-specific commands and returns it through
    /// the out parameter. The fixed relationship and mini-dimension entries are then appended after
    /// them, and the menu is registered with the bar manager's popup menus before it is returned.
    /// </summary>
    public override PopupMenuBase BuildPopupMenu(List<ICommand> contextSpecificCommands)
    {
        BuildMenuWithContextSpecificCommands(contextSpecificCommands, out var menu );
        AddPopupCommands(menu.CommandLinks, GetPopupMenuCommands());
        IdeManager.BarManager.PopupMenus.Add(menu);
        return menu;
    }

    private IEnumerable<Type> GetPopupMenuCommands()
    {
        // The leading separator comes right after the context-specific commands, so the fixed
        // entries start their own group.
        var diagram = new[]
        {
            typeof(CommandSeparator),
            typeof(DataModel2CommandRelationshipMandatory),
            typeof(CommandSeparator),
            typeof(DataModel2CommandDeleteRelationship),
            typeof(DataModel2CommandDeleteRelationshipAndForeignKeys),
            typeof(CommandSeparator),
            typeof(DataModel2CommandCreateMiniDimension),
            typeof(DataModel2CommandCreateMiniDimensionWithOutrigger)
        };
        return diagram;
    }
}
