/*
 * Exposes a container's Wrapper toolbar, which is declared non-nullable.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.UserInterface.Interfaces.Containers
{
	public interface IToolBarContainer
	{
		ISelmerelToolBar Wrapper { get; }
	}
}
