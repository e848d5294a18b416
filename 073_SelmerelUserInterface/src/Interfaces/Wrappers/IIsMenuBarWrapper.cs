/*
 * Gets and sets a wrapper's menu bar, which is declared non-nullable.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.UserInterface.Interfaces.Wrappers
{
	public interface IIsMenuBarWrapper
	{
		ISelmerelMenuBar UiMenuBar { get; set; }
	}
}
