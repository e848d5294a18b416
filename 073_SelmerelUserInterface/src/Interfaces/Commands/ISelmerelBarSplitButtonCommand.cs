/*
 * Declares a split-button bar command that combines the popup, checkable and default-link command
 * contracts and adds its own Click event.
 */
using System;
using Selmerel.UserInterface.EventHandlers;
namespace Selmerel.UserInterface.Interfaces.Commands
{
	public interface ISelmerelBarSplitButtonCommand : ISelmerelBarPopupCommand, ISelmerelBarCommand, IHasDefaultCommandLinks, ISelmerelBarCheckableCommand
	{
		event EventHandler<SelmerelBarCommandLinkEventArgs> Click;
	}
}
