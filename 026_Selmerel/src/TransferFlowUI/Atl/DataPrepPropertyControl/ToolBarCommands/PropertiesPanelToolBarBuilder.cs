/*
 * Builds the properties-panel toolbar from the apply, cancel and verify commands.
 * BuildCommandPropertiesToolBar walks the base class's Commands and adds each one as a
 * label-and-image button. It starts a new group wherever an entry asks for one.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.TransferFlowUI.Atl.DataPrepToolBarBuilderBase;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;

public class PropertiesPanelToolBarBuilder: DataPrepToolBarBuilderBase.DataPrepToolBarBuilderBase
{
    public void BuildCommandPropertiesToolBar(ISelmerelToolBar toolbar)
    {
        foreach (var command in Commands)
        {
            bool beginAGroup = command.BeginAGroup;

            ICommand menuCommandItem = command.ToolBarCommand as ICommand;

            AddLabelAndImageButtonCommand(toolbar.CommandLinks, menuCommandItem, beginAGroup, BarManager);
        }
    }

    /// <summary>
    /// Supplies the three entries in apply, cancel, verify order, each wrapped as an
    /// AtlToolbarCommand.
    /// </summary>
    protected override IEnumerable<AtlToolbarCommand> ToolbarCommands()
    {
        return
        [
            new AtlToolbarCommand(new ApplyChangesCommandPropertiesPanelCommand()),
            new AtlToolbarCommand(new CancelModificationsCommandPropertiesPanelCommand()),
            new AtlToolbarCommand(new VerifyChangesCommandPropertiesPanelCommand())
        ];
    }
}
