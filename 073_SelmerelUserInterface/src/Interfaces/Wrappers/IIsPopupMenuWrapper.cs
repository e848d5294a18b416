/*
 * Gets and sets a wrapper's popup menu, which may be null.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.UserInterface.Interfaces.Wrappers
{
	public interface IIsPopupMenuWrapper
	{
		ISelmerelPopupMenu? UiPopupMenu { get; set; }
	}
}
