/*
 * Command link whose command is typed as a button command.
 */
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks;

public interface ISelmerelBarButtonLink : ISelmerelBarCommandLink
{
    ISelmerelBarButtonCommand Command { get; }
}
