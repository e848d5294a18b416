/*
 * Builds the data-model right-click menu from a list of commands supplied by the caller, where a
 * null entry makes the next real command begin a group. A command with subcommands becomes a popup
 * button holding them; any other command becomes a plain menu link. The menu is registered with
 * the bar manager's popup menus even when the list is empty.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.TransferControls;

internal class DatamodelPopupMenuBuilderBase : ToolBarBuilderBase
{
    /// <summary>
    /// Null when the selected document is not a data-model window.
    /// </summary>
    protected DataModelDocumentBase? Document => (IdeManager.SelectedDocument as DocumentWindowDataModelBaseWpf)?.DataModelDocument;

    protected List<ICommand> _Commands;

    public PopupMenuBase BuildPopupMenu(List<ICommand> contextSpecificCommands)
    {
        var menu = PopupMenuBase.CreateInstance("DatamodelPopupMenu", IdeManager);
        var barManager = IdeManager.BarManager;

        var beginAGroup = false;
        if (contextSpecificCommands.Count > 0)
        {
            // Example: [A, null, null, B, C] gives A, then B beginning a group, then C. Repeated
            // nulls act as one, and a trailing null has no effect.
            foreach (var command in contextSpecificCommands)
            {
                if (command == null)
                {
                    beginAGroup = true;
                    continue;
                }

                AddPopupLink(menu.CommandLinks, command, beginAGroup);
                beginAGroup = false;
            }
        }

        barManager.PopupMenus.Add(menu);

        return menu;
    }

    protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup = false)
    {
        ISelmerelBarCommandLink? link = null;
        if (command.SubCommands.Count > 0)
        {
            var c = new ToolBarPopupButtonCommand(command);
            foreach (var subCommand in command.SubCommands)
            {
                AddPopupMenuLink(c.DefaultCommandLinks, subCommand);
            }

            link = c.CreateCommandLink();
        }
        else
        {
            link = MakePopupMenuLink(command);
        }

        // Set on both branches so a subcommand popup can also begin a group.
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }
}
