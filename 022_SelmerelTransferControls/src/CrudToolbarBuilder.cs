/*
 * Builds toolbar and popup-menu links for CRUD commands that act on an editor implementing
 * ISupportsCrudEditor. Each command is created with the item name (and, for add, the image name)
 * given to the constructor. It then has its RuleEditor pointed at the target control and is added
 * through the inherited AddPopupMenuLink. The toolbar gets add, remove and previous/next
 * navigation. The popup menu gets add and remove, followed by grid copy-all and export commands.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;

using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class CrudToolbarBuilder : ToolBarBuilderBase
    {
        private string ItemName { get; }

        private string ImageName { get; }

        /// <summary>
        /// Editor is stored here, but the build methods attach commands to the control passed to
        /// them instead.
        /// </summary>
        public CrudToolbarBuilder(ISupportsCrudEditor editor, string itemName, string imageName)
        {
            Editor = editor;
            ItemName = itemName;
            ImageName = imageName;
        }

        public ISupportsCrudEditor Editor { get; set; }

        protected void AddRuleEditorLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, ISelmerelBarManager barManager)
        {
            AddRuleEditorLink(commandLinks, commandClass, barManager, false);
        }

        protected void AddRuleEditorLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, ISelmerelBarManager barManager, bool beginAGroup)
        {
            var link = MakeLink(CreateCommand(commandClass), barManager);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        /// <summary>
        /// commandClass needs a public parameterless constructor or Activator throws
        /// MissingMethodException, and the cast throws InvalidCastException unless the type derives
        /// from CustomCrudCommandBase.
        /// </summary>
        public CustomCrudCommandBase CreateCommand(Type commandClass)
        {
            return (CustomCrudCommandBase)Activator.CreateInstance(commandClass);
        }

        public void BuildRulesEditorToolbar(ISelmerelToolBar toolBar, ISupportsCrudEditor control)
        {
            var barManager = IdeManager.BarManager;
            // A null toolbar or control adds no links and leaves the toolbar's BarManager unset.
            if (toolBar == null || control == null)
                return;
            AddValidationRuleMenuLink(toolBar.CommandLinks, new AddItemCommand(ItemName,ImageName), control, false, barManager);
            AddValidationRuleMenuLink(toolBar.CommandLinks, new RemoveItemCommand(ItemName), control, false, barManager);
            // Passing true here starts a new group, splitting the navigation pair from add and
            // remove.
            AddValidationRuleMenuLink(toolBar.CommandLinks, new MoveToPreviousItemCommand(ItemName), control, true, barManager);
            AddValidationRuleMenuLink(toolBar.CommandLinks, new MoveToNextItemCommand(ItemName), control, false, barManager);

            toolBar.BarManager = barManager;
        }


        /// <summary>
        /// RuleEditor is set before the link is added because the commands' Enabled returns false
        /// while it is null.
        /// </summary>
        private void AddValidationRuleMenuLink(ISelmerelBarCommandLinkCollection commandLinks, CustomCrudCommandBase command, ISupportsCrudEditor validationRulesEditor, bool beginAGroup, ISelmerelBarManager barManager)
        {
            command.RuleEditor = validationRulesEditor;
            AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
        }

        internal void BuildRulesEditorPopupMenu(PopupMenuBase popupMenuBase, ISupportsCrudEditor control)
        {
            AddValidationRuleMenuLink(popupMenuBase.CommandLinks, new AddItemCommand(ItemName,ImageName), control, false, IdeManager.BarManager);
            AddValidationRuleMenuLink(popupMenuBase.CommandLinks, new RemoveItemCommand(ItemName), control, false, IdeManager.BarManager);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof (SelmerelDataGridWpfCommandCopyAll), true);
            AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SelmerelDataGridWpfCommandExportToExcel));
        }
    }
}
