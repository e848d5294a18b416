/*
 * Gets and replaces a wrapper's bar command, which may be null.
 */
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.Interfaces.Wrappers
{
	public interface IIsBarCommandWrapper
	{
		ISelmerelBarCommand? UiBarCommand { get; set; }
	}
}
