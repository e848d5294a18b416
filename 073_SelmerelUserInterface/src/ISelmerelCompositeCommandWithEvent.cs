/*
 * Extends the composite command with a Clicked event carrying bar command link arguments.
 */
using Selmerel.UserInterface.EventHandlers;
using System;

#nullable enable

namespace Selmerel.UserInterface;

public interface ISelmerelCompositeCommandWithEvent : ISelmerelCompositeCommand
{
    event EventHandler<SelmerelBarCommandLinkEventArgs> Clicked;
}
