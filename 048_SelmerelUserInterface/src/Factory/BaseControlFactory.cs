/*
 * Static entry points that turn a command type, key or container into a bar control and hand back
 * the interface the caller works with. Most methods build a container class from WrapperContainers
 * and return its Wrapper, the toolkit-specific object; CreateToolBar and CreateKeyboardShortcut
 * return the container object itself instead.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Containers;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using Selmerel.UserInterface.WrapperContainers;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.WrapperContainers.KeyboardShortcuts;

namespace Selmerel.UserInterface.Factory;

public class BaseControlFactory
{
    /// <summary>
    /// Picks the container class from the command type and gives it the same ICommand; an unlisted
    /// type throws ArgumentOutOfRangeException before anything is built. For example
    /// SelmerelCommandType.LoginInfoButton yields a UiBarLoginInfoButtonCommand, whose wrapper is
    /// returned as ISelmerelBarCommand.
    /// </summary>
    public static ISelmerelBarCommand CreateCommandInstance(SelmerelCommandType type, ICommand command)
    {
        IBarCommandContainer result;
        switch (type)
        {
            case SelmerelCommandType.Button:
                result = new UiBarButtonCommand(command);
                break;
            case SelmerelCommandType.PopupButton:
                result = new UiBarPopupButtonCommand(command);
                break;
            case SelmerelCommandType.ComboBox:
                result = new UiBarComboBoxCommand(command);
                break;
            case SelmerelCommandType.TextBox:
                result = new UiBarTextBoxCommand(command);
                break;
            case SelmerelCommandType.Label:
                result = new UiBarLabelCommand(command);
                break;
            case SelmerelCommandType.ExpanderButton:
                result = new UiBarExpanderButtonCommand(command);
                break;
            case SelmerelCommandType.SplitButton:
                result = new UiBarSplitButtonCommand(command);
                break;
            case SelmerelCommandType.LoginInfoButton:
                result = new UiBarLoginInfoButtonCommand(command);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        // The container is typed as IBarCommandContainer only to reach Wrapper; the returned
        // object is whatever the chosen toolkit built.
        return result.Wrapper;
    }

    public static UiBarKeyboardShortcut CreateKeyboardShortcut(string mode, AKeys chordKey, AKeys key)
    {
        return new UiBarKeyboardShortcut(mode, chordKey, key);
    }

    public static ISelmerelPopupMenu CreatePopupMenu(string key)
    {
        return new UiPopupMenu(key).Wrapper;
    }

    /// <summary>
    /// The toolkit factory is resolved at call time from UiFactoryTypeCurrent and handed to
    /// UiBarManager, so the manager uses the toolkit selected when this runs.
    /// </summary>
    public static ISelmerelBarManager CreateBarManager(IContainer container)
    {
        ISelmerelUiFactory factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
        return new UiBarManager(container, factory).Wrapper;
    }

    /// <summary>
    /// Same as the overload above, but without an IContainer for the manager.
    /// </summary>
    public static ISelmerelBarManager CreateBarManager()
    {
        return new UiBarManager(AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType)).Wrapper;
    }

    public static UiToolBar CreateToolBar()
    {
        return new UiToolBar();
    }

    public static ISelmerelDockableToolBar CreateDockableToolBar(string key)
    {
        return new UiDockableToolBar(key).Wrapper;
    }

    public static ISelmerelMenuBar CreateMenuBar(string key)
    {
        // Relies on the factory's menu bar wrapper also implementing ISelmerelMenuBar; if it does
        // not, this cast throws.
        return (ISelmerelMenuBar)new UiMenuBar(key).Wrapper;
    }
}
