/*
 * Declares a text-box bar command with a settable width, an editable string value, and events for
 * clicks and value changes.
 */
using System;
using Selmerel.UserInterface.EventHandlers;

namespace Selmerel.UserInterface.Interfaces.Commands
{
	public interface ISelmerelBarTextBoxCommand : ISelmerelBarCommand
	{
		int Width { get; set; }
		string ControlValue { get; set; }
		event EventHandler<SelmerelBarCommandLinkEventArgs>? Click;
		event EventHandler<EventArgs> ControlValueChanged;    
	}
}
