/*
 * Command link whose command is typed as a text box command.
 */
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks;

public interface ISelmerelBarTextBoxLink : ISelmerelBarCommandLink
{
    ISelmerelBarTextBoxCommand Command { get; }
}
