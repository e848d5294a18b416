/*
 * Exposes a container's Wrapper popup menu, which may be null.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.UserInterface.Interfaces.Containers
{
	public interface IPopupMenuContainer
	{
		ISelmerelPopupMenu? Wrapper { get; }
	}
}
