/*
 * Contract for an object holding default command links, searched by FindMainMenuCommandLink.
 */
using Selmerel.UserInterface.Interfaces.Collections;

#nullable enable

namespace Selmerel.UserInterface.Interfaces
{
    public interface IHasDefaultCommandLinks
    {
        ISelmerelBarCommandLinkCollection DefaultCommandLinks { get; }
    }
}
