/*
 * Contract for a menu entry with text, an active flag and child command links added through
 * AddLink.
 */
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;

#nullable enable

namespace Selmerel.UserInterface;

public interface ISelmerelCompositeCommand
{
    string Text { get; set; }
    bool Active { get; set; }
    
    void AddLink(ISelmerelBarCommandLink item);
    
    ISelmerelBarCommandLinkCollection CommandLinks { get; }
}
