/*
 * Maps each abstract UI request to a new WPF wrapper object. A caller picks a SelmerelCommandType
 * and supplies either an existing ICommand or a category, name and text. The matching switch then
 * builds the WPF command class for that kind. Bars, menus, popups, shortcuts and bar managers are
 * built directly, with no branching. The factory holds no fields, so every call returns a new
 * object and the calls need no particular order.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE.WPF;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System.ComponentModel;
using Selmerel.UserInterface.WPFWrappers.ToolBarCommands;

namespace Selmerel.UserInterface.Factory
{
    /// <summary>
    /// Builds every toolbar, menu, popup and command element as its WPF implementation, so callers
    /// depend only on the ISelmerel interfaces.
    /// </summary>
    public class WPFUiFactory : ISelmerelUiFactory
    {
        /// <summary>
        /// Wraps an existing ICommand in the WPF bar element that matches type, and each case
        /// passes the command straight to that wrapper's constructor. For example, PopupButton with
        /// a given command yields a WPFBarPopupButtonCommand around that same command.
        /// </summary>
        public ISelmerelBarCommand CreateCommand(SelmerelCommandType type, ICommand command)
        {
            switch (type)
            {
                case SelmerelCommandType.Button:
                    return new WPFBarButtonCommand(command);
                case SelmerelCommandType.PopupButton:
                    return new WPFBarPopupButtonCommand(command);
                case SelmerelCommandType.ComboBox:
                    return new WPFBarComboBoxCommand(command);
                case SelmerelCommandType.TextBox:
                    return new WPFBarTextBoxCommand(command);
                case SelmerelCommandType.Label:
                    return new WPFBarLabelCommand(command);
                case SelmerelCommandType.ExpanderButton:
                    return new WPFBarExpanderButtonCommand(command);
                case SelmerelCommandType.SplitButton:
                    return new WPFBarSplitButtonCommand(command);
                case SelmerelCommandType.LoginInfoButton:
                    return new WPFLoginInfoButtonCommand(command);
                case SelmerelCommandType.ImageAndTextButton:
                    return new WPFBarImageAndTextButtonCommand(command);
                case SelmerelCommandType.RecentRepositoryPopupButton:
                    return new WPFRecentRepositoryBarPopupButtonCommand(command);
                // A kind with no case here fails at runtime rather than at compile time. Any new
                // SelmerelCommandType member needs a case in both CreateCommand overloads.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Builds a new bar command from identity strings instead of an existing ICommand, with
        /// text defaulting to null. The cases cover the same ten kinds as the other overload,
        /// listed in a slightly different order.
        /// </summary>
        public ISelmerelBarCommand CreateCommand(SelmerelCommandType type, string category, string name, string text = null, int imageIndex = -1)
        {
            switch (type)
            {
                case SelmerelCommandType.Button:
                    return new WPFBarButtonCommand(category, name, text);
                case SelmerelCommandType.PopupButton:
                    return new WPFBarPopupButtonCommand(category, name, text);
                case SelmerelCommandType.ComboBox:
                    // Only the ComboBox and TextBox wrappers get a fourth argument, here true;
                    // every other kind is built from category, name and text alone.
                    return new WPFBarComboBoxCommand(category, name, text, true);
                case SelmerelCommandType.TextBox:
                    return new WPFBarTextBoxCommand(category, name, text, true);
                case SelmerelCommandType.Label:
                    return new WPFBarLabelCommand(category, name, text);
                case SelmerelCommandType.ExpanderButton:
                    return new WPFBarExpanderButtonCommand(category, name, text);
                case SelmerelCommandType.LoginInfoButton:
                    return new WPFLoginInfoButtonCommand(category, name, text);
                case SelmerelCommandType.SplitButton:
                    return new WPFBarSplitButtonCommand(category, name, text);
                case SelmerelCommandType.ImageAndTextButton:
                    return new WPFBarImageAndTextButtonCommand(category, name, text);
                case SelmerelCommandType.RecentRepositoryPopupButton:
                    return new WPFRecentRepositoryBarPopupButtonCommand(category, name, text);
                // An unlisted kind throws ArgumentOutOfRangeException that carries the offending
                // value, as in the other overload.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Passes the chord key and the final key to the wrapper in that order, together with the
        /// mode string.
        /// </summary>
        public ISelmerelBarKeyboardShortcut CreateKeyboardShortcut(string mode, AKeys chordKey, AKeys key)
        {
            return new WPFBarKeyboardShortcut(mode, chordKey, key);
        }

        /// <summary>
        /// A dockable toolbar is built as the same WPFMenuBar class that CreateMenuBar returns,
        /// keyed by the given string.
        /// </summary>
        public ISelmerelDockableToolBar CreateDockableToolBar(string key)
        {
            return new WPFMenuBar(key);
        }

        /// <summary>
        /// Unlike the menu and popup creators, the plain toolbar takes no key.
        /// </summary>
        public ISelmerelToolBar CreateToolBar()
        {
            return new WPFToolbar();
        }

        public ISelmerelPopupMenu CreatePopupMenu(string key)
        {
            return new WPFPopupMenu(key);
        }

        /// <summary>
        /// Both bar manager overloads construct WPFBarManager with two null arguments, so each
        /// returns an equivalent new manager.
        /// </summary>
        public ISelmerelBarManager CreateBarManager(IContainer container)
        {
            ISelmerelBarManager barManager = new WPFBarManager(null, null);
            return barManager;
        }

        public ISelmerelBarManager CreateBarManager()
        {
            ISelmerelBarManager barManager = new WPFBarManager(null, null);
            return barManager;
        }

        /// <summary>
        /// Each call constructs a new WPFMenuBar, so two calls with the same key give two separate
        /// objects.
        /// </summary>
        public ISelmerelMenuBar CreateMenuBar(string key)
        {
            return new WPFMenuBar(key);
        }
    }
}
