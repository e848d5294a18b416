/*
 * Exposes the list of context commands an implementer makes available.
 */
using Selmerel.Core;
namespace Selmerel.Transfer
{
    public interface IProvidesContextCommand
    {
        List<ICommand> ContextCommandTypes { get; }
    }
}
