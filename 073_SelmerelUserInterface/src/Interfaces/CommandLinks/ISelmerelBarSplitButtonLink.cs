/*
 * Popup command link for a split button, with its own child command links and a typed split button
 * command.
 */
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.CommandLinks
{
    public interface ISelmerelBarSplitButtonLink : ISelmerelBarPopupCommandLink
    {
        ISelmerelBarSplitButtonCommand    Command      { get; }
        ISelmerelBarCommandLinkCollection CommandLinks { get; }
    }
}
