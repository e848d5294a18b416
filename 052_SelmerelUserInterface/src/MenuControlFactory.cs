/*
 * Builds WPF toolbars from dockable toolbar descriptions and maps each command link to a control.
 * ToToolBar only copies the links into a new WPFToolbar. ToPopulateToolBar then rebuilds the
 * toolbar's Items from those links through AddSingleLink, which adds a separator for a group start
 * and chooses the control from the runtime type of the link's command core. AddMenuItem separately
 * wraps a command in a MenuItemCommand chosen by the interface it implements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Documents;
using Selmerel.Core;
using Selmerel.Core.Helpers;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.ToolBarCommands;
using Separator = System.Windows.Controls.Separator;

namespace Selmerel.UserInterface;

/// <summary>
/// Provides methods for creating menu controls and adding menu items.
/// </summary>
public static class MenuControlFactory
{
    /// <summary>
    /// No controls are created here; Items stays empty until ToPopulateToolBar runs.
    /// </summary>
    public static ToolBar ToToolBar(this ISelmerelDockableToolBar menuBar) 
    {
        var toolbar = new WPFToolbar(menuBar.Key);
        foreach (var commandLink in menuBar.CommandLinks)
        {
            toolbar.CommandLinks.Add(commandLink);
        }

        return toolbar;
    }

    public static void ToPopulateToolBar(this WPFToolbar toolbar)
    {
        // Because Items is cleared first, calling this again rebuilds the toolbar instead of
        // duplicating its contents.
        toolbar.Items.Clear();
        foreach (var item in toolbar.CommandLinks)
        {
            AddSingleLink(toolbar, item);
        }
    }

    public static void AddSingleLink(this WPFToolbar toolbar, ISelmerelBarCommandLink item)
    {
        // The separator goes before the item, so a group-start link that comes first in the list
        // still gets a leading separator.
        if(item.BeginAGroup) 
        {
            var separator = new Separator() { };
            toolbar.Items.Add(separator);
        }

        var menuButton = GetMenuButton(item);

        toolbar.Items.Add(menuButton);
    }

    /// <summary>
    /// The checks run in order and the first match wins. Any core type not listed becomes a popup
    /// button in the icon-and-current-content mode.
    /// </summary>
    private static object GetMenuButton(ISelmerelBarCommandLink item)
    {
        if (item.CommandCore is WPFBarSplitButtonCommand)
        {
            return new MenuPopupButtonCommand(item, PopupButtonDisplayMode.WithCurrentContent);
        }

        if (item.CommandCore is WPFLoginInfoButtonCommand)
        {
            return new MenuPopupButtonCommand(item, PopupButtonDisplayMode.WithoutCurrentContent);
        }

        if (item.CommandCore is WPFBarLabelCommand)
        {
            return new MenuLabelandImage(item);
        }

        if (item.CommandCore is WPFBarComboBoxCommand wpfBarComboBoxCommand)
        {
            // The new combo box is stored on the command's Control property, so the command can
            // reach the control that represents it.
            wpfBarComboBoxCommand.Control = new MenuComboBoxCommand(item)
            {
                
            };

            return wpfBarComboBoxCommand.Control;
        }

        if (item.CommandCore is WPFBarTextBoxCommand)
        {
            return new MenuTextBoxCommand(item);
        }

        if (item.CommandCore is WPFBarImageAndTextButtonCommand)
        {
            return new MenuLabelAndImageButtonCommand(item);
        }

        return new MenuPopupButtonCommand(item, PopupButtonDisplayMode.WithIconAndCurrentContent);
    }

    /// <summary>
    /// Creates a menu item for the specified command.
    /// </summary>
    /// <param name="command">The command associated with the menu item.</param>
    /// <param name="parent">The parent menu item.</param>
    /// <returns>The created menu item.</returns>
    public static MenuItemCommand AddMenuItem(this ISelmerelBarCommand command, MenuItemCommand parent)
    {
        // The arms are tested from top to bottom, so WPFLoginInfoButtonCommand is matched before
        // any interface arm it might also satisfy. A command matching no arm throws CPException,
        // which names the command's FullName and its runtime type.
        var menuItem = command switch
        {
            WPFLoginInfoButtonCommand button => new MenuItemCommand(button),
            ISelmerelBarPopupButtonCommand selmerelBarPopupButtonCommand => new MenuItemCommand(selmerelBarPopupButtonCommand),
            ISelmerelBarSplitButtonCommand barSplitButtonCommand => new MenuItemCommand(barSplitButtonCommand),
            ISelmerelBarExpanderButtonCommand barExpanderButtonCommand => new MenuItemCommand(barExpanderButtonCommand),
            ISelmerelBarLabelCommand label => new MenuItemCommand(label),
            ISelmerelBarComboBoxCommand barComboBoxCommand => new MenuItemCommand(barComboBoxCommand),
            ISelmerelBarTextBoxCommand textBoxCommand => new MenuItemCommand(textBoxCommand),
            ISelmerelBarButtonCommand button => new MenuItemCommand(button),
            
            _ => throw new CPException($"Invalid command {command.FullName}. " +
                                       $"Type: {command.GetType().FullName}")
        };

        return menuItem;
    }
}
