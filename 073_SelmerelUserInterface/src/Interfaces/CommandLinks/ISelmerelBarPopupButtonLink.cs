/*
 * Popup button link that is also a composite command; its CommandLinks are what
 * FindCommandLinkWithAncestors descends into.
 */
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks;

public interface ISelmerelBarPopupButtonLink : ISelmerelBarPopupCommandLink, ISelmerelCompositeCommand
{
    ISelmerelBarPopupButtonCommand    Command      { get; }
    ISelmerelBarCommandLinkCollection CommandLinks { get; }
}
