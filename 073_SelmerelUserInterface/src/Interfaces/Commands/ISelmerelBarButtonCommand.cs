/*
 * Checkable bar command that raises Click with command link event arguments.
 */
using Selmerel.UserInterface.EventHandlers;
using System;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Commands;

public interface ISelmerelBarButtonCommand : ISelmerelBarCommand, ISelmerelBarCheckableCommand
{
    event EventHandler<SelmerelBarCommandLinkEventArgs> Click;
}
