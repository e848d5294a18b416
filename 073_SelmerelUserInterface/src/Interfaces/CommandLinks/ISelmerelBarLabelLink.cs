/*
 * Command link whose command is typed as a label command.
 */
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks
{
    public interface ISelmerelBarLabelLink : ISelmerelBarCommandLink
    {
        ISelmerelBarLabelCommand Command { get; }
    }
}
