/*
 * Fills the bulk changes control's two toolbars, one for entities and one for attributes, with
 * command links. Each builder points the toolbar at the IDE bar manager and then calls AddLink
 * once for each command type, in display order. AddLink creates the command by reflection, binds
 * it to the given control and adds its link, so every button acts on that control. Both toolbars
 * share the four tree commands and differ only in their edit and delete commands.
 */
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using IDE = Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using System;

namespace Selmerel.TransferFlowUI
{
    public class DataModelBulkChangesControlToolbarBuilder : IDE.ToolBarBuilderBase
    {
        public void BuildEntityChangesToolbar(ISelmerelToolBar toolBar, DataModelBulkChangesControlWPF control)
        {
            // The chained assignment gives the toolbar the IDE bar manager and keeps that same
            // reference in the local, which the last line assigns back.
            var savedBarManager = toolBar.BarManager = IdeManager.BarManager;

            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandExpandAll), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandCollapseAll), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandCheckAll), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandUncheckAll), false, control);
            // True starts a new group, which separates the four tree commands from the edit
            // commands.
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandAddAttributes), true, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandModifyEntity), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandDeleteEntity), false, control);

            toolBar.BarManager = savedBarManager;
        }

        public void BuildAttributeChangesToolbar(ISelmerelToolBar toolBar, DataModelBulkChangesControlWPF control)
        {
            var savedBarManager = toolBar.BarManager = IdeManager.BarManager;

            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandExpandAll), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandCollapseAll), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandCheckAll), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandUncheckAll), false, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandModifyAttributes), true, control);
            AddLink(toolBar.CommandLinks, typeof(DataModelEntityBulkChangesCommandDeleteAttributes), false, control);

            toolBar.BarManager = savedBarManager;
        }

        private static void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup, DataModelBulkChangesControlWPF dataModelBulkChangesControl)
        {
            // The type needs a public parameterless constructor, and the cast throws if the type
            // is not an ICommand.
            var baseCommand = (ICommand)Activator.CreateInstance(type);

            // Only bulk operation commands carry a Control, so any other command type stops here
            // with a CPException that names the command.
            if (baseCommand is not DataModelBulkOperationsCommandBase command)
            {
                throw new CPException(string.Format(Messages.CommandP0NotFound.Text, baseCommand?.Name));
            }

            // This must be set before the command runs, because the Control getter throws
            // BulkOperationException while it is null.
            command.Control = dataModelBulkChangesControl;

            var link = MakeLink(command);
            link.BeginAGroup = beginAGroup;

            commandLinks.Add(link);
        }
    }
}
