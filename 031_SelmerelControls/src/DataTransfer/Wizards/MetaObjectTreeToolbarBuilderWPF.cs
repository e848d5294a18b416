/*
 * Builds toolbar links, command lists and a popup menu for a meta-object tree editor, creating
 * each command by reflection from its type. Every meta-tree command gets the same tree and the
 * current MetaObjectBuilderControl before it is wrapped in a link, so the commands act on the
 * shared editor state. MetaObjectBuilderControl must be set before BuildToolbar, BuildCommands or
 * BuildJsonSourceCommands, which read it. Links appear in the order they are added, and
 * BeginAGroup is set on the first link of each block so that block starts a new group.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using System;
using System.Collections.Generic;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaObjectTreeToolbarBuilderWPF : ToolBarBuilderBase, IMetaObjectTreeToolbarBuilder
{
    /// <summary>
    /// Handed to every meta-tree command these methods create, so all of them work on one tree.
    /// </summary>
    readonly MetaObjectTreeWPF _Tree;

    public MetaObjectTreeToolbarBuilderWPF(MetaObjectTreeWPF tree)
    {
        _Tree = tree;
    }

    public LayoutEditorControlWPF MetaObjectBuilderControl { get; set; }

    protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass)
    {
        AddPopupLink(commandLinks, commandClass, false);
    }

    /// <summary>
    /// The command type must derive from MetaTreeCommandBaseWPF, or the cast throws
    /// InvalidCastException.
    /// </summary>
    protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, bool beginAGroup)
    {
        var command = (MetaTreeCommandBaseWPF)CreateCommand(commandClass);
        command.Tree = _Tree;
        command.MetaObjectBuilderControl = MetaObjectBuilderControl;
        var commandLink = MakePopupMenuLink(command);
        commandLink.BeginAGroup = beginAGroup;
        commandLinks.Add(commandLink);
    }

    protected void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, ISelmerelBarManager barManager, bool beginAGroup)
    {
        var command = (MetaTreeCommandBaseWPF)CreateCommand(commandClass);
        command.Tree = _Tree;
        command.MetaObjectBuilderControl = MetaObjectBuilderControl;
        var commandLink = MakeLink(command, barManager);
        commandLink.BeginAGroup = beginAGroup;
        commandLinks.Add(commandLink);
    }

    protected void AddLink(List<ISelmerelBarCommandLink> commandLinks, Type commandClass, ISelmerelBarManager barManager, bool beginAGroup)
    {
        var command = (MetaTreeCommandBaseWPF)CreateCommand(commandClass);
        command.Tree = _Tree;
        command.MetaObjectBuilderControl = MetaObjectBuilderControl;
        var commandLink = MakeLink(command, barManager);
        commandLink.BeginAGroup = beginAGroup;
        commandLinks.Add(commandLink);
    }

    /// <summary>
    /// Activator.CreateInstance needs a public parameterless constructor, and the cast throws if
    /// the type does not derive from CommandBaseWPF.
    /// </summary>
    public CommandBaseWPF CreateCommand(Type commandClass)
    {
        var rval = (CommandBaseWPF)Activator.CreateInstance(commandClass);
        return rval;
    }

    /// <summary>
    /// Uses the base MakeLink(Type) overload, so unlike AddLink it sets no Tree or
    /// MetaObjectBuilderControl here.
    /// </summary>
    public ISelmerelBarCommandLink MakeLink(Type commandClass, bool beginAGroup)
    {
        var rval = MakeLink(commandClass);
        rval.BeginAGroup = beginAGroup;
        return rval;
    }

    public void BuildToolbar(ISelmerelToolBar toolBar)
    {
        var barManager = IdeManager.BarManager;
        // Clearing first means calling this again replaces the links instead of adding a second
        // copy.
        toolBar.CommandLinks.Clear();

        AddLink(toolBar.CommandLinks, typeof(MetaTreeCommandAddReferencedWPF), barManager, false);
        AddLink(toolBar.CommandLinks, typeof(MetaTreeCommandAddChild), barManager, false);
        AddLink(toolBar.CommandLinks, typeof(MetaTreeCommandDeleteMeta1WPF), barManager, true);

        // Sample-text layout generation is added only for MongoDB data sources, in its own group
        // after delete.
        if (MetaObjectBuilderControl.ItemData is DataflowItemDataSourceMongoDb)
        {
            AddLink(toolBar.CommandLinks, typeof(MetaTreeCommandGenerateLayoutViaSampleTextWPF), barManager, true);
        }

        // The bar manager is assigned only after the links are in place.
        toolBar.BarManager = barManager;
    }

    /// <summary>
    /// With the defaults and ShowTreeVisibilityCommand false, this returns four links: move up,
    /// move down, refresh layout and build layout from spec, with groups starting at move up and at
    /// refresh.
    /// </summary>
    public List<ISelmerelBarCommandLink> BuildCommands(bool includeRefresh = true, bool includeDeleteGridRow = false,
        bool includeUpDown = true)
    {
        var commandLinks = new List<ISelmerelBarCommandLink>();
        var barManager = IdeManager.BarManager;

        if (MetaObjectBuilderControl.ShowTreeVisibilityCommand)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandToggleVisibilityWPF), barManager, true);
        }

        if (includeUpDown)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandMoveElementUpWPF), barManager, true);
            AddLink(commandLinks, typeof(MetaTreeCommandMoveElementDownWPF), barManager, false);
        }

        if (includeRefresh)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandRefreshLayoutWPF), barManager, true);
            AddLink(commandLinks, typeof(MetaTreeCommandBuildLayoutFromSpecWPF), barManager, false);
        }

        if (includeDeleteGridRow)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandDeleteGridRowWPF), barManager, true);
        }

        return commandLinks;
    }

    /// <summary>
    /// Adds to the caller's list and returns that same list. The command is a layout-wizard
    /// command, so it gets the editor control but no tree, and its link starts no group.
    /// </summary>
    public List<ISelmerelBarCommandLink> AddImportLayoutFromJsonCommand(List<ISelmerelBarCommandLink> commandLinks, LayoutEditorControlWPF editorControl)
    {
        var barManager = IdeManager.BarManager;

        var command = (LayoutWizardCommandBase) CreateCommand(typeof(LayoutWizardBuildFromJson));
        command.LayoutEditorControl = editorControl;
        var commandLink = MakeLink(command, barManager);
        commandLinks.Add(commandLink);
        return commandLinks;
    }

    /// <summary>
    /// For example, with includeRunRequest false and a RestOpenApiLayoutInfo whose
    /// SupportsDefaultLayout is true and SupportsLayoutSettings false, the result is the
    /// sample-text link followed by the default-layout link.
    /// </summary>
    public List<ISelmerelBarCommandLink> BuildCommandsForGenerateLayout(bool includeRunRequest, IHasLayout itemData)
    {
        var commandLinks = new List<ISelmerelBarCommandLink>();
        var barManager = IdeManager.BarManager;

        var isREST_Output = IsRestOutput(itemData);

        var isREST_Input = IsRestInput(itemData); 

        AddLink(commandLinks, typeof(MetaTreeCommandGenerateLayoutViaSampleTextWPF), barManager, true);

        if (includeRunRequest)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandGenerateLayoutViaRunRequestWPF), barManager, false);
        }

        if (isREST_Output)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandGenerateDefaultLayoutWPF), barManager, false);
        }

        if (isREST_Input)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandLayoutSettingsWPF), barManager, false);
        }

        return commandLinks;
    }

    public List<ISelmerelBarCommandLink> BuildJsonSourceCommands(string Name)
    {
        var commandLinks = new List<ISelmerelBarCommandLink>();
        var barManager = IdeManager.BarManager;

        if (MetaObjectBuilderControl.ShowTreeVisibilityCommand)
        {
            AddLink(commandLinks, typeof(MetaTreeCommandToggleVisibilityWPF), barManager, true);
        }

        AddLink(commandLinks, typeof(MetaTreeCommandMoveElementUpWPF), barManager, true);
        AddLink(commandLinks, typeof(MetaTreeCommandMoveElementDownWPF), barManager, false);

        AddLink(commandLinks, typeof(MetaTreeCommandGenerateLayoutViaSampleTextWPF), barManager, true);

        // The comparison is ordinal and case-sensitive, so only these exact names get the
        // file-path generator.
        if (Name == "JsonSource" || Name == "JsonDestination")
            AddLink(commandLinks, typeof(MetaTreeCommandGenerateLayoutViaFilePath), barManager, false);

        return commandLinks;
    }

    /// <summary>
    /// Returns false when itemData is null or not a RestOpenApiLayoutInfo, because comparing the
    /// null result with true yields false.
    /// </summary>
    private bool IsRestOutput(IHasLayout itemData)
    {
        var restInfo = itemData as RestOpenApiLayoutInfo;

        return restInfo?.SupportsDefaultLayout == true;
    }

    private bool IsRestInput(IHasLayout itemData)
    {
        var restInfo = itemData as RestOpenApiLayoutInfo;

        return restInfo?.SupportsLayoutSettings == true;
    }

    /// <summary>
    /// Each call creates a new menu and adds it to the bar manager's PopupMenus. None of its links
    /// start a group.
    /// </summary>
    public IPopupMenuBase BuildObjectNodeMenu()
    {
        var menu = PopupMenuBase.CreateInstance("ObjectNodePopupMenu", IdeManager);
        var barManager = IdeManager.BarManager;

        AddPopupLink(menu.CommandLinks, typeof(MetaTreeCommandAddReferencedWPF));
        AddPopupLink(menu.CommandLinks, typeof(MetaTreeCommandAddChild));
        AddPopupLink(menu.CommandLinks, typeof(MetaTreeCommandDeleteMeta1WPF));
        barManager.PopupMenus.Add(menu);

        return menu;
    }
}
