/*
 * Base for toolbar combo boxes that carry a command: enabling follows the command's IsAllowed, and
 * checking does nothing.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.WindowsControls;

public abstract class BaseToolbarComboBoxCommand
    : UiBarComboBoxCommand, IToolBarButton
{
    protected ICommand _Command;

    public BaseToolbarComboBoxCommand(string category, string name, string displayText, int order, ICommand command)
        : base(category, name, displayText, order)
    {
        _Command = command;
        Width = 50;
        DropDownWidth = 150;
        // FillItems runs inside this base constructor, before any derived constructor body, so
        // overrides must not rely on state set there.
        FillItems();
    }

    protected abstract void FillItems();

    ICommand IToolBarButton.Command
    {
        get => _Command;
        set => _Command = value;
    }

    void IToolBarButton.SetEnabled() => Enabled = _Command.IsAllowed;

    void IToolBarButton.SetChecked()
    {
    }
}
