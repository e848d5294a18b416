/*
 * Gets and sets a wrapper's toolbar, which is declared non-nullable.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.UserInterface.Interfaces.Wrappers
{
	public interface IIsToolBarWrapper
	{
		ISelmerelToolBar UiToolBar { get; set; }
	}
}
