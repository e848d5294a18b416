/*
 * Command link for a combo box command, also reporting whether its drop-down is showing.
 */
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks;

public interface ISelmerelBarComboBoxLink : ISelmerelBarCommandLink
{
    ISelmerelBarComboBoxCommand Command          { get; }
    bool                      DropDownDisplayed { get; }
}
