/*
 * Builds the toolbar and popup-menu links for the condition-rule grid. Commands are created by
 * reflection from their types, and each toolbar command is given the grid as its context so that
 * it can reach the editor through the grid's RulesControl. Only the add and remove commands are
 * placed on the toolbar and popup menu; the move commands belong to the editor's own command
 * array.
 */
using System;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.BarControls;

namespace Selmerel.Controls;

public class ConditionToolbarBuilderWPF : ToolBarBuilderBase
{
    public ConditionToolbarBuilderWPF(ConditionControlBaseWPF editor)
    {
        Editor = editor;
    }

    public ConditionControlBaseWPF Editor { get; set; }

    protected void AddRuleEditorLink(ISelmerelBarCommandLinkCollection commandLinks,
        Type commandClass, ISelmerelBarManager barManager)
    {
        // This overload does not start a new group.
        AddRuleEditorLink(commandLinks, commandClass, barManager, false);
    }

    protected void AddRuleEditorLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass,
        ISelmerelBarManager barManager, bool beginAGroup)
    {
        ISelmerelBarCommandLink link = MakeLink(CreateCommand(commandClass), barManager);
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    public ConditionRulesEditorCommandBase CreateCommand(Type commandClass)
    {
        // Activator.CreateInstance needs a public parameterless constructor, and the cast needs a
        // ConditionRulesEditorCommandBase. So only the add and remove command types fit here, and
        // the move commands, which need an editor argument, throw.
        return (ConditionRulesEditorCommandBase)Activator.CreateInstance(commandClass);
    }

    public void BuildRulesEditorToolbar(ISelmerelToolBar toolBar, FlowConditionRulesGridWPF control)
    {
        // The bar manager is read before the null checks, and it is assigned to the toolbar only
        // after all links are added.
        ISelmerelBarManager barManager = IdeManager.BarManager;
        if (toolBar == null || control == null)
        {
            return;
        }

        AddValidationRuleMenuLink(toolBar.CommandLinks, typeof(ConditionRulesCommandAddRule), control, false,
            barManager);
        AddValidationRuleMenuLink(toolBar.CommandLinks, typeof(ConditionRulesCommandRemoveRule), control, false,
            barManager);

        toolBar.BarManager = barManager;
    }

    private void AddValidationRuleMenuLink(ISelmerelBarCommandLinkCollection commandLinks,
        Type type, FlowConditionRulesGridWPF control, bool beginAGroup, ISelmerelBarManager barManager)
    {
        ConditionRulesEditorCommandBase command = CreateCommand(type);
        // Setting the context before the link is added lets RuleEditor resolve through
        // control.RulesControl from the start.
        command.ContextControl = control;
        AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
    }

    internal void BuildRulesEditorPopupMenu(PopupMenuBase popupMenuBase)
    {
        // Popup links use the inherited type-based overload, so these commands get no grid context
        // here.
        AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ConditionRulesCommandAddRule), false);
        AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ConditionRulesCommandRemoveRule), false);
    }
}
