/*
 * Exposes a container's Wrapper bar command, which may be null.
 */
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.Interfaces.Containers
{
	public interface IBarCommandContainer
	{
		ISelmerelBarCommand? Wrapper { get; }
	}
}
