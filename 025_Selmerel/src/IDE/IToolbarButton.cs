/*
 * Interfaces for windows that can be listed in the View menu with a shortcut and their own
 * command, and for toolbar buttons bound to a command that refresh their enabled and checked
 * state.
 */
using Selmerel.Core;
using System.Windows.Forms;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.IDE
{
    interface IDockableWindowBase
    {
        Keys ShortcutKey { get; set; }
        bool ShowInViewMenu { get; set; }
        string MenuItemText { get; set; }
        ICommand MakeCommandForViewMenu();
    }

    public interface IToolbarButton: IToolbarButtonBase
    {
        ICommand Command { get; set; }
        void SetEnabled();
        void SetChecked();
    }
}
