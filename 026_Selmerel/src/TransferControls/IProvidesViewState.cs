/*
 * Saves view state as an untyped object and restores it from such an object.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public interface IProvidesViewState
	{
		void   LoadViewState(object state);
		object SaveViewState();
	}
}
