/*
 * Builds and rebuilds the script panel toolbar as a row of image buttons with empty spacer links
 * between them. The buttons are preview or cancel, move up, move down, and collapse or expand,
 * plus copy-to-clipboard for QA or experimental license packages. BuildCommandPropertiesToolBar
 * fills the toolbar once from the Commands sequence. Each Switch method stores the requested
 * button state and then calls ClearAndRefillToolbar, which clears all links and rebuilds the row
 * from _showPreview and ShowExpand.
 */
using Selmerel.Core;
using Selmerel.TransferFlowUI.Atl.DataPrepToolBarBuilderBase;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using SharpCifs.Util.Sharpen;

namespace Selmerel.TransferFlowUI.Atl.DataPrepScriptPanel.ToolBarCommands;
public class ScriptPanelToolBarBuilder : DataPrepToolBarBuilderBase.DataPrepToolBarBuilderBase
{
    /// <summary>
    /// True puts the preview command first on a rebuild and false puts the cancel command there.
    /// Only SwitchPreviewOrCancelButton changes it.
    /// </summary>
    private bool _showPreview = true;
    /// <summary>
    /// On a rebuild, false shows the collapse button and true shows the expand button.
    /// </summary>
    public bool ShowExpand { get; set; }
    /// <summary>
    /// Commands creates fresh command objects on every enumeration, so the list is built once here.
    /// A spacer follows every button except the last: five commands give four spacers.
    /// </summary>
    public void BuildCommandPropertiesToolBar(ISelmerelToolBar toolbar)
    {
        var commands = Commands.ToList();

        for (int i = 0, n = commands.Count; i < n; i++)
        {
            var item = commands.GetAt(i);
            var beginAGroup = item.BeginAGroup;
            var command = item.ToolBarCommand as ICommand;
            AddImageButtonCommand(toolbar.CommandLinks, command, beginAGroup, BarManager);
            
            if (i != n - 1)
            {
                AddEmptyLabel(toolbar);
            }
        }
    }

    private void AddEmptyLabel(ISelmerelBarControl toolbar)
    {
        var emptyCommandLink = new WPFUiFactory().CreateCommand(UserInterface.Enums.SelmerelCommandType.EmptySpace,
                                                            "ScriptPanel","EmptySpace", string.Empty)
            .CreateCommandLink();
        AddLink(toolbar.CommandLinks, emptyCommandLink , false);
    }

    /// <summary>
    /// The toolbar is rebuilt even when the value has not changed.
    /// </summary>
    public void SwitchCollapseOrExpandButton(ISelmerelToolBar toolbar, bool showExpand)
    {
        ShowExpand = showExpand;
        ClearAndRefillToolbar(toolbar);
    }
    /// <summary>
    /// The text of the first link is taken as the current state, so the toolbar must have at least
    /// one link. For example, with showPreview true, a first button reading Preview returns at
    /// once, while one reading Cancel Preview stores the flag and triggers a rebuild.
    /// </summary>
    public void SwitchPreviewOrCancelButton(ISelmerelToolBar toolbar, bool showPreview)
    {
        var currentText = toolbar.CommandLinks[0].CommandCore?.Text ?? string.Empty;

        if (showPreview ? currentText is "Preview" : currentText is "Cancel Preview")
        {
            return;
        }

        _showPreview = showPreview;

        ClearAndRefillToolbar(toolbar);
    }

    /// <summary>
    /// This is the set for the first build. It always starts with preview and ends with collapse,
    /// whatever _showPreview or ShowExpand hold, and it adds the clipboard command only for QA or
    /// experimental packages.
    /// </summary>
    protected override IEnumerable<AtlToolbarCommand> ToolbarCommands()
    {
        var commandList =  new List<AtlToolbarCommandBase>
        {
            new AtlEditorToolbarCommandExecuteQuery(),
            new AtlEditorToolbarCommandMoveUp(),
            new AtlEditorToolbarCommandMoveDown(),
            new CollapseScriptPanelCommand(),
        };
        if (JaldaLinContext.Client.LicenseManager?.CurrentPackage?.IsQaOrExperimental == true)
            commandList.Add(new CopyScriptToClipboardPanelCommand());
            
        foreach (var item in commandList)
        {
            yield return new AtlToolbarCommand(item);
        }
    }

    /// <summary>
    /// Unlike the first build, this adds a spacer after every button, the last one included.
    /// copyToClipCommand is null outside QA or experimental packages, and an entry whose
    /// ToolBarCommand is null gets neither a button nor a spacer.
    /// </summary>
    private void ClearAndRefillToolbar(ISelmerelToolBar toolbar)
    {
        toolbar.CommandLinks.Clear();
        
        var cancelOrPreview = _showPreview
            ? new AtlEditorToolbarCommandExecuteQuery() as AtlToolbarCommandBase
            : new AtlEditorToolbarCommandCancelQuery();
        
        var expandOrCollapse = !ShowExpand
            ? new CollapseScriptPanelCommand() as AtlToolbarCommandBase
            : new ExpandScriptPanelCommand();

        var copyToClipCommand = JaldaLinContext.Client.LicenseManager?.CurrentPackage?.IsQaOrExperimental == true
            ?  new CopyScriptToClipboardPanelCommand() as AtlToolbarCommandBase 
            : null;

        var tooBarCommands = new List<AtlToolbarCommand>
        {
            new(cancelOrPreview),
            new(new AtlEditorToolbarCommandMoveUp()),
            new(new AtlEditorToolbarCommandMoveDown()),
            new(expandOrCollapse),
            new(copyToClipCommand),
        };
     
        foreach (var toolbarCommand in tooBarCommands)
        {
            if (toolbarCommand.ToolBarCommand != null)
            {
                var commandBase = toolbarCommand.ToolBarCommand as ICommand;
                AddImageButtonCommand(toolbar.CommandLinks, commandBase, toolbarCommand.BeginAGroup, BarManager);
                AddEmptyLabel(toolbar);
            }
        }
    }
}
