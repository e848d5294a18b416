/*
 * Exposes a container's Wrapper dockable toolbar, which is declared non-nullable.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.UserInterface.Interfaces.Containers
{
	public interface IDockableToolBarContainer
	{
		ISelmerelDockableToolBar Wrapper { get; }
	}
}
