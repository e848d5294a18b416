/*
 * Popup command link whose command is typed as an expander button command.
 */
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks;

public interface ISelmerelBarExpanderButtonLink : ISelmerelBarPopupCommandLink
{
    ISelmerelBarExpanderButtonCommand Command { get; }
}
