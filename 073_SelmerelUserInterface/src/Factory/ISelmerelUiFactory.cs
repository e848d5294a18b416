/*
 * Factory through which callers obtain bar commands, keyboard shortcuts, toolbars, popup menus,
 * menu bars and bar managers without depending on a concrete UI library.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using System.ComponentModel;
using Selmerel.Core;

#nullable enable

namespace Selmerel.UserInterface.Factory
{
    public interface ISelmerelUiFactory
    {
        /// <summary>
        /// Wraps an existing core ICommand; the next overload builds a command from category, name,
        /// text and image index instead.
        /// </summary>
        ISelmerelBarCommand CreateCommand(SelmerelCommandType type, ICommand command);
        ISelmerelBarCommand CreateCommand(SelmerelCommandType type, string category, string name, string text, int imageIndex);
        ISelmerelBarKeyboardShortcut CreateKeyboardShortcut(string mode, AKeys chordKey, AKeys key);
        ISelmerelDockableToolBar CreateDockableToolBar(string key);
        ISelmerelToolBar CreateToolBar();
        ISelmerelPopupMenu CreatePopupMenu(string key);
        ISelmerelBarManager CreateBarManager(IContainer container);
        ISelmerelBarManager CreateBarManager();
        ISelmerelMenuBar CreateMenuBar(string key);
    }
}
