/*
 * Gets and sets a wrapper's dockable toolbar, which is declared non-nullable.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.UserInterface.Interfaces.Wrappers
{
	public interface IIsDockableToolBarWrapper
	{
		ISelmerelDockableToolBar UiDockableToolBar { get; set; }
	}
}
