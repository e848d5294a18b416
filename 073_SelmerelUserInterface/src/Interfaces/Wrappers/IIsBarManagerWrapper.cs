/*
 * An internal contract for getting and setting a wrapper's bar manager.
 */
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.Interfaces.Wrappers
{
	internal interface IIsBarManagerWrapper
	{
		ISelmerelBarManager UiBarManager { get; set; }
	}
}
